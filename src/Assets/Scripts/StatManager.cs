/*
 * Singleton that holds the current session's stats, the running totals and the fixed prices for
 * rent, support, gym and medicine. Start begins loading the saved game. CalculateTotalStats adds
 * the session counters to the totals. UpdateSessionData turns the summary screen's payment choices
 * into gym, rent, support and medicine state and can set a game over, and Release resets the
 * session stats for a new game.
 */
using System;

public class StatManager : MonoSingleton<StatManager>
{
    private SessionStatData m_SessionStats = new SessionStatData();
    private TotalStatData m_TotalStats = new TotalStatData();

    /// <summary>
    /// Precio del alquiler
    /// </summary>
    private int m_RentPrice = 600;

    /// <summary>
    /// Precio del soporte
    /// </summary>
    private int m_SupportPrice = 350;

    /// <summary>
    /// Precio del gimnasio
    /// </summary>
    private int m_GymPrice = 70;

    /// <summary>
    /// Precio la medicina del traficante
    /// </summary>
    private int m_DealerMedicinePrice = 125;
    /// <summary>
    /// Dealer price from day ID 19 on; see MEDICINE_PRICE.
    /// </summary>
    private int m_DealerMedicinePrice2 = 150;

    /// <summary>
    /// Precio la medicina del psiquiatra
    /// </summary>
    private int m_PsyMedicinePrice = 60;

    /// <summary>
    /// Devuelve el control local
    /// </summary>
    public SessionStatData SessionStats
    {
        get { return m_SessionStats; }
        set { m_SessionStats = value; }
    }

    /// <summary>
    /// Devuelve el control total
    /// </summary>
    public TotalStatData TotalStats
    {
        get { return m_TotalStats; }
        set { m_TotalStats = value; }
    }

    public int RENT_PRICE { get { return m_RentPrice; } }
    public int SUPPORT_PRICE { get { return m_SupportPrice; } }
    public int GYM_PRICE { get { return m_GymPrice; } }
    public int MEDICINE_PRICE
    {
        get
        {
            // Medicine is free before day ID 11. After that it costs 125 from the dealer up to day
            // ID 18 and 150 from day ID 19, or 60 from the psychiatrist. Example: DayID 15 with
            // the dealer costs 125.
            if (SessionStats.Day.DayID < 11)
                return 0;

            if (MonoSingleton<SaveLoadData>.Instance.Dealer)
            {
                if (SessionStats.Day.DayID < 19)
                    return m_DealerMedicinePrice;
                else
                    return m_DealerMedicinePrice2;
            }
            else
                return m_PsyMedicinePrice;
        }
    }

    void Start()
    {
        // Loading runs as a coroutine on this object, started from Start.
        StartCoroutine(MonoSingleton<SaveLoadData>.Instance.LoadGame(true));
    }
	
    /// <summary>
    /// Calcula las estadisticas totales
    /// </summary>
	public void CalculateTotalStats()
    {
        // Adds each session counter to its total; calling this twice for the same session counts
        // that session twice.
        m_TotalStats.TotalAllowedPeople += m_SessionStats.SessionAllowedPeople;
        m_TotalStats.TotalStoppedPeople += m_SessionStats.SessionStoppedPeople;
        m_TotalStats.TotalLeftPeople += m_SessionStats.SessionLeftPeople;
        m_TotalStats.TotalHitPeople += m_SessionStats.SessionHitPeople;
        m_TotalStats.TotalQueueFights += m_SessionStats.SessionQueueFights;
        m_TotalStats.TotalFightVSPlayer += m_SessionStats.SessionFightVSPlayer;
        m_TotalStats.TotalHitByPeople += m_SessionStats.SessionHitByPeople;
        m_TotalStats.TotalMediateSuccess += m_SessionStats.SessionMediateSuccess;
        m_TotalStats.TotalMediateFail += m_SessionStats.SessionMediateFail;
        m_TotalStats.TotalMoney += m_SessionStats.SessionMoney;
        m_TotalStats.TotalPlayerKO += m_SessionStats.SessionPlayerKO;
        m_TotalStats.TotalDrunkPeople += m_SessionStats.SessionDrunkPeople;
        m_TotalStats.TotalRulesMoney += m_SessionStats.SessionRulesMoney;  
        m_TotalStats.TotalExtraMoney += m_SessionStats.SessionExtraMoney;
        m_TotalStats.TotalPenaltyMoney += m_SessionStats.SessionPenaltyMoney;
        m_TotalStats.TotalFineMoney += m_SessionStats.SessionFineMoney;
        m_TotalStats.TotalHospitalMoney += m_SessionStats.SessionHospitalMoney;
        m_TotalStats.TotalPeopleMoney += m_SessionStats.SessionPeopleMoney;
        m_TotalStats.TotalAskDoc += m_SessionStats.SessionAskDocCount;
    }

    public void UpdateSessionData(bool manage = true)
    {
        // Manage is recorded even when manage is false.
        m_SessionStats.Day.Manage = MonoSingleton<LevelManager>.Instance.HasToManage();

        if (manage)
        {
            // Paying the gym adds 5, and skipping it takes off 10, floored at 0; the result is
            // then kept within 0..100. Example: 98 paid becomes 100, and 7 unpaid becomes 0.
            m_SessionStats.Day.GymPayment = MonoSingleton<SummaryManager>.Instance.GetPayment(SummaryManager.Payment.GYM);
            if (m_SessionStats.Day.GymPayment)
            {
                m_SessionStats.Day.Gym += 5;
            }
            else
            {
                if (m_SessionStats.Day.Gym >= 10)
                    m_SessionStats.Day.Gym -= 10;
                else
                    m_SessionStats.Day.Gym = 0;
            }
            if (m_SessionStats.Day.Gym > 100)
                m_SessionStats.Day.Gym = 100;
            else if (m_SessionStats.Day.Gym < 0)
                m_SessionStats.Day.Gym = 0;

            // Rent status comes from the remaining rent debt: the full price still owed maps to
            // NONE, some debt left maps to DEBT, and none left maps to ALL. Example with price
            // 600: 600 is NONE, 200 is DEBT and 0 is ALL.
            if (m_SessionStats.Day.DebRent == m_RentPrice)
            {
                m_SessionStats.Day.Rent = ePaymentsType.NONE;
            }
            else if (m_SessionStats.Day.DebRent > 0)
            {
                m_SessionStats.Day.Rent = ePaymentsType.DEBT;
            }
            else
            {
                m_SessionStats.Day.Rent = ePaymentsType.ALL;
            }

            m_SessionStats.Day.MedicinePayment = MonoSingleton<SummaryManager>.Instance.GetPayment(SummaryManager.Payment.MEDICINE);
            // Unpaid medicine plays the headache sound and sets the medicine game over.
            if (!m_SessionStats.Day.MedicinePayment)
            {
                MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.HEADACHE_LIGHT);
                MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.MEDICINE;
            }

            // Same mapping as rent, against the support price of 350.
            if (m_SessionStats.Day.DebSupport == m_SupportPrice)
            {
                m_SessionStats.Day.Support = ePaymentsType.NONE;
            }
            else if (m_SessionStats.Day.DebSupport > 0)
            {
                m_SessionStats.Day.Support = ePaymentsType.DEBT;
            }
            else
            {
                m_SessionStats.Day.Support = ePaymentsType.ALL;
            }
        }

        // SavedGame.UpdateManage runs after the day's flags are set, whether or not payments were
        // managed.
        MonoSingleton<SaveLoadData>.Instance.SavedGame.UpdateManage();

        // Rent debt above one rent price ends the game, checked only when managing. Example: 700 >
        // 600 triggers it.
        if (manage && m_SessionStats.Day.DebRent > RENT_PRICE)
        {
            MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.RENT;
        }
    }

    public void SaveRules()
    {
        m_SessionStats.Day.Capacity = MonoSingleton<RulesManager>.Instance.GetCapacity();
        m_SessionStats.Day.Quality = MonoSingleton<RulesManager>.Instance.GetQuality();
    }

    public void UpdateSessionDataTime()
    {
        // Local clock time; GetLoadText shows it as the save's date.
        m_SessionStats.SessionTime = DateTime.Now;
    }

    public void Release()
    {
        // Resets only the session stats; TotalStats is left as it is.
        m_SessionStats.Release(true);
    }

}
