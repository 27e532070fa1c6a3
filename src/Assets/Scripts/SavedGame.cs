/*
 * Stores the options and a grid of saved days indexed by ramification (row) and day (column). A
 * slot is empty when its ID equals SaveLoadData.ID_NULL. AddCurrentDay picks the row that
 * continues the live StatManager session and marks it current. If the day slot already holds a
 * different session, it shifts rows down to open a new branch before storing a copy. Every stored
 * entry is made with CopySessionData, so the grid never shares objects with the live session. The
 * remaining methods scan the grid for empty rows, total emptiness, or whether an ID ends its row.
 */
using System;
[System.Serializable]
public class SavedGame
{
    public OptionsGameData Options = new OptionsGameData();
    /// <summary>
    /// Only the outer array exists here; the constructor creates each row.
    /// </summary>
    public SessionStatData[][] m_SavedDays = new SessionStatData[SaveLoadData.MAX_RAMIFICATIONS][];

    public SavedGame()
    {
        for (int i = 0; i < m_SavedDays.Length; i++) m_SavedDays[i] = new SessionStatData[SaveLoadData.MAX_DAYS];

        // Every slot gets its own instance marked ID_NULL, so the scans below can read .ID without
        // null checks.
        for (int i = 0; i < m_SavedDays.Length; i++)
            for (int j = 0; j < m_SavedDays[i].Length; j++)
            {
                m_SavedDays[i][j] = new SessionStatData();
                m_SavedDays[i][j].ID = SaveLoadData.ID_NULL;
            }
    }

    /// <summary>
    /// True only when the last row is entirely empty. MoveDown copies each row into the next one,
    /// so content in the last row would be overwritten.
    /// </summary>
    public bool RamificationAvailable()
    {
        for (int j = 0; j < m_SavedDays[SaveLoadData.MAX_RAMIFICATIONS - 1].Length; j++)
            if (m_SavedDays[SaveLoadData.MAX_RAMIFICATIONS - 1][j].ID != SaveLoadData.ID_NULL)
                return false;

        return true;
    }

    /// <summary>
    /// With three rows, ramification 0 and day 2: row 1 is copied into row 2 and cleared. Then days
    /// 2 onward of row 0 move into row 1 and are cleared there. Row 0 keeps days 0 and 1 for the
    /// new day, and the old continuation becomes its own branch in row 1.
    /// </summary>
    private void MoveDown(int ramification, int day)
    {
        //Move all nex day in another ramification
        for (int i = SaveLoadData.MAX_RAMIFICATIONS - 2; i > ramification; i--)
        {
            for (int z = SaveLoadData.MAX_DAYS - 1; z >= 0; z--)
            {
                // A copy is needed because the source object stays in place and has its ID cleared
                // on the next line; a shared object would lose its ID in both slots.
                m_SavedDays[i + 1][z] = CopySessionData(m_SavedDays[i][z]);
                m_SavedDays[i][z].ID = SaveLoadData.ID_NULL;
            }
        }

        //Delete current ramification in next days
        for (int i = day; i < SaveLoadData.MAX_DAYS; i++)
        {
            m_SavedDays[ramification + 1][i] = CopySessionData(m_SavedDays[ramification][i]);
            m_SavedDays[ramification][i].ID = SaveLoadData.ID_NULL;
        }
    }

    public void AddCurrentDay()
    {
        int ramification = GetCurrentRamification();
        SetCurrentDay();

        // An occupied slot holding the same session ID is simply overwritten. Only a different ID
        // means the player replayed this day from an earlier point, which calls for a branch.
        if (m_SavedDays[ramification][MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID].ID != SaveLoadData.ID_NULL &&
            m_SavedDays[ramification][MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID].ID != MonoSingleton<StatManager>.Instance.SessionStats.ID)
        {
            MoveDown(ramification, MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID);
        }

        // SetCurrentDay has already set CurrentSaveData on the live session, so this copy is the
        // only stored entry flagged as current.
        m_SavedDays[ramification][MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID] = CopySessionData(MonoSingleton<StatManager>.Instance.SessionStats);
        MonoSingleton<SaveLoadData>.Instance.AddDayCurrentTimeLine(m_SavedDays[ramification][MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID]);

        MonoSingleton<StatManager>.Instance.CalculateTotalStats();
    }

    public void RemoveCurrentDay()
    {
        MonoSingleton<SaveLoadData>.Instance.RemoveSavedDay(GetCurrentRamification(), MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID);
    }

    public void SetCurrentDay()
    {
        // Clears the flag on every occupied slot, so at most the entry written next carries it.
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedDays[i][j].ID != SaveLoadData.ID_NULL) m_SavedDays[i][j].CurrentSaveData = false;
            }
        }

        MonoSingleton<StatManager>.Instance.SessionStats.CurrentSaveData = true;
    }

    public void UpdateManage()
    {
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                // The break only leaves the inner loop, so matching IDs in later rows are also
                // refreshed.
                if (m_SavedDays[i][j].ID != SaveLoadData.ID_NULL && m_SavedDays[i][j].ID == MonoSingleton<StatManager>.Instance.SessionStats.ID)
                {
                    m_SavedDays[i][j] = CopySessionData(MonoSingleton<StatManager>.Instance.SessionStats);
                    break;
                }
            }
        }

        MonoSingleton<StatManager>.Instance.SessionStats.CurrentSaveData = true;
    }

    /// <summary>
    /// The row is chosen in three steps. On first play it is row 0. Otherwise it is the row holding
    /// the session named by PreviousSessionDataID, or failing that, the first fully empty row. If
    /// none of these apply, the result is -1.
    /// </summary>
    private int GetCurrentRamification()
    {
        //If is the first time playing
        if (MonoSingleton<SaveLoadData>.Instance.CurrentSessionDataID == -1) return 0;

        //Find ramification and day
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedDays[i][j].ID != SaveLoadData.ID_NULL && m_SavedDays[i][j].ID == MonoSingleton<StatManager>.Instance.SessionStats.PreviousSessionDataID)
                {
                    return i;
                }
            }
        }

        //Find first ramification empty
        bool empty = true;

        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedDays[i][j].ID != SaveLoadData.ID_NULL)
                {
                    empty = false;
                    break;
                }
            }

            // The flag is reset after each row, so every row is judged on its own slots.
            if (empty) return i;

            empty = true;
        }

        //Something wrong
        return -1;
    }

    public bool IsEmpty()
    {
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedDays[i][j].ID != SaveLoadData.ID_NULL)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the same empty-row scan as GetCurrentRamification: true if any row has no saved day.
    /// </summary>
    public bool FreeRamifications()
    {
        //Find first ramification empty
        bool empty = true;

        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedDays[i][j].ID != SaveLoadData.ID_NULL)
                {
                    empty = false;
                    break;
                }
            }

            if (empty) return true;

            empty = true;
        }

        return false;
    }

    /// <summary>
    /// True when the ID is found and the next day in its row is empty. An ID in the final day
    /// column is skipped by the bound check, so it returns false, as an unknown ID does.
    /// </summary>
    public bool LastInRamification(int ID)
    {
        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedDays[i][j].ID != SaveLoadData.ID_NULL && m_SavedDays[i][j].ID == ID && j + 1 < SaveLoadData.MAX_DAYS)
                {
                    return m_SavedDays[i][j + 1].ID == SaveLoadData.ID_NULL;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Builds a new object field by field. Day.Stars, Day.StarsMoney, SessionQuality,
    /// SessionCapacity and CinematicDone are not copied and keep the defaults of a new instance.
    /// </summary>
    public SessionStatData CopySessionData(SessionStatData session)
    {
        SessionStatData other = new SessionStatData();

        other.ID = session.ID;
        other.Day.DayID = session.Day.DayID;
        other.Day.Rent = session.Day.Rent;
        other.Day.DebRent = session.Day.DebRent;
        other.Day.Support = session.Day.Support;
        other.Day.DebSupport = session.Day.DebSupport;
        other.Day.GymPayment = session.Day.GymPayment;
        other.Day.Gym = session.Day.Gym;
        other.Day.MedicinePayment = session.Day.MedicinePayment;
        other.Day.Manage = session.Day.Manage;
        other.Day.Quality = session.Day.Quality;
        other.Day.Capacity = session.Day.Capacity;
        other.Day.Money = session.Day.Money;
        other.SessionAllowedPeople = session.SessionAllowedPeople;
        other.SessionStoppedPeople = session.SessionStoppedPeople;
        other.SessionLeftPeople = session.SessionLeftPeople;
        other.SessionHitPeople = session.SessionHitPeople;
        other.SessionQueueFights = session.SessionQueueFights;
        other.SessionFightVSPlayer = session.SessionFightVSPlayer;
        other.SessionHitByPeople = session.SessionHitByPeople;
        other.SessionMediateSuccess = session.SessionMediateSuccess;
        other.SessionMediateFail = session.SessionMediateFail;
        other.SessionPeopleMoney = session.SessionPeopleMoney;
        other.SessionMoney = session.SessionMoney;
        other.SessionPlayerKO = session.SessionPlayerKO;
        other.SessionDrunkPeople = session.SessionDrunkPeople;
        other.SessionRulesMoney = session.SessionRulesMoney;
        other.SessionExtraMoney = session.SessionExtraMoney;
        other.SessionPenaltyMoney = session.SessionPenaltyMoney;
        other.SessionFineMoney = session.SessionFineMoney;
        other.SessionHospitalMoney = session.SessionHospitalMoney;
        other.SessionAskDocCount = session.SessionAskDocCount;

        // Uses a new list of cloned TimeLine entries, so clearing or adding on one session leaves
        // the other untouched.
        other.TimeLineEvents = new System.Collections.Generic.List<TimeLine>();

        for (int i = 0; i < session.TimeLineEvents.Count; i++)
        {
            other.TimeLineEvents.Add((TimeLine)session.TimeLineEvents[i].Clone());
        }

        other.PreviousSessionDataID = session.PreviousSessionDataID;
        other.CurrentSaveData = session.CurrentSaveData;

        other.SessionTime = session.SessionTime;

        return other;
    }

    public void SetDefaultResolution()
    {
        Options.m_ResolutionIndex = GetDefaultResolution();
    }

    public void SetDefaultQuality()
    {
        Options.m_QualitySettings = GetDefaultQuality();
    }

    public int GetDefaultResolution()
    {
        return 0;
    }

    /// <summary>
    /// Maps processor cores to a quality index: 6 or more gives 0, 4 or 5 gives 1, fewer gives 2.
    /// For example, a 4-core machine gets 1.
    /// </summary>
    public int GetDefaultQuality()
    {
        int count = UnityEngine.SystemInfo.processorCount;

        if (count >= 6)
        {
            return 0;
        }
        else if (count >= 4)
        {
            return 1;
        }

        return 2;
    }
}
