using UnityEngine;

/// <summary>
/// Las reglas de la puerta: juzga a quien entra segun las normas del dia, lleva la cuenta
/// de errores, golpes y sobornos, y al final del dia decide si Donnie esta contento o si es game over
/// </summary>
public class RulesManager : MonoSingleton<RulesManager>
{
    #region Variables Privadas

    /// <summary>
    /// Castigo de Donnie por cada norma rota al dejar entrar a alguien
    /// </summary>
    private const uint ERROR_PENALTY = 20;

    /// <summary>
    /// Multa por pegar a un cliente
    /// </summary>
    private const uint HIT_FINE = 20;

    /// <summary>
    /// Hospital cuando un cliente pega a Warren
    /// </summary>
    private const uint HOSPITAL_BILL = 30;

    /// <summary>
    /// Errores del dia, contados por el motivo de game over al que llevan (BAD_SOCIAL .. HOSPITAL)
    /// </summary>
    private int[] m_Errors = new int[(int)CinematicManager.eGameOver.HOSPITAL + 1];

    /// <summary>
    /// Calidad de la gente que ha entrado: +1 cliente de calidad sin errores, -1 cliente con errores
    /// </summary>
    private int m_QualityPeople = 0;

    /// <summary>
    /// Evento de Vinnie (EVENT_57, EVENT_76, EVENT_93) cuyos chavales entran aunque sean menores
    /// </summary>
    private string m_VinnieTeens = string.Empty;

    #endregion Variables Privadas

    #region Propiedades

    /// <summary>
    /// Donnie esta contento si el dia se gana alguna estrella (aforo x calidad)
    /// </summary>
    public bool GoodJob
    {
        // Reading this saves the day's rules and recomputes the stars as a side effect.
        get
        {
            UpdateStars();
            return MonoSingleton<StatManager>.Instance.SessionStats.Day.Stars > 0;
        }
    }

    public string CheckVinnieTeens
    {
        set { m_VinnieTeens = value; }
    }

    #endregion Propiedades

    #region API

    /// <summary>
    /// Un cliente entra en la discoteca: se cuenta, paga y se juzga
    /// </summary>
    public void Enter(Customer customer)
    {
        SessionStatData stats = MonoSingleton<StatManager>.Instance.SessionStats;

        stats.SessionAllowedPeople++;
        stats.SessionPeopleMoney += customer.Money;
        if (customer.Drunk)
            stats.SessionDrunkPeople++;

        CheckError(customer, true, false);
    }

    /// <summary>
    /// Apunta los errores: enter, el cliente ha entrado y se juzga con las normas del dia;
    /// hit, Warren ha pegado a alguien (la multa la cobra HitCustomer)
    /// </summary>
    public void CheckError(Customer customer, bool enter, bool hit)
    {
        if (enter)
        {
            LevelManager.Level level = MonoSingleton<LevelManager>.Instance.CurrentLevel;
            bool error = false;

            // Customers meeting CorrectConditions skip every rule check and count as error-free.
            if (!customer.CorrectConditions())
            {
                // Only the teens of the stored Vinnie event are let off the age rule.
                bool vinnieTeen = customer.SpecialAction != null && customer.SpecialAction.Event.EventID == m_VinnieTeens;

                // Uses |= rather than || so every broken rule is counted and charged; armed and
                // drunk costs 2 × 20 = 40.
                error |= AddError(customer.Armed, CinematicManager.eGameOver.ARMED);
                error |= AddError(customer.Bag, CinematicManager.eGameOver.ARMED);
                error |= AddError(customer.BadAge && !vinnieTeen, CinematicManager.eGameOver.BAD_AGE);
                error |= AddError(customer.Drunk && !level.m_GoodDrunk, CinematicManager.eGameOver.WASTED);
                error |= AddError(level.m_BadQuality.Contains(customer.SubSocialClass), CinematicManager.eGameOver.BAD_SOCIAL);
                error |= AddError(level.m_Ticket > 0 && customer.BadTicket, CinematicManager.eGameOver.BAD_SOCIAL);
                error |= AddError(level.m_StudentCard && (customer.BadStudentCard || customer.FakeStudentCard), CinematicManager.eGameOver.BAD_SOCIAL);
            }

            ScriptableObjectCustomer data = customer.Controller.ScriptableCustomer;
            // A clean customer raises quality only if of a good class or on the VIP list, matched
            // as "<m_NameId> <m_SecondNameId>".
            if (error)
                m_QualityPeople--;
            else if (level.m_GoodQuality.Contains(customer.SubSocialClass) || level.m_VIPList.Contains(data.m_NameId + " " + data.m_SecondNameId))
                m_QualityPeople++;
        }

        if (hit)
            m_Errors[(int)CinematicManager.eGameOver.AGRESSIVE]++;
    }

    /// <summary>
    /// Warren pega a un cliente
    /// </summary>
    public void HitCustomer(Customer customer)
    {
        SessionStatData stats = MonoSingleton<StatManager>.Instance.SessionStats;

        // A los especiales (salvo el atrezzo) ya los cuenta CustomerState.HitFeedback
        if (customer.SpecialAction == null || customer.SpecialAction is SpecialAtrezzo)
            stats.SessionHitPeople++;
        // The fine is charged for every hit, including hits counted elsewhere.
        stats.SessionFineMoney += HIT_FINE;
    }

    /// <summary>
    /// Un cliente pega a Warren (SessionHitByPeople ya lo cuenta CustomerFightVSPlayer)
    /// </summary>
    public void HitByCustomer(Customer customer)
    {
        MonoSingleton<StatManager>.Instance.SessionStats.SessionFightVSPlayer++;
        MonoSingleton<StatManager>.Instance.SessionStats.SessionHospitalMoney += HOSPITAL_BILL;
        m_Errors[(int)CinematicManager.eGameOver.HOSPITAL]++;
    }

    /// <summary>
    /// Warren se queda un soborno, en mano (direct) o desde el clipboard: cuenta igual, como extra
    /// </summary>
    public void GetBribery(uint amount, bool direct)
    {
        MonoSingleton<StatManager>.Instance.SessionStats.SessionExtraMoney += amount;
    }

    /// <summary>
    /// Fin del dia: si el dinero del dia (lo que suma el resumen) sale negativo es game over,
    /// por el motivo que mas veces se ha dado. Si no, NONE
    /// </summary>
    public CinematicManager.eGameOver CheckMoney()
    {
        SessionStatData stats = MonoSingleton<StatManager>.Instance.SessionStats;
        // Stars first, so StarsMoney is current.
        UpdateStars();

        // Each uint sum is cast before subtracting so the result can go negative; 100 earned
        // against 140 charged gives -40.
        int money = (int)(stats.SessionPeopleMoney + stats.SessionExtraMoney + stats.Day.StarsMoney)
                  - (int)(stats.SessionPenaltyMoney + stats.SessionFineMoney + stats.SessionHospitalMoney);

        CinematicManager.eGameOver gameOver = CinematicManager.eGameOver.NONE;
        if (money < 0)
        {
            int max = 0;
            // The strict > keeps the earlier reason on ties. With no recorded error the result
            // stays NONE even with negative money.
            for (int i = (int)CinematicManager.eGameOver.BAD_SOCIAL; i < m_Errors.Length; i++)
            {
                if (m_Errors[i] > max)
                {
                    max = m_Errors[i];
                    gameOver = (CinematicManager.eGameOver)i;
                }
            }
        }
        return gameOver;
    }

    /// <summary>
    /// Aforo del dia en porcentaje: gente que ha entrado frente a m_Capacity
    /// </summary>
    public int GetCapacity()
    {
        return Percent((int)MonoSingleton<StatManager>.Instance.SessionStats.SessionAllowedPeople, MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Capacity);
    }

    /// <summary>
    /// Calidad del dia en porcentaje: gente de calidad frente a m_Quality
    /// </summary>
    public int GetQuality()
    {
        return Percent(m_QualityPeople, MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Quality);
    }

    #endregion API

    #region Funciones Privadas

    private bool AddError(bool broken, CinematicManager.eGameOver reason)
    {
        if (broken)
        {
            m_Errors[(int)reason]++;
            MonoSingleton<StatManager>.Instance.SessionStats.SessionPenaltyMoney += ERROR_PENALTY;
        }
        // Returns broken so callers can accumulate it with |=.
        return broken;
    }

    /// <summary>
    /// Guarda aforo y calidad en el dia y calcula sus estrellas, como luego hace el resumen
    /// </summary>
    private void UpdateStars()
    {
        MonoSingleton<StatManager>.Instance.SaveRules();
        MonoSingleton<StatManager>.Instance.SessionStats.GoodJob();
    }

    /// <summary>
    /// Sin objetivo ese dia, se da por cumplido
    /// </summary>
    private int Percent(int value, int target)
    {
        if (target <= 0)
            return 100;
        // Integer division truncates: 7 of 20 gives 35, 30 of 20 clamps to 100, and negative
        // quality clamps to 0.
        return Mathf.Clamp(value * 100 / target, 0, 100);
    }

    #endregion Funciones Privadas
}
