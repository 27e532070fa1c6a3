/// <summary>
/// Keeps totals across sessions. Most setters store the new value and then pass it to
/// TrophyManager.CheckTrophy with one trophy, so every assignment runs a check, even one that
/// leaves the value unchanged. The totals for player KOs and for extra, penalty, fine, hospital and
/// people money only store their value. The backing fields start at 0 and are written only through
/// the setters.
/// </summary>
[System.Serializable]
public class TotalStatData
{
    private uint m_TotalAllowedPeople = 0;
    private uint m_TotalStoppedPeople = 0;
    private uint m_TotalLeftPeople = 0;
    private uint m_TotalHitPeople = 0;
    private uint m_TotalQueueFights = 0;
    private uint m_TotalFightVSPlayer = 0;
    private uint m_TotalHitByPeople = 0;
    private uint m_TotalMediateSuccess = 0;
    private uint m_TotalMediateFail = 0;
    private int m_TotalMoney = 0;
    private uint m_TotalPlayerKO = 0;
    private uint m_TotalBribesMoney = 0;
    private uint m_TotalRulesMoney = 0;
    private uint m_TotalExtraMoney = 0;
    private uint m_TotalPenaltyMoney = 0;
    private uint m_TotalFineMoney = 0;
    private uint m_TotalHospitalMoney = 0;
    private uint m_TotalPeopleMoney = 0;
    private uint m_TotalDrunkPeople = 0;
    private uint m_TotalAskDoc = 0;

    #region Properties
    public uint TotalAllowedPeople
    {
        get
        {
            return m_TotalAllowedPeople;
        }

        set
        {
            m_TotalAllowedPeople = value;
            // An increment such as += 1 goes through this setter once, so the trophy sees the
            // total after the increment.
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.MASSIVE_PARTY, m_TotalAllowedPeople);
        }
    }

    public uint TotalStoppedPeople
    {
        get
        {
            return m_TotalStoppedPeople;
        }

        set
        {
            m_TotalStoppedPeople = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.TOUGH_GUY, m_TotalStoppedPeople);
        }
    }

    public uint TotalLeftPeople
    {
        get
        {
            return m_TotalLeftPeople;
        }

        set
        {
            m_TotalLeftPeople = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.BEAT_IT_BEAT_IT, m_TotalLeftPeople);
        }
    }

    public uint TotalHitPeople
    {
        get
        {
            return m_TotalHitPeople;
        }

        set
        {
            m_TotalHitPeople = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.HOSPITAL_GRAVEYARD, m_TotalHitPeople);
        }
    }

    public uint TotalQueueFights
    {
        get
        {
            return m_TotalQueueFights;
        }

        set
        {
            m_TotalQueueFights = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.RIOT, m_TotalQueueFights);
        }
    }

    public uint TotalFightVSPlayer
    {
        get
        {
            return m_TotalFightVSPlayer;
        }

        set
        {
            m_TotalFightVSPlayer = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.COCKY, m_TotalFightVSPlayer);
        }
    }

    public uint TotalHitByPeople
    {
        get
        {
            return m_TotalHitByPeople;
        }

        set
        {
            m_TotalHitByPeople = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.WEAK, m_TotalHitByPeople);
        }
    }

    public uint TotalMediateSuccess
    {
        get
        {
            return m_TotalMediateSuccess;
        }

        set
        {
            m_TotalMediateSuccess = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.GHANDI, m_TotalMediateSuccess);
            // NEGOTIATOR is checked against successes plus failures, for example 3 and 2 give 5.
            // The TotalMediateFail setter checks only TRUMP, so a failure alone does not recheck
            // NEGOTIATOR until the next success.
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.NEGOTIATOR, m_TotalMediateFail + m_TotalMediateSuccess);
        }
    }

    public uint TotalMediateFail
    {
        get
        {
            return m_TotalMediateFail;
        }

        set
        {
            m_TotalMediateFail = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.TRUMP, m_TotalMediateFail);
        }
    }

    public int TotalMoney
    {
        get
        {
            return m_TotalMoney;
        }

        set
        {
            m_TotalMoney = value;
            // The total is signed, so negatives are clamped to 0 before the cast. Otherwise, in an
            // unchecked context, -10 would wrap to 4294967286 and look like a huge amount.
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.GABE_NEWELL, (uint)System.Math.Max(0, m_TotalMoney));
        }
    }

    public uint TotalPlayerKO
    {
        get
        {
            return m_TotalPlayerKO;
        }

        set
        {
            // Stores only; no trophy is checked for player knockouts.
            m_TotalPlayerKO = value;
        }
    }

    public uint TotalDrunkPeople
    {
        get
        {
            return m_TotalDrunkPeople;
        }

        set
        {
            m_TotalDrunkPeople = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.DRUNK_FRIEND, m_TotalDrunkPeople);
        }
    }

    public uint TotalAskDoc
    {
        get
        {
            return m_TotalAskDoc;
        }

        set
        {
            m_TotalAskDoc = value;
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.PAPERS_PLEASE, m_TotalAskDoc);
        }
    }

    public uint TotalBribesMoney
    {
        get
        {
            return m_TotalBribesMoney;
        }

        set
        {
            m_TotalBribesMoney = value;
            // Passes the running bribe total, so the trophy is judged on accumulated money rather
            // than on the count of bribes.
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.PLATA_PLOMO, m_TotalBribesMoney);
        }
    }

    public uint TotalRulesMoney
    {
        get
        {
            return m_TotalRulesMoney;
        }

        set
        {
            m_TotalRulesMoney = value;
            // Checked against accumulated rules money, in the same way as the bribe total above.
            MonoSingleton<TrophyManager>.Instance.CheckTrophy(TrophyManager.eTrophy.GOOD_JOB, m_TotalRulesMoney);
        }
    }

    public uint TotalExtraMoney
    {
        get
        {
            return m_TotalExtraMoney;
        }

        set
        {
            // This setter and the ones for penalty, fine, hospital and people money store their
            // value without any trophy check.
            m_TotalExtraMoney = value;
        }
    }

    public uint TotalPenaltyMoney
    {
        get
        {
            return m_TotalPenaltyMoney;
        }

        set
        {
            m_TotalPenaltyMoney = value;
        }
    }

    public uint TotalFineMoney
    {
        get
        {
            return m_TotalFineMoney;
        }

        set
        {
            m_TotalFineMoney = value;
        }
    }

    public uint TotalHospitalMoney
    {
        get
        {
            return m_TotalHospitalMoney;
        }

        set
        {
            m_TotalHospitalMoney = value;
        }
    }

    public uint TotalPeopleMoney
    {
        get
        {
            return m_TotalPeopleMoney;
        }

        set
        {
            m_TotalPeopleMoney = value;
        }
    }
    #endregion
}
