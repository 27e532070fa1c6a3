/*
 * Serializable records for one played day. Day holds the day's ID, money, payment choices, debts,
 * gym and medicine flags, quality, capacity and star rating. TimeLine records an event name with
 * the choice and action taken. SessionStatData combines a Day with the session's counters, its
 * timeline, the ID of the session it continued from, and a current-save flag. Release prepares a
 * session for reuse, Reset zeroes only counters and timeline, and GoodJob derives the star rating.
 */
using System.Collections.Generic;

#region Days and timeline structs
/// <summary>
/// COUNT doubles as the "not chosen" value that Release assigns to Rent and Support.
/// </summary>
public enum ePaymentsType
{
    NONE,
    DEBT,
    ALL,
    COUNT
}

/// <summary>
/// A struct, so assigning a Day copies its values. SessionStatData changes its own Day only through
/// the field itself.
/// </summary>
[System.Serializable]
public struct Day
{
    public int DayID;
    public int Money;

    public ePaymentsType Rent;
    public int DebRent;

    public ePaymentsType Support;
    public int DebSupport;

    public bool GymPayment;
    public uint Gym;

    public bool MedicinePayment;

    public int Quality;
    public int Capacity;

    public uint Stars;
    public uint StarsMoney;

    public bool Manage;

    /// <summary>
    /// DayID becomes -1 and Money is kept unless resetMoney is true, so a balance can carry over
    /// into the next day.
    /// </summary>
    public void Release(bool resetMoney = false)
    {
        DayID = -1;
        if(resetMoney)
            Money = 0;
        Manage = false;

        Rent = ePaymentsType.COUNT;
        DebRent = 0;

        Support = ePaymentsType.COUNT;
        DebSupport = 0;

        GymPayment = false;
        MedicinePayment = false;

        Quality = 0;
        Capacity = 0;

        Stars = 0;
        StarsMoney = 0;
    }
}

[System.Serializable]
public class TimeLine : System.ICloneable
{
    public string EventName;
    public LevelManager.eChoice Choice;
    public CustomerState.Action Action;

    public object Clone()
    {
        // A shallow field-by-field copy; CopySessionData relies on it to give each stored session
        // its own TimeLine objects.
        TimeLine other = (TimeLine)this.MemberwiseClone();
        return other;
    }
}
#endregion

#region Complete session data
[System.Serializable]
public class SessionStatData
{
    public System.DateTime SessionTime;

    public Day Day;

    /// <summary>
    /// SavedGame compares this against SaveLoadData.ID_NULL to tell empty grid slots from saved
    /// ones.
    /// </summary>
    public int ID;

    public uint SessionAllowedPeople = 0;
    public uint SessionStoppedPeople = 0;
    public uint SessionLeftPeople = 0;
    public uint SessionHitPeople = 0;
    public uint SessionQueueFights = 0;
    public uint SessionFightVSPlayer = 0;
    public uint SessionHitByPeople = 0;
    public uint SessionMediateSuccess = 0;
    public uint SessionMediateFail = 0;
    public uint SessionPlayerKO = 0;
    public uint SessionPeopleMoney = 0;
    public uint SessionRulesMoney = 0;
    public uint SessionExtraMoney = 0;
    public uint SessionPenaltyMoney = 0;
    public uint SessionFineMoney = 0;
    public uint SessionHospitalMoney = 0;
    public uint SessionDrunkPeople = 0;

    public int SessionQuality = 0;
    public int SessionCapacity = 0;

    public int SessionMoney = 0;

    public List<TimeLine> TimeLineEvents = new List<TimeLine>();
    /// <summary>
    /// -1 means no earlier session; SavedGame looks this ID up to find which row the session
    /// continues.
    /// </summary>
    public int PreviousSessionDataID = -1;
    public bool CurrentSaveData = false;

    public bool CinematicDone = false;
    public uint SessionAskDocCount = 0;

    /// <summary>
    /// Also clears Day, ID, PreviousSessionDataID and CurrentSaveData. Unlike Reset, it leaves
    /// SessionPeopleMoney, SessionDrunkPeople and SessionAskDocCount untouched.
    /// </summary>
    public void Release(bool resetMoney = false)
    {
        Day.Release(resetMoney);

        ID = 0;

        SessionAllowedPeople = 0;
        SessionStoppedPeople = 0;
        SessionLeftPeople = 0;
        SessionHitPeople = 0;
        SessionQueueFights = 0;
        SessionFightVSPlayer = 0;
        SessionHitByPeople = 0;
        SessionMediateSuccess = 0;
        SessionMediateFail = 0;
        SessionMoney = 0;
        SessionPlayerKO = 0;
        SessionRulesMoney = 0;
        SessionExtraMoney = 0;
        SessionPenaltyMoney = 0;
        SessionFineMoney = 0;
        SessionHospitalMoney = 0;
        PreviousSessionDataID = -1;

        TimeLineEvents.Clear();

        CurrentSaveData = false;
    }

    /// <summary>
    /// Capacity times Quality is scaled by 0.01. For example, capacity 80 and quality 70 give 56,
    /// which falls under 75, so the day gets 2 stars and 100 star money.
    /// </summary>
    public void GoodJob()
    {
        float cuality = (Day.Capacity * Day.Quality) * 0.01f;

        if (cuality < 30.0f)
        {
            Day.Stars = 0;
            Day.StarsMoney = 0;
        }
        else if (cuality < 50.0f)
        {
            Day.Stars = 1;
            Day.StarsMoney = 50;
        }
        else if (cuality < 75.0f)
        {
            Day.Stars = 2;
            Day.StarsMoney = 100;
        }
        else
        {
            Day.Stars = 3;
            Day.StarsMoney = 150;
        }
    }

    /// <summary>
    /// Zeroes every counter and the timeline but keeps Day, ID, PreviousSessionDataID and
    /// CurrentSaveData, so the session keeps its identity.
    /// </summary>
    public void Reset()
    {
        SessionAllowedPeople = 0;
        SessionStoppedPeople = 0;
        SessionLeftPeople = 0;
        SessionHitPeople = 0;
        SessionQueueFights = 0;
        SessionFightVSPlayer = 0;
        SessionHitByPeople = 0;
        SessionMediateSuccess = 0;
        SessionMediateFail = 0;
        SessionMoney = 0;
        SessionPlayerKO = 0;
        SessionExtraMoney = 0;
        SessionRulesMoney = 0;
        SessionPeopleMoney = 0;
        SessionPenaltyMoney = 0;
        SessionFineMoney = 0;
        SessionHospitalMoney = 0;
        SessionDrunkPeople = 0;
        SessionAskDocCount = 0;

        TimeLineEvents.Clear();
    }
}
#endregion
