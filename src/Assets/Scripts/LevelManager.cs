/*
 * Holds the current day's configuration, runs the day clock and drives the end-of-day sequence.
 * LoadValues loads a ScriptableObjectLevel from Resources, copies its Level into m_CurrentLevel
 * through CopyLevel, stores the day id in session stats and calls ResetTime, which disables the
 * component until IntroEnd enables it again. While the component is enabled, Update advances
 * m_CurrentTime, reports the day fraction to the crowd and starts CheckEvents at most once per
 * day, tracked by m_CoroutineCheckEvent. CheckEvents waits for obligatory events, checks money and
 * hands off to EndDay, which the endday flag stops from overlapping itself. GetReferenceChoice
 * resolves the outcomes of earlier events from the saved and session timelines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Derives from MonoSingleton, the same base this file uses to reach GameManager, LoadManager and
/// the other managers through their Instance property.
/// </summary>
public class LevelManager : MonoSingleton<LevelManager>
{
    #region ENUMS
    /// <summary>
    /// COUNT follows the last real entry, so its value, ten, equals the number of characters listed
    /// before it.
    /// </summary>
    public enum eCharacter
    {
        WARREN,
        DONNIE,
        LIZ,
        CHLOE,
        HARRY,
        VINNIE,
        NICOLE,
        TORRES,
        IVANOV,
        CUSTOMER,
        COUNT
    }
    /// <summary>
    /// GetReferenceChoice returns NULL when it finds no recorded outcome. When it combines several
    /// outcomes, a NULL counts the same as BAD.
    /// </summary>
    public enum eChoice
    {
        GOOD,
        BAD,
        NULL
    }
    /// <summary>
    /// LEAVE is special-cased twice. CheckEvents stops waiting when a lone LEAVE event is left, and
    /// EndDay runs the Liz sequence when the first event is a LEAVE.
    /// </summary>
    public enum eEventType
    {
        ASK,
        GHOST,
        LEAVE,
        DIALOGUE,
        FAVOR,
        FIGHT,
        PSYCHOFIGHT,
        NERD,
        BACHELOR,
        TROLLS,
        DRUNK,
        TUTORIAL,
        VIP,
        MEXICAN,
        ATREZZO,
        LIZ,
        RANDALL,
        MUG,
        NICOLE,
        YOUTUBER,
        COUNT
    }
    public enum eExtraDocs
    {
        FLYER,
        UNI,
        NONE
    }

    public enum eSpecialDay
    {
        HALLOWEEN,
        CHRISTMAS,
        STPATRICKS,
        NONE
    }
    #endregion

    #region STRUCTURES
    /// <summary>
    /// Serializable configuration for one day, read from the m_LevelConfiguration field of a level
    /// asset. At runtime only the copy made by CopyLevel is used.
    /// </summary>
    [System.Serializable]
    public class Level
    {
        public int m_DayID;
        public string m_Background = string.Empty;
        public bool m_StartCinematic;
        public bool m_EndCinematic;
        /// <summary>
        /// Day length in the same units as m_CurrentTime. Update compares the clock against this
        /// value to find the halfway point and the end of the day.
        /// </summary>
        public int m_DayTime;
        /// <summary>
        /// Read through HasToManage. When true, NextDay detours through the POLAROID scene before
        /// advancing.
        /// </summary>
        public bool m_Manage;
        /// <summary>
        /// IntroEnd reads this flag to decide whether the assistant speaks at the start of the day.
        /// </summary>
        public bool m_StartAssistant;
        /// <summary>
        /// EndDay reads this flag on a normal day end to choose between the end-assistant dialogue
        /// and clearing the left canvas.
        /// </summary>
        public bool m_EndAssistant;
        public string m_LevelSong;
        //PLAYER BASE
        #region PLAYER PERCENTAGE
        //PERSONALITY
        public int m_CouplesPercentage;
        public int m_GroupPercentage;
        //SOCIAL CLASS
        public int m_HighSocialPercentage;
        public int m_YuppiePercentage;
        public int m_PreppyPercentage;
        public int m_MedSocialPercentage;
        public int m_NormalPercentage;
        public int m_RockerPercentage;
        public int m_EmoPercentage;
        public int m_GuidoPercentage;
        public int m_LowSocialPercentage;
        public int m_HomelessPercentage;
        public int m_JunkiePercentage;
        public int m_PunkPercentage;
        //EVENTS
        public List<string> m_Events;
        #endregion

        #region PLAYER CONFIGURATION
        //GENDER
        public int m_FemalePercentage;
        public int m_MalePercentage;
        //AGE
        public float m_BadAgeMultiplier;
        //TICKET
        public float m_BadTicketMultiplier;
        //DRUNK
        public float m_DrunkMultiplier;
        //ARMED
        public float m_ArmedMultiplier;
        //BAG
        public float m_BagMultiplier;
        //BRIBERY
        public float m_BriberyMultiplier;

        public int m_BadAge;
        public int m_FakeID;
        public int m_FakePhoto;
        //TICKET
        public int m_Ticket;
        public int m_NotHaveTicket;
        public int m_OtherDayTicket;
        public int m_FakeTicket;
        //STUDENT CARD
        public bool m_StudentCard;
        public int m_StudentCardMultiplier;
        public int m_NoStudentCard;
        public int m_OtherStudentCard;
        //TAREAS
        public bool m_NewYear;
        public eSpecialDay m_SpecialDay;
        public bool m_Mobster;
        public List<string> m_VIPList;
        public int m_Capacity;
        public int m_Quality;
        public List<Customer.eSubSocialClass> m_GoodQuality;
        public List<Customer.eSubSocialClass> m_BadQuality;
        public bool m_CanHit;
        public bool m_CanMediate;
        public bool m_CanFight;
        public bool m_GoodDrunk;
        public List<string> m_Tutorials;
        #endregion
    }

    /// <summary>
    /// Serializable description of a scheduled event. GameManager keeps lists of these, and
    /// CopyEvent duplicates one.
    /// </summary>
    [System.Serializable]
    public class Event
    {
        public string EventID = string.Empty;
        public eEventType SpecialEvent;
        public string DialogueKey = string.Empty;
        /// <summary>
        /// CheckEvents overwrites this with 0 on the first pending obligatory event while the day
        /// is closing.
        /// </summary>
        public int Time;
        public List<string> ReferenceEvent;
        public CustomerState.Action NextAction;
        public Customer.eCustomerType CustomerType;
        public List<string> CustomerGroup;
        public bool Selector;
        public eChoice OnEnter;
        public bool CanEnter;
        public eChoice OnExit;
        public bool CanExit;
        public eChoice OnHit;
        public bool Hit;
        public bool MedLeave;
        public bool Doc;
        public bool CanLeave;
        public string Customer;
        public string ExtraCustomer;
        public List<CustomerState.Action> DonnieActions;
        public bool Queue;
        public string AppearReference = string.Empty;
        public eChoice AppearAction;
        public bool Drunk;
        /// <summary>
        /// CopyEvent hands this list over by reference. The copy and the source therefore share Bag
        /// and Armed, and edits to one show in the other.
        /// </summary>
        public List<int> Bag;
        public List<int> Armed;
    }
    [System.Serializable]
    public class Cinematic
    {
        public CinematicManager.Places Place;
        public string ID = string.Empty;
        public string EventReference;
        public List<CinematicManager.Characters> Characters = new List<CinematicManager.Characters>();
        public CinematicManager.DualKind DualScene;
        public string DialogueKey = string.Empty;
        public List<CinematicManager.Interactions> Interactive = new List<CinematicManager.Interactions>();
        public string Song;
        public bool OtherCinematic;
    }
    [System.Serializable]
    public class Tutorial
    {
        /// <summary>
        /// COUNT acts as the "no tutorial" marker. ResetTutorial writes it, and IntroEnd skips the
        /// tutorial when it sees it.
        /// </summary>
        public SpecialTutorial.TutotrialType Ttype;
        public string ID = string.Empty;
        public string DialogueKey = string.Empty;
    }
    #endregion
    public List<CustomerState.StateAction> CustomerStateAction;

    /// <summary>
    /// IntroEnd plays this tutorial only when it is non-null and its Ttype is not COUNT.
    /// ResetTutorial and EndDay both drop it.
    /// </summary>
    public Tutorial InitialTutorial;

    /// <summary>
    /// Handle to the running CheckEvents coroutine. Update starts CheckEvents only while this is
    /// null, so at most one starts per day. ResetTime nulls it and GoToMainMenu stops it.
    /// </summary>
    Coroutine m_CoroutineCheckEvent;

    #region EVENT CONSTANTS
        public const float END_EMPTY_DAY = 30f;
    #endregion

    #region PRIVATE VARIABLES
    /// <summary>
    /// Clock multiplier used when slowdown is on. For example, 10 real seconds then add 10 × 0.7 =
    /// 7 to m_CurrentTime.
    /// </summary>
    private const float REDUCE_PERCENTAGE = 0.7f;
        /// <summary>
        /// Private copy of the loaded configuration. Changes made through CurrentLevel do not reach
        /// the asset, because CopyLevel builds new lists and copies the values.
        /// </summary>
        Level m_CurrentLevel;
        /// <summary>
        /// Accumulated day time since ResetTime. Each frame adds deltaTime scaled by
        /// ReduceTimeSpeed.
        /// </summary>
        float m_CurrentTime;
        /// <summary>
        /// Starts true. EndDay sets it to false, and other code can set it back through StartedDay.
        /// </summary>
        private bool m_StartedDay = true;
    #endregion
    /// <summary>
    /// LoadValues accepts values below 32, or exactly 100. Any other value is reset to 32 and
    /// nothing is loaded.
    /// </summary>
    public int LevelToLoad;
    /// <summary>
    /// When set, Start loads LevelToLoad right away.
    /// </summary>
    public bool ForceLoad;
    public float ReduceTimeSpeed = 1f;
    /// <summary>
    /// Reentrancy guard for EndDay. It is set while the sequence runs and cleared at its end, and
    /// LoadValues also clears it.
    /// </summary>
    public bool endday = false;
    /// <summary>
    /// True selects the 0.7 slowdown, and false restores normal speed of 1.
    /// </summary>
    public void SetReduceTimeSpeed(bool reduce)
    {
        if (reduce == false)
        {
            ReduceTimeSpeed = 1f;
        }
        else
        {
            ReduceTimeSpeed = REDUCE_PERCENTAGE;
        }
    }

    /// <summary>
    /// Blanks the fields before dropping the reference. Any other holder of the same Tutorial
    /// instance therefore also sees it as empty, with Ttype set to COUNT.
    /// </summary>
    private void ResetTutorial()
    {
        if(InitialTutorial != null)
        {
            InitialTutorial.DialogueKey = string.Empty;
            InitialTutorial.ID = string.Empty;
            InitialTutorial.Ttype = SpecialTutorial.TutotrialType.COUNT;
            InitialTutorial = null;
        }
    }

    #region GETTERS and SETTERS
    public Level CurrentLevel
    {
        get { return m_CurrentLevel; }
    }

    public float CurrentTime
    {
        get { return m_CurrentTime; }
    }

    /// <summary>
    /// True while more than 10 time units remain. For example, with a DayTime of 180 and a clock of
    /// 172, 8 units remain, so the result is false.
    /// </summary>
    public bool EnoughTime()
    {
        return (m_CurrentLevel.m_DayTime - m_CurrentTime) > 10;
    }

    public bool StartedDay
    {
        get { return m_StartedDay; }
        set { m_StartedDay = value; }
    }
    #endregion

    /// <summary>
    /// Clears the tutorial only when no level has been loaded yet. It then loads immediately if
    /// ForceLoad is set.
    /// </summary>
    void Start()
    {
        if (m_CurrentLevel == null)
        {
            ResetTutorial();
        }
        if (ForceLoad)
        {
            LoadValues();
        }
    }

    /// <summary>
    /// Disabling the component stops Update, so the clock stays at 0 until IntroEnd enables it.
    /// Nulling the handle does not stop a CheckEvents already running. It does let Update start a
    /// fresh one on the next day.
    /// </summary>
    public void ResetTime()
    {
        m_CurrentTime = 0f;
        this.enabled = false;
        m_CoroutineCheckEvent = null;
        ReduceTimeSpeed = 1f;
        ResetTutorial();
    }

    #region LEVEL CONFIGURATION
    /// <summary>
    /// For example, a LevelToLoad of 5 loads "Levels/Level_5". A LevelToLoad of 40 becomes 32 and
    /// leaves m_CurrentLevel unchanged. CopyLevel must run before the DayID write, because that
    /// write reads the new m_CurrentLevel.
    /// </summary>
    public void LoadValues()
    {
        endday = false;
        if (LevelToLoad < 32 || LevelToLoad == 100)
        {
            string path = "Levels/Level_" + LevelToLoad;
            ScriptableObjectLevel level = Resources.Load(path) as ScriptableObjectLevel;
            CopyLevel(level.m_LevelConfiguration);
            MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID = m_CurrentLevel.m_DayID;
            ResetTime();
        }
        else
        {
            LevelToLoad = 32;
        }
    }

    /// <summary>
    /// Builds a new Level field by field. Each list is copied element by element into a new list,
    /// so the asset's lists are never shared. The source lists must be non-null, or reading Count
    /// throws.
    /// </summary>
    private void CopyLevel(Level LevelConfiguration)
    {
        m_CurrentLevel = new Level();
        m_CurrentLevel.m_DayID = LevelConfiguration.m_DayID;
        m_CurrentLevel.m_Background = LevelConfiguration.m_Background;
        m_CurrentLevel.m_StartCinematic = LevelConfiguration.m_StartCinematic;
        m_CurrentLevel.m_EndCinematic = LevelConfiguration.m_EndCinematic;
        m_CurrentLevel.m_DayTime = LevelConfiguration.m_DayTime;
        m_CurrentLevel.m_Manage = LevelConfiguration.m_Manage;
        m_CurrentLevel.m_StartAssistant = LevelConfiguration.m_StartAssistant;
        m_CurrentLevel.m_EndAssistant = LevelConfiguration.m_EndAssistant;
        m_CurrentLevel.m_LevelSong = LevelConfiguration.m_LevelSong;

        //PLAYER BASE
        #region PLAYER PERCENTAGE
        //PERSONALITY
        m_CurrentLevel.m_CouplesPercentage = LevelConfiguration.m_CouplesPercentage;
        m_CurrentLevel.m_GroupPercentage = LevelConfiguration.m_GroupPercentage;
        //SOCIAL CLASS
        m_CurrentLevel.m_HighSocialPercentage = LevelConfiguration.m_HighSocialPercentage;
        m_CurrentLevel.m_YuppiePercentage = LevelConfiguration.m_YuppiePercentage;
        m_CurrentLevel.m_PreppyPercentage = LevelConfiguration.m_PreppyPercentage;
        m_CurrentLevel.m_MedSocialPercentage = LevelConfiguration.m_MedSocialPercentage;
        m_CurrentLevel.m_NormalPercentage = LevelConfiguration.m_NormalPercentage;
        m_CurrentLevel.m_RockerPercentage = LevelConfiguration.m_RockerPercentage;
        m_CurrentLevel.m_EmoPercentage = LevelConfiguration.m_EmoPercentage;
        m_CurrentLevel.m_GuidoPercentage = LevelConfiguration.m_GuidoPercentage;
        m_CurrentLevel.m_LowSocialPercentage = LevelConfiguration.m_LowSocialPercentage;
        m_CurrentLevel.m_HomelessPercentage = LevelConfiguration.m_HomelessPercentage;
        m_CurrentLevel.m_JunkiePercentage = LevelConfiguration.m_JunkiePercentage;
        m_CurrentLevel.m_PunkPercentage = LevelConfiguration.m_PunkPercentage;
        //EVENTS
        m_CurrentLevel.m_Events = new List<string>();
        for (int i = 0; i < LevelConfiguration.m_Events.Count; i++)
        {
            m_CurrentLevel.m_Events.Add(LevelConfiguration.m_Events[i]);
        }
        #endregion

        #region PLAYER CONFIGURATION
        //GENDER
        m_CurrentLevel.m_FemalePercentage = LevelConfiguration.m_FemalePercentage;
        m_CurrentLevel.m_MalePercentage = LevelConfiguration.m_MalePercentage;
        //AGE
        m_CurrentLevel.m_BadAgeMultiplier = LevelConfiguration.m_BadAgeMultiplier;
        //TICKET
        m_CurrentLevel.m_BadTicketMultiplier = LevelConfiguration.m_BadTicketMultiplier;
        //DRUNK
        m_CurrentLevel.m_DrunkMultiplier = LevelConfiguration.m_DrunkMultiplier;
        //ARMED
        m_CurrentLevel.m_ArmedMultiplier = LevelConfiguration.m_ArmedMultiplier;
        //BAG
        m_CurrentLevel.m_BagMultiplier = LevelConfiguration.m_BagMultiplier;
        //BRIBERY
        m_CurrentLevel.m_BriberyMultiplier = LevelConfiguration.m_BriberyMultiplier;

        m_CurrentLevel.m_BadAge = LevelConfiguration.m_BadAge;
        m_CurrentLevel.m_FakeID = LevelConfiguration.m_FakeID;
        m_CurrentLevel.m_FakePhoto = LevelConfiguration.m_FakePhoto;
        //TICKET
        m_CurrentLevel.m_Ticket = LevelConfiguration.m_Ticket;
        m_CurrentLevel.m_NotHaveTicket = LevelConfiguration.m_NotHaveTicket;
        m_CurrentLevel.m_OtherDayTicket = LevelConfiguration.m_OtherDayTicket;
        m_CurrentLevel.m_FakeTicket = LevelConfiguration.m_FakeTicket;
        //STUDENT CARD
        m_CurrentLevel.m_StudentCard = LevelConfiguration.m_StudentCard;
        m_CurrentLevel.m_StudentCardMultiplier = LevelConfiguration.m_StudentCardMultiplier;
        m_CurrentLevel.m_NoStudentCard = LevelConfiguration.m_NoStudentCard;
        m_CurrentLevel.m_OtherStudentCard = LevelConfiguration.m_OtherStudentCard;
        //TAREAS
        m_CurrentLevel.m_NewYear = LevelConfiguration.m_NewYear;
        m_CurrentLevel.m_SpecialDay = LevelConfiguration.m_SpecialDay;
        m_CurrentLevel.m_VIPList = new List<string>();
        for (int i = 0; i < LevelConfiguration.m_VIPList.Count; i++)
        {
            m_CurrentLevel.m_VIPList.Add(LevelConfiguration.m_VIPList[i]);
        }
        m_CurrentLevel.m_Capacity = LevelConfiguration.m_Capacity;
        m_CurrentLevel.m_Quality = LevelConfiguration.m_Quality;
        m_CurrentLevel.m_GoodQuality = new List<Customer.eSubSocialClass>();
        for (int i = 0; i < LevelConfiguration.m_GoodQuality.Count; i++)
        {
            m_CurrentLevel.m_GoodQuality.Add(LevelConfiguration.m_GoodQuality[i]);
        }
        m_CurrentLevel.m_BadQuality = new List<Customer.eSubSocialClass>();
        for (int i = 0; i < LevelConfiguration.m_BadQuality.Count; i++)
        {
            m_CurrentLevel.m_BadQuality.Add(LevelConfiguration.m_BadQuality[i]);
        }
        m_CurrentLevel.m_CanHit = LevelConfiguration.m_CanHit;
        m_CurrentLevel.m_CanMediate = LevelConfiguration.m_CanMediate;
        m_CurrentLevel.m_CanFight = LevelConfiguration.m_CanFight;
        m_CurrentLevel.m_GoodDrunk = LevelConfiguration.m_GoodDrunk;
        m_CurrentLevel.m_Tutorials = new List<string>();
        for (int i = 0; i < LevelConfiguration.m_Tutorials.Count; i++)
        {
            m_CurrentLevel.m_Tutorials.Add(LevelConfiguration.m_Tutorials[i]);
        }
        #endregion
    }
    /// <summary>
    /// CustomerGroup and DonnieActions get new lists and must be non-null in the source.
    /// ReferenceEvent, Bag and Armed keep the source's list objects.
    /// </summary>
    public Event CopyEvent(Event evento)
    {
        Event ev = new Event();
        ev.EventID = evento.EventID;
        ev.SpecialEvent = evento.SpecialEvent;
        ev.DialogueKey = evento.DialogueKey;
        ev.Time = evento.Time;
        ev.ReferenceEvent = evento.ReferenceEvent;
        ev.NextAction = evento.NextAction;
        ev.CustomerType = evento.CustomerType;
        ev.CustomerGroup = new List<string>();
        for (int i = 0; i < evento.CustomerGroup.Count; i++)
        {
            ev.CustomerGroup.Add(evento.CustomerGroup[i]);
        }
        ev.Selector = evento.Selector;
        ev.OnEnter = evento.OnEnter;
        ev.CanEnter = evento.CanEnter;
        ev.OnExit = evento.OnExit;
        ev.CanExit = evento.CanExit;
        ev.OnHit = evento.OnHit;
        ev.Hit = evento.Hit;
        ev.Doc = evento.Doc;
        ev.MedLeave = evento.MedLeave;
        ev.CanLeave = evento.CanLeave;
        ev.Customer = evento.Customer;
        ev.ExtraCustomer = evento.ExtraCustomer;
        ev.DonnieActions = new List<CustomerState.Action>();
        for (int i = 0; i < evento.DonnieActions.Count; i++)
        {
            ev.DonnieActions.Add(evento.DonnieActions[i]);
        }
        ev.Queue = evento.Queue;
        ev.AppearReference = evento.AppearReference;
        ev.AppearAction = evento.AppearAction;
        ev.Drunk = evento.Drunk;
        ev.Bag = evento.Bag;
        ev.Armed = evento.Armed;
        return ev;
    }

    public bool HasToManage()
    {
        return m_CurrentLevel.m_Manage;
    }
    #endregion
    /// <summary>
    /// CheckEvents has two triggers. For example, with a DayTime of 120, it starts as soon as the
    /// clock passes 60 while the queue is empty, and otherwise once the clock reaches 120.
    /// </summary>
    void Update()
    {
        m_CurrentTime += Time.deltaTime * ReduceTimeSpeed;

        // The condition clock + DayTime × 0.5 > DayTime reduces to clock > DayTime / 2. The null
        // check keeps a second CheckEvents from starting while one is in flight.
        if ((m_CurrentTime + (m_CurrentLevel.m_DayTime * 0.5f)) > m_CurrentLevel.m_DayTime
            && MonoSingleton<GameManager>.Instance.PeopleInQueue() == 0
            && m_CoroutineCheckEvent == null)
        {
            m_CoroutineCheckEvent = StartCoroutine(CheckEvents());
        }

        // Before the end, the crowd receives the elapsed fraction. For example, 30 / 120 passes
        // 0.25.
        if (m_CurrentTime < m_CurrentLevel.m_DayTime)
        {
            MonoSingleton<GameManager>.Instance.DeactivateCrowdByTime(m_CurrentTime / m_CurrentLevel.m_DayTime);
        }
        else if (m_CoroutineCheckEvent == null)
        {
            m_CoroutineCheckEvent = StartCoroutine(CheckEvents());
        }
    }

    /// <summary>
    /// Order matters. A pending game over wins first, with MEDICINE and RENT going to the cinematic
    /// and every other type to the game-over scene. A managed day then visits POLAROID once, and
    /// only a call made from POLAROID or on an unmanaged day advances the save.
    /// </summary>
    public void NextDay()
    {
        if (MonoSingleton<LoadManager>.Instance.GameOver != CinematicManager.eGameOver.NONE)
        {
            if (MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.MEDICINE)
            {
                //Medicine to cinematic
                MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.CINEMATIC, true);
            }
            else if (MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.RENT)
            {
                //Rent to cinematic
                MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.CINEMATIC, true);
            }
            else
            {
                MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.GAME_OVER, true);
            }
        }
        else if (HasToManage() && MonoSingleton<LoadManager>.Instance.CurrentScene != LoadManager.eScene.POLAROID)
        {
            MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.POLAROID, false);
        }
        else
        {
            MonoSingleton<SaveLoadData>.Instance.NextDay();
        }
    }

    /// <summary>
    /// Yields one frame per loop while obligatory events remain, setting the first one's Time to 0
    /// each frame. It stops waiting early when the only event left is a LEAVE.
    /// </summary>
    IEnumerator CheckEvents()
    {
        if (MonoSingleton<GameManager>.Instance.ObligatoryEvents.Count > 0)
        {
            Debug.LogError("Quedan Eventos");
        }
        while (MonoSingleton<GameManager>.Instance.ObligatoryEvents.Count > 0)
        {
            if (MonoSingleton<GameManager>.Instance.ObligatoryEvents.Count == 1 && MonoSingleton<GameManager>.Instance.ObligatoryEvents[0].SpecialEvent == LevelManager.eEventType.LEAVE)
            {
                break;
            }
            if (MonoSingleton<GameManager>.Instance.ObligatoryEvents[0].Time != 0)
            {
                MonoSingleton<GameManager>.Instance.ObligatoryEvents[0].Time = 0;
            }
            yield return null;
        }
        
        // A game over already recorded on LoadManager wins. The money result is written there only
        // when no game over is set yet.
        CinematicManager.eGameOver gameOverType = MonoSingleton<RulesManager>.Instance.CheckMoney();

        if (gameOverType == CinematicManager.eGameOver.NONE && MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.NONE)
        {
            StartCoroutine(EndDay(false));
        }
        else
        {
            if (MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.NONE)
            {
                MonoSingleton<LoadManager>.Instance.GameOver = gameOverType;
            }
            StartCoroutine(EndDay(true));
        }
        // These two lines run right after EndDay starts and is not awaited. The clock is then held
        // at DayTime.
        this.enabled = false;
        m_CurrentTime = m_CurrentLevel.m_DayTime;
    }
    #region CHECK EVENTS
    /// <summary>
    /// Guarded by endday, so a second call made while the sequence runs does nothing. The guard
    /// resets at the end, so the next day can use EndDay again.
    /// </summary>
    public IEnumerator EndDay(bool gameOver, bool fadeBlack = true)
    {
        if (!endday)
        {
            endday = true;
            InitialTutorial = null;
            MonoSingleton<InputManager>.Instance.Locked();
            // The money check runs again here, so a call with gameOver set to false can still set
            // a game over. That game over sends the day to the cinematic rather than the summary.
            CinematicManager.eGameOver gameOverType = MonoSingleton<RulesManager>.Instance.CheckMoney();
            if (MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.NONE)
            {
                MonoSingleton<LoadManager>.Instance.GameOver = gameOverType;
            }
            if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.HaveDocumentation)
            {
                // Any documentation still on the clipboard is returned first, waiting for it to
                // finish.
                yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.m_Clipboard.ReturnDocumentation());
            }
            this.enabled = false;
            m_StartedDay = false;
            MonoSingleton<StatManager>.Instance.SaveRules();
            if (gameOver == false)
            {
                // The queue is emptied only on a normal day end. On a game over, the customers
                // stay in place.
                MonoSingleton<GameManager>.Instance.EmptyQueue(true);
            }
            // Waits for any fade in progress before clearing the dialogues.
            while(MonoSingleton<CanvasManager>.Instance.DoingFade)
            {
                yield return null;
            }
            yield return StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());
            // Started but not awaited, so the right canvas change overlaps the steps that follow.
            StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
            if (gameOver == false)
            {
                if (m_CurrentLevel.m_EndAssistant)
                {
                    // Passes the next day's id, DayID + 1.
                    yield return StartCoroutine(MonoSingleton<DialogueManager>.Instance.InitEndAssistantDialogue(m_CurrentLevel.m_DayID + 1, false));
                }
                else
                {
                    MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));
                }
                // The Liz sequence plays, and is awaited, only when the first remaining event is a
                // LEAVE that GameManager allows to appear.
                if (MonoSingleton<GameManager>.Instance.Events.Count > 0
                    && MonoSingleton<GameManager>.Instance.Events[0].SpecialEvent == LevelManager.eEventType.LEAVE
                     && MonoSingleton<GameManager>.Instance.CanAppear(MonoSingleton<GameManager>.Instance.Events[0]))
                {
                    yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<GameManager>.Instance.Liz());
                }
                if (m_CurrentLevel.m_EndCinematic || MonoSingleton<LoadManager>.Instance.GameOver != CinematicManager.eGameOver.NONE)
                {
                    // Marks that the cinematic should continue to the summary.
                    MonoSingleton<LoadManager>.Instance.CinematicToSummary = true;
                    MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.CINEMATIC, fadeBlack);
                }
                else
                {
                    MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.SUMMARY, fadeBlack);
                }
            }
            else
            {
                // Only these five game-over types get the assistant's game-over dialogue before
                // the cinematic. Other types go straight to the cinematic.
                if (
                    MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.BAD_SOCIAL ||
                    MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.ARMED ||
                    MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.AGRESSIVE ||
                    MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.BAD_AGE ||
                    MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.WASTED)
                {
                    MonoSingleton<GameManager>.Instance.SelectedCustomer = null; // the close-up is gone: a queue fight stops its insults for Donnie
                    yield return StartCoroutine(MonoSingleton<DialogueManager>.Instance.GameOverAssistantDialogue());
                }
                MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.CINEMATIC, fadeBlack);
            }
            endday = false;
        }
    }

    /// <summary>
    /// Only two paths enable the component and unlock input here: the tutorial path, and the path
    /// with no start assistant where fighting the player is allowed. The other paths leave that to
    /// the dialogue and FirstTalk coroutines.
    /// </summary>
    public IEnumerator IntroEnd()
    {
        if (m_CurrentLevel.m_StartAssistant)
        {
            if (InitialTutorial != null && InitialTutorial.Ttype != SpecialTutorial.TutotrialType.COUNT)
            {
                yield return MonoSingleton<DialogueManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantInitTutorial(InitialTutorial));
                this.enabled = true;
                MonoSingleton<InputManager>.Instance.Unlocked();
            }
            else
            {
                yield return MonoSingleton<DialogueManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.InitEndAssistantDialogue(m_CurrentLevel.m_DayID + 1, true));
            }

            if (!MonoSingleton<GameManager>.Instance.CanFightAgainstPlayer)
            {
                yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<GameManager>.Instance.FirstTalk());
            }
        }
        else if (!MonoSingleton<GameManager>.Instance.CanFightAgainstPlayer)
        {
            yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<GameManager>.Instance.FirstTalk());
        }
        else
        {
            this.enabled = true;
            MonoSingleton<InputManager>.Instance.Unlocked();
        }
        // Outlines the first customer at the current queue position. This needs at least one
        // customer there.
        MonoSingleton<GameManager>.Instance.PositionQueue[MonoSingleton<InputManager>.Instance.CurrentPosition].Customers[0].Controller.SetOutlineActive(true);
    }
    #endregion

    /// <summary>
    /// Jumping the clock to DayTime makes Update take its else-branch and start CheckEvents.
    /// Clearing the obligatory events lets that coroutine skip its wait. Each event whose CanLeave
    /// is false is first recorded as IN with the GOOD choice.
    /// </summary>
    public void FinishDayDebug()
    {
        m_CurrentTime = m_CurrentLevel.m_DayTime;
        for (int i = 0; i < MonoSingleton<GameManager>.Instance.Events.Count; i++)
        {
            if (!MonoSingleton<GameManager>.Instance.Events[i].CanLeave)
            {
                TimeLine tm = new TimeLine();
                tm.EventName = MonoSingleton<GameManager>.Instance.Events[i].EventID;
                tm.Action = CustomerState.Action.IN;
                tm.Choice = eChoice.GOOD;
                MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(tm);
            }
        }
        MonoSingleton<GameManager>.Instance.ObligatoryEvents.Clear();
    }

    /// <summary>
    /// For each ID, at most one match is taken per saved day, since the break only exits the inner
    /// loop, plus one from the current session. The same ID can therefore add several choices.
    /// </summary>
    public eChoice GetReferenceChoice(List<string> referenceEvent)
    {

        List<eChoice> eventChoices = new List<eChoice>();
        for (int i = 0; i < referenceEvent.Count; i++)
        {
            for (int timeline = 0; timeline < MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine.Count; timeline++)
            {
                for (int timelineevent = 0; timelineevent < MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine[timeline].TimeLineEvents.Count; timelineevent++)
                {
                    if (MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine[timeline].TimeLineEvents[timelineevent].EventName == referenceEvent[i])
                    {
                        eventChoices.Add(MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine[timeline].TimeLineEvents[timelineevent].Choice);
                        break;
                    }
                }
            }
            for (int timelineevent = 0; timelineevent < MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Count; timelineevent++)
            {
                if (MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents[timelineevent].EventName == referenceEvent[i])
                {
                    eventChoices.Add(MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents[timelineevent].Choice);
                    break;
                }
            }
        }
        // For example, with references [A] and A found once, the result is A's choice, even NULL.
        // With references [A, B], A found as GOOD and B missing, the result is GOOD, because
        // missing IDs add nothing. With nothing found, the result is NULL.
        if (eventChoices.Count == 1 && referenceEvent.Count == 1)
        {
            return eventChoices[0];
        }
        else if (eventChoices.Count > 0)
        {
            for (int i = 0; i < eventChoices.Count; i++)
            {
                if (eventChoices[i] == LevelManager.eChoice.BAD || eventChoices[i] == LevelManager.eChoice.NULL)
                {
                    return LevelManager.eChoice.BAD;
                }
            }
            return LevelManager.eChoice.GOOD;
        }
        return LevelManager.eChoice.NULL;
    }

    #region USER INTERFACE
    /// <summary>
    /// Resets timeScale first, so the scene change runs at normal speed. The headache sound,
    /// dialogues and GameManager coroutines are stopped only when leaving the in-game scene.
    /// GameOver and CinematicToSummary are cleared so the next session starts without them.
    /// </summary>
    public void GoToMainMenu()
    {
        Time.timeScale = 1;
        if (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.INGAME)
        {
            MonoSingleton<AudioManager>.Instance.StartCoroutine(MonoSingleton<AudioManager>.Instance.StopHeadacheSound());
            MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());
            MonoSingleton<GameManager>.Instance.StopCoroutines();
        }
        MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.NONE;
        MonoSingleton<LoadManager>.Instance.CinematicToSummary = false;
        if (m_CoroutineCheckEvent != null)
        {
            // Stops the coroutine but keeps the handle, which ResetTime clears later.
            StopCoroutine(m_CoroutineCheckEvent);
        }
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
        MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.MAIN_MENU, true);
        this.enabled = false;
    }
    #endregion
}
