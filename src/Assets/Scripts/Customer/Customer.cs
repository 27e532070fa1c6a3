/*
 * Models one queue customer from spawn to exit. Appear or InitialAppear first chooses a special
 * event or a random type (single, couple, group) and a sub-class, then claims a free QueuePosition
 * and starts Reload. Reload rolls patience, constitution, rule breaches, bribe and planned action
 * through LoadValues, then starts the customer's state machine. Every movement coroutine funnels
 * into MovePosition and shares m_CurrentMovement, so a new move stops the old one first. Couples
 * and fights keep the partner at Group[0], while groups list every member. The CurrentPosition
 * setter keeps each QueuePosition's Customers list in step, and LoadDocuments, SendDocument and
 * CorrectConditions decide which documents exist, which are faked and whether any level rule is
 * broken.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One instance per customer GameObject; Awake needs a DebugTextState, a CustomerController among
/// the children and a BoxCollider2D on the object itself.
/// </summary>
public class Customer : MonoBehaviour
{
    public enum eCustomerType { SINGLE, COUPLE, GROUP, FIGHT, NONE }
    public enum eGender { MALE, FEMALE, NONE }
    public enum eConstitution { NORMAL, FAT, SKINNY, COUNT }
    public enum eSocialClass { HIGH, MEDIUM, LOW, COUNT }
    /// <summary>
    /// The integer values index COUPLES rows and are what SetSocialClass produces as offsets:
    /// NORMAL to GUIDO are 3 to 6 and HOMELESS to PUNK are 7 to 9; COUNT marks a sub-class not
    /// chosen yet.
    /// </summary>
    public enum eSubSocialClass { YUPPIE, PREPPY, VIP, NORMAL, ROCKER, EMO, GUIDO, HOMELESS, JUNKIE, PUNK, COUNT }

    /// <summary>
    /// Patience given instead of the social-class range whenever a special is attached when
    /// LoadValues runs.
    /// </summary>
    private const uint SPECIAL_PATIENCE = 65;
    /// <summary>
    /// Bounds for the integer Random.Range in SetCustomerType, whose upper bound is exclusive, so a
    /// rolled group has 3 or 4 members before any clamping.
    /// </summary>
    private const int MIN_GROUP_SIZE = 3;
    private const int MAX_GROUP_SIZE = 5;

    /// <summary>
    /// Hidden in Awake; not otherwise touched here.
    /// </summary>
    public Text DebugTextState;

    /// <summary>
    /// The second partner of a couple stands this far left of the spot, and OFFSET_COUPLES_Z
    /// further back in z.
    /// </summary>
    public const float OFFSET_COUPLES_X = 1f;
    public const float OFFSET_COUPLES_Z = 1.1f;

    public Vector3 InitialPos;

    /// <summary>
    /// Walking speed measured on the x/y plane; MovePosition and ScaleCustomer derive their
    /// durations from it.
    /// </summary>
    public const float MOVE_SPEED = 2;

    /// <summary>
    /// Full-size scale, captured in LoadLevelPercentage and again at the start of ScaleCustomer;
    /// Reload writes it back to transform.localScale.
    /// </summary>
    Vector3 scaleIni;

    /// <summary>
    /// Fraction of the level day after which Appear adds an extra wait before a non-special
    /// customer joins.
    /// </summary>
    private const float LEVEL_APPEAR_DELAY = 0.7f;
    private const float MAX_APPEAR_DELAY = 10;
    private const float MIN_APPEAR_DELAY = 2;

    /// <summary>
    /// Event Time value for which SetSpecialCustomer puts the special customer straight into
    /// GameManager's fight queue.
    /// </summary>
    public const int FIRST_CUSTOMER = -100;

    /// <summary>
    /// Partner compatibility table indexed by (int)eSubSocialClass: row r lists the sub-classes
    /// that may pair with r, padded with COUNT. A friend's Reload scans the row of its own
    /// sub-class for the first partner's sub-class and splits the pair when nothing matches.
    /// </summary>
    public static readonly Customer.eSubSocialClass[,] COUPLES =
    {
        { Customer.eSubSocialClass.YUPPIE  , Customer.eSubSocialClass.PREPPY, Customer.eSubSocialClass.NORMAL  },
        { Customer.eSubSocialClass.PREPPY  , Customer.eSubSocialClass.YUPPIE, Customer.eSubSocialClass.NORMAL  },
        { Customer.eSubSocialClass.COUNT, Customer.eSubSocialClass.COUNT, Customer.eSubSocialClass.COUNT },
        { Customer.eSubSocialClass.NORMAL  , Customer.eSubSocialClass.YUPPIE, Customer.eSubSocialClass.PREPPY  },
        { Customer.eSubSocialClass.ROCKER  , Customer.eSubSocialClass.EMO   , Customer.eSubSocialClass.PUNK   },
        { Customer.eSubSocialClass.EMO     , Customer.eSubSocialClass.ROCKER, Customer.eSubSocialClass.PUNK   },
        { Customer.eSubSocialClass.GUIDO   , Customer.eSubSocialClass.NORMAL , Customer.eSubSocialClass.COUNT },
        { Customer.eSubSocialClass.HOMELESS, Customer.eSubSocialClass.JUNKIE , Customer.eSubSocialClass.COUNT },
        { Customer.eSubSocialClass.JUNKIE  , Customer.eSubSocialClass.HOMELESS, Customer.eSubSocialClass.COUNT },
        { Customer.eSubSocialClass.PUNK    , Customer.eSubSocialClass.EMO   , Customer.eSubSocialClass.ROCKER }
    };

    /// <summary>
    /// Horizontal gap between two fighters, picked by DistanceOffSet from how many of the two are
    /// FAT.
    /// </summary>
    public const float DISTANCE_FIGHT_OFF_SET_2FAT = 1.9f;
    public const float DISTANCE_FIGHT_OFF_SET_1FAT = 1.6f;
    public const float DISTANCE_FIGHT_OFF_SET_0FAT = 1.45f;

    /// <summary>
    /// Backing field of CurrentPosition; go through the property so the spot's Customers list and
    /// troll targeting are updated.
    /// </summary>
    private QueuePosition m_CurrentPosition;

    /// <summary>
    /// Loaded by LoadDocuments only when a fake photo is rolled.
    /// </summary>
    public ScriptableObjectCustomer m_CustomerBadPhoto;

    /// <summary>
    /// PartnerToLeave is linked both ways in MoveToExit so the partner also waits for the right
    /// canvas to close; TrollingMe is the troll targeting this customer and is told to retarget
    /// when this customer leaves its spot.
    /// </summary>
    public Customer PartnerToLeave;
    public Customer TrollingMe;

    /// <summary>
    /// Null means no mediation result yet; Reload and LoadValues set it back to null.
    /// </summary>
    public bool? Mediate;
    private Special m_Special;
    public bool Selected;
    public bool Salute;
    public CustomerController Controller;

    /// <summary>
    /// Bribe amount, written only by the HasBribery setter.
    /// </summary>
    private uint m_Bribery;
    /// <summary>
    /// Each Total value is rolled in LoadValues and its Current counterpart starts equal to it.
    /// </summary>
    private uint m_TotalPatience;
    private float m_CurrentPatience;
    private uint m_TotalTroubledPatience;
    private float m_CurrentTroubledPatience;
    private bool m_IsMobster;
    private bool m_Armed;
    private bool m_Bag;
    private bool m_Drunk;
    private bool m_BadAge;
    private bool m_BadTicket;
    private bool m_FakeTicket;
    private bool m_TicketOtherDay;
    private int m_DayTicket;
    private bool m_BadStudentCard;
    private bool m_FakeStudentCard;
    private bool m_HasBribery;
    private bool m_FakePhoto;
    private bool m_FakeID;
    /// <summary>
    /// Rolled as 0, 1 or 2 in LoadValues.
    /// </summary>
    private int m_NumID;
    public int IdArmed;
    /// <summary>
    /// Set to 8, 9 or 10 when LoadValues gives the customer a bag.
    /// </summary>
    public int IdBag;
    private uint m_TotalTauntPatience;
    private float m_CurrentTauntPatience;
    private uint m_Money;
    private bool m_Angry;
    private eCustomerType m_CustomerType;
    private bool m_BidireccionalFight;
    private bool m_AllowOrder;

    public Animator Emoticon;
    public GameObject EmoticonContainer;
    public int m_Voice;
    public BoxCollider2D ClickCollider;
    public bool Hit;

    /// <summary>
    /// Defaults of the rolled attributes; COUNT means not chosen yet.
    /// </summary>
    private bool m_CanFight = true;
    private float m_TimeSpeed = 1f;
    private eSocialClass m_SocialClass = eSocialClass.COUNT;
    private eConstitution m_Constitution = eConstitution.COUNT;
    private eSubSocialClass m_SubSocialClass = eSubSocialClass.COUNT;
    /// <summary>
    /// Sub-class weights per class, in eSubSocialClass order within the class; LoadLevelPercentage
    /// replaces these literals with level values, and SetSocialClass walks them as cumulative
    /// thresholds against a 0–99 roll.
    /// </summary>
    private int[] m_HighPercentage = { 50, 50 };
    private int[] m_MedPercentage = { 60, 16, 8, 16 };
    private int[] m_LowPercentage = { 34, 33, 33 };
    /// <summary>
    /// COUNT means no planned action; LoadValues or SetSpecialCustomer chooses one.
    /// </summary>
    private CustomerStateMachine.eAction m_NextAction = CustomerStateMachine.eAction.COUNT;
    private List<eSubSocialClass> m_Enemies = new List<eSubSocialClass>();
    private eGender m_Gender = eGender.NONE;
    /// <summary>
    /// For couples and fights index 0 holds the partner; for groups CheckSpawnGroup puts every
    /// member, this one included, into each member's list.
    /// </summary>
    private List<Customer> m_Group = new List<Customer>();

    public QueuePosition CurrentPosition
    {
        get { return m_CurrentPosition; }
        set
        {
            // Leaves the old spot first so moving does not leave this customer listed at the
            // previous spot.
            if (m_CurrentPosition != null)
            {
                m_CurrentPosition.Customers.Remove(this);
            }

            // The Contains check avoids a duplicate entry when the same spot is assigned again, as
            // happens when both partners of a couple are given one spot.
            if (value != null && value.Customers.Contains(this) == false)
            {
                value.Customers.Add(this);
            }

            // When this customer leaves the queue (spot set to null), the troll targeting it
            // retargets; the cast expects the troller's special to be SpecialTrolls.
            if (value == null && TrollingMe != null && TrollingMe.SpecialAction != null)
            {
                ((SpecialTrolls)TrollingMe.SpecialAction).TrollSomeone();

            }

            // Stored before the troll check so TrollSomeone sees the new spot.
            m_CurrentPosition = value;
            if (m_CurrentPosition != null && SpecialAction != null && SpecialAction is SpecialTrolls)
            {
                ((SpecialTrolls)SpecialAction).TrollSomeone();
            }
        }
    }

    public Special SpecialAction
    {
        get { return m_Special; }
        set
        {
            // Clearing a special removes its event from GameManager's obligatory events, except
            // for the event whose ID is compared here.
            if (value == null && m_Special != null && m_Special.Event.EventID != "EVENT_3")
            {
                MonoSingleton<GameManager>.Instance.ObligatoryEvents.Remove(m_Special.Event);
            }

            m_Special = value;
        }
    }

    public bool CanFight
    {
        get { return m_CanFight; }
        set
        {
            m_CanFight = value;

        }
    }

    public float TimeSpeed
    {
        get { return m_TimeSpeed; }
        set
        {
            // The emoticon reacts only while the customer is idle, but the value is stored in
            // every state; UpdatePatienceSpeed passes 2 during queue fights and 1 otherwise.
            if (Controller.GetStateMachine().CurrentState is CustomerIdleState)
            {
                // 4 is tested before the > 1 branch, so 4 shows doubt rather than taunt.
                if (value == 4)
                {
                    ChangeAnimEmoticon("doubt", true);

                }
                else if (value > 1)
                {
                    SetTaunt();
                }
                else
                {
                    // A troll keeps its current emoticon when speed returns to normal.
                    if (SpecialAction == null || SpecialAction is SpecialTrolls == false)
                    {
                        StartCoroutine(ResetEmoticon());
                    }
                }
            }
            m_TimeSpeed = value;
        }
    }

    public bool IsMoving
    {
        // True while a move coroutine is stored; MovePosition clears the field on arrival.
        get { return m_CurrentMovement != null; }
    }

    public IEnumerator CurrentMovement
    {
        get
        {
            return m_CurrentMovement;
        }
        set { m_CurrentMovement = value; }
    }

    public eSocialClass SocialClass
    {
        get { return m_SocialClass; }
    }

    public eConstitution Constitution
    {
        get { return m_Constitution; }
        set { m_Constitution = value; }
    }

    public uint Bribery
    {
        get { return m_Bribery; }
    }

    public eSubSocialClass SubSocialClass
    {
        get { return m_SubSocialClass; }
        set
        {
            m_SubSocialClass = value;

            // Keeps SocialClass in step: YUPPIE and PREPPY are HIGH, NORMAL, ROCKER, EMO and GUIDO
            // are MEDIUM, HOMELESS, JUNKIE and PUNK are LOW, while VIP and COUNT leave the class
            // as it was. Writing m_SubSocialClass directly, as SetSocialClass does, skips this.
            if (m_SubSocialClass == eSubSocialClass.YUPPIE || m_SubSocialClass == eSubSocialClass.PREPPY)
            {
                m_SocialClass = eSocialClass.HIGH;
            }
            else if (m_SubSocialClass == eSubSocialClass.NORMAL || m_SubSocialClass == eSubSocialClass.ROCKER || m_SubSocialClass == eSubSocialClass.EMO || m_SubSocialClass == eSubSocialClass.GUIDO)
            {
                m_SocialClass = eSocialClass.MEDIUM;
            }
            else if (m_SubSocialClass == eSubSocialClass.HOMELESS || m_SubSocialClass == eSubSocialClass.JUNKIE || m_SubSocialClass == eSubSocialClass.PUNK)
            {
                m_SocialClass = eSocialClass.LOW;
            }

        }
    }

    public uint TotalPatience
    {
        get { return m_TotalPatience; }
    }

    public float CurrentPatience
    {
        get { return m_CurrentPatience; }
        set { m_CurrentPatience = value; }
    }

    public uint TotalTroubledPatience
    {
        get { return m_TotalTroubledPatience; }
    }

    public float CurrentTroubledPatience
    {
        get { return m_CurrentTroubledPatience; }
        set { m_CurrentTroubledPatience = value; }
    }

    public CustomerStateMachine.eAction NextAction
    {
        get { return m_NextAction; }
        set { m_NextAction = value; }
    }

    public int NumID
    {
        get { return m_NumID; }
    }

    public bool FakePhoto
    {
        get { return m_FakePhoto; }
        set { m_FakePhoto = value; }
    }

    public bool FakeID
    {
        get { return m_FakeID; }
        set { m_FakeID = value; }
    }

    public bool FakeTicket
    {
        get { return m_FakeTicket; }
        set { m_FakeTicket = value; }
    }

    public int DayTicket
    {
        get { return m_DayTicket; }
    }

    public bool TicketOtherDay
    {
        get { return m_TicketOtherDay; }
        set { m_TicketOtherDay = value; }
    }

    public bool IsMobster
    {
        get { return m_IsMobster; }
        set { m_IsMobster = value; }
    }

    public bool Armed
    {
        get { return m_Armed; }
        set { m_Armed = value; }
    }

    public bool Bag
    {
        get { return m_Bag; }
        set { m_Bag = value; }
    }

    public bool Drunk
    {
        get { return m_Drunk; }
        set { m_Drunk = value; }
    }

    public bool BadAge
    {
        get { return m_BadAge; }
        set { m_BadAge = value; }
    }

    public bool BadTicket
    {
        get { return m_BadTicket; }
        set { m_BadTicket = value; }
    }

    public bool BadStudentCard
    {
        get { return m_BadStudentCard; }
        set { m_BadStudentCard = value; }
    }

    public bool FakeStudentCard
    {
        get { return m_FakeStudentCard; }
        set { m_FakeStudentCard = value; }
    }

    public bool HasBribery
    {
        get { return m_HasBribery; }
        set
        {
            m_HasBribery = value;

            // The amount depends on SocialClass at the moment of assignment, so the class must
            // already be set: HIGH gives 40, MEDIUM 20, and LOW or an unset class 5.
            if (value)
            {
                if (SocialClass == eSocialClass.HIGH)
                {
                    m_Bribery = 40;
                }
                else if (SocialClass == eSocialClass.MEDIUM)
                {
                    m_Bribery = 20;
                }
                else
                {
                    m_Bribery = 5;
                }
            }
            else
            {
                m_Bribery = 0;
            }
        }
    }

    public uint TotalTauntPatience
    {
        get { return m_TotalTauntPatience; }
    }

    public float CurrentTauntPatience
    {
        get { return m_CurrentTauntPatience; }
        set { m_CurrentTauntPatience = value; }
    }

    public uint Money
    {
        get { return m_Money; }
    }

    public List<eSubSocialClass> Enemies
    {
        get { return m_Enemies; }
    }

    public bool Angry
    {
        get { return m_Angry; }
    }

    public eGender Gender
    {
        get { return m_Gender; }

        set { m_Gender = value; }
    }

    public eCustomerType CustomerType
    {
        get { return m_CustomerType; }
        set { m_CustomerType = value; }
    }

    public bool IsEnteringLeaving()
    {
        // True in either leave state or while entering through the door, i.e. the customer is no
        // longer a normal queue member.
        return Controller.GetStateMachine().CurrentState is CustomerLeaveState || Controller.GetStateMachine().CurrentState is CustomerEnterDiscoState
            || Controller.GetStateMachine().CurrentState is CustomerHitLeaveState;
    }

    public bool PreviousFight()
    {
        // Looks at the state before the current one, so it tells whether the customer has just
        // come out of a fight or a troubled state.
        return Controller.GetStateMachine().PreviousState is CustomerFightVSEnemy || Controller.GetStateMachine().PreviousState is CustomerFightVSPlayer
            || Controller.GetStateMachine().PreviousState is CustomerTroubledState;
    }

    /// <summary>
    /// Cleared on each Reload.
    /// </summary>
    public List<Customer> Fights = new List<Customer>();
    public bool Bidireccional
    {
        get { return m_BidireccionalFight; }
        set { m_BidireccionalFight = value; }
    }

    public List<Customer> Group
    {
        get { return m_Group; }
    }

    public bool AllowOrder
    {
        get { return m_AllowOrder; }
        set { m_AllowOrder = value; }
    }

    private void Awake()
    {
        // Order matters: Controller must be found before Init, and LoadLevelPercentage captures
        // the initial scale before any Reload or ScaleCustomer changes it.
        DebugTextState.gameObject.SetActive(false);
        Controller = GetComponentInChildren<CustomerController>();
        ClickCollider = GetComponent<BoxCollider2D>();
        Controller.Init();
        LoadLevelPercentage();
    }

    public IEnumerator Reload(bool initial = false, Customer friend = null)
    {
        // Runs only when crowd spawning is on and the day has started or this is the initial fill,
        // or, even with no crowd, when the day has started and the customer has a special or is a
        // couple whose partner's special names a non-empty ExtraCustomer; otherwise the coroutine
        // ends and the object stays as it is.
        if ((MonoSingleton<GameManager>.Instance.NoCrowd == false && (MonoSingleton<LevelManager>.Instance.StartedDay || initial))
           || (MonoSingleton<LevelManager>.Instance.StartedDay &&
           (SpecialAction != null ||
           (CustomerType == eCustomerType.COUPLE && Group[0] != null && Group[0].SpecialAction != null && Group[0].SpecialAction.Event.ExtraCustomer != string.Empty))))
        {
            gameObject.SetActive(true);
            LoadValues();

            Controller.LoadSprite();

            // A customer who breaks no rule is stripped of any bribe.
            if (CorrectConditions())
            {
                HasBribery = false;
            }

            // Without a scriptable customer after LoadSprite the customer is not started and all
            // its coroutines are stopped.
            if (Controller.ScriptableCustomer != null)
            {
                Fights.Clear();
                Mediate = null;

                Salute = false;
                StartCoroutine(ResetEmoticon());
                PartnerToLeave = null;
                TrollingMe = null;

                // Child 0 is the visible body that IsActive checks.
                transform.GetChild(0).gameObject.SetActive(true);

                Controller.SetAnimator();

                Controller.Animator.SetBool("drunk", Drunk);

                transform.localScale = scaleIni;

                // This check runs only when a friend is passed, which Appear does for the second
                // partner. Example: a ROCKER row is {ROCKER, EMO, PUNK}, so an EMO friend matches
                // while a GUIDO does not; then both become SINGLE, both Group lists are emptied
                // and this customer waits for a spot of its own.
                bool realCouple = false;

                if (SpecialAction == null && friend != null)
                {
                    for (int i = 0; i < COUPLES.GetLength(1); i++)
                    {
                        if (COUPLES[(int)SubSocialClass, i] == friend.SubSocialClass)
                        {
                            realCouple = true;
                        }
                    }

                    if (realCouple == false)
                    {
                        Group.Clear();
                        friend.Group.Clear();
                        m_CustomerType = eCustomerType.SINGLE;
                        friend.CustomerType = eCustomerType.SINGLE;
                        yield return MonoSingleton<GameManager>.Instance.StartCoroutine(SetFreePosition());
                        Debug.Log("PAREJA ROTA");
                    }
                }

                // Regular spawns walk in through CustomerEnterQueueState; the initial fill is
                // placed straight on its spot and starts idle.
                if (initial == false)
                {
                    Controller.GetStateMachine().Initialise(Controller, new CustomerEnterQueueState());
                }
                else
                {
                    // The partner that finds Group[0] not yet idle takes the couple offset, left
                    // of and behind the spot; the other stands on the spot itself.
                    if (CustomerType == eCustomerType.COUPLE && NotNullGroup && Group[0].Controller.GetStateMachine().CurrentState is CustomerIdleState == false)
                    {
                        gameObject.transform.position = new Vector3(m_CurrentPosition.transform.position.x - OFFSET_COUPLES_X, m_CurrentPosition.transform.position.y, m_CurrentPosition.transform.position.z - OFFSET_COUPLES_Z);
                    }
                    else
                    {
                        gameObject.transform.position = m_CurrentPosition.transform.position;
                    }

                    Controller.GetStateMachine().Initialise(Controller, new CustomerIdleState());
                }

                // The animation starts only after the state machine has been initialised.
                StartCoroutine(Controller.StartAnimation());
            }
            else
            {
                Debug.Log("STOP ALL COROUTINES ");
                StopAllCoroutines();
            }
        }
    }

    void LoadLevelPercentage()
    {
        // Also stores the full-size scale that Reload restores.
        scaleIni = transform.localScale;

        // Copied in the order SetSocialClass maps to sub-classes: index + 3 for the medium array
        // and index + 7 for the low array.
        m_HighPercentage[0] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_YuppiePercentage;
        m_HighPercentage[1] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_PreppyPercentage;

        m_MedPercentage[0] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_NormalPercentage;
        m_MedPercentage[1] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_RockerPercentage;
        m_MedPercentage[2] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_EmoPercentage;
        m_MedPercentage[3] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_GuidoPercentage;

        m_LowPercentage[0] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_HomelessPercentage;
        m_LowPercentage[1] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_JunkiePercentage;
        m_LowPercentage[2] = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_PunkPercentage;
    }

    void LoadValues()
    {
        // A group member adopts the sub-class of the leader in slot 0 once the leader has one.
        if (m_CustomerType == eCustomerType.GROUP && MonoSingleton<GameManager>.Instance.WaitingForGroup.Count > 0)
        {
            if (MonoSingleton<GameManager>.Instance.WaitingForGroup[0].SubSocialClass != eSubSocialClass.COUNT)
            {
                m_SubSocialClass = MonoSingleton<GameManager>.Instance.WaitingForGroup[0].SubSocialClass;
            }
        }

        // Everything below is rolled from this sub-class's data and the current level, so the
        // sub-class must be decided before LoadValues runs; SocialClass is overwritten from the
        // loaded data.
        ScriptableObjectSocialClass pSocialClass = MonoSingleton<LoadManager>.Instance.LoadSocialClass(m_SubSocialClass);

        m_SocialClass = pSocialClass.m_SocialClass;

        if (SpecialAction == null)
        {
            // The float Range is inclusive at both ends and the uint cast truncates, so min 30 and
            // max 60 give values from 30 up to 60.
            m_TotalPatience = (uint)UnityEngine.Random.Range((float)pSocialClass.m_MinPatience, (float)pSocialClass.m_MaxPatience);
        }
        else
        {
            m_TotalPatience = SPECIAL_PATIENCE;
        }

        m_CurrentPatience = m_TotalPatience;

        m_TotalTroubledPatience = (uint)UnityEngine.Random.Range((float)pSocialClass.m_MinTroubledPatience, (float)pSocialClass.m_MaxTroubledPatience);
        m_CurrentTroubledPatience = m_TotalTroubledPatience;

        // Integer roll 0–99 against the level's female percentage: 40 makes rolls 0–39 FEMALE.
        m_Gender = UnityEngine.Random.Range(0, 100) < MonoSingleton<LevelManager>.Instance.CurrentLevel.m_FemalePercentage ? eGender.FEMALE : eGender.MALE;

        float value = UnityEngine.Random.Range(0, 100);

        // Rolls 0–32 give FAT, 33–65 SKINNY and 66–99 NORMAL.
        if (value < 33)
        {
            m_Constitution = eConstitution.FAT;
        }
        else if (value < 66)
        {
            m_Constitution = eConstitution.SKINNY;
        }
        else
        {
            m_Constitution = eConstitution.NORMAL;
        }

        // Only m_BadConditions percent of this sub-class roll for a breach, and a single 0–99
        // roll, value2, picks at most one breach category.
        if (UnityEngine.Random.Range(0, 100) < pSocialClass.m_BadConditions)
        {
            int value2 = UnityEngine.Random.Range(0, 100);

            // Each weight is the class percentage times the absolute level multiplier; good-drunk
            // levels zero the drunk weight because drunkenness is rolled separately below.
            float BadAgePercentage = (pSocialClass.m_BadAgePercentage * System.Math.Abs(MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BadAgeMultiplier));
            float DrunkPercentage = (pSocialClass.m_DrunkPercentage * System.Math.Abs(MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DrunkMultiplier));
            float BagPercentage = (pSocialClass.m_BagPercentage * System.Math.Abs(MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BagMultiplier));

            if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_GoodDrunk)
            {
                DrunkPercentage = 0;
            }

            // Weights are normalised to percent of max; the document weight (ticket or student
            // card, the ticket taking precedence) is included only when the level uses it.
            float max = 1f;

            int BadTicket = 0;
            int BadStudentCard = 0;
            if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Ticket > 0)
            {
                float BadTicketPercentage = (int)(pSocialClass.m_BadTicketPercentage * System.Math.Abs(MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BadTicketMultiplier));

                max = BadAgePercentage + DrunkPercentage + BagPercentage + BadTicketPercentage;

                BadTicket = (int)((BadTicketPercentage / max) * 100f);
            }
            else if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_StudentCard)
            {
                float BadStudentCardPercentage = (int)(pSocialClass.m_BadUniversityCarnetPercentage * System.Math.Abs(MonoSingleton<LevelManager>.Instance.CurrentLevel.m_StudentCardMultiplier));

                max = BadAgePercentage + DrunkPercentage + BagPercentage + BadStudentCardPercentage;

                BadStudentCard = (int)((BadStudentCardPercentage / max) * 100f);
            }
            else
            {
                max = BadAgePercentage + DrunkPercentage + BagPercentage;
            }

            // Example: age 20, drunk 10, bag 10 and ticket 20 give max 60 and shares ticket 33,
            // age 33, drunk 16, bag 16. The chain below then maps value2 0–32 to a bad ticket,
            // 33–65 to bad age, 66–81 to drunk, 82–97 to a bag, and 98–99 to no breach because
            // truncation leaves a gap.
            int badAge = (int)((BadAgePercentage / max) * 100f);
            int badIndrunk = (int)((DrunkPercentage / max) * 100f);
            int badBag = (int)((BagPercentage / max) * 100f);

            // The ticket and student-card flags are cleared before the roll; the other breach
            // flags are only set here.
            m_BadStudentCard = false;
            m_BadTicket = false;

            // Thresholds are cumulative, so each branch adds the shares of the branches before it;
            // the drunk and bag branches also need a positive level multiplier.
            if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Ticket > 0 && value2 < BadTicket)
            {
                m_BadTicket = true;
            }
            else if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_StudentCard && value2 < BadStudentCard)
            {
                m_BadStudentCard = true;
            }
            else if (value2 < badAge + BadTicket + BadStudentCard)
            {
                m_BadAge = true;
            }
            else if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_GoodDrunk == false && MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DrunkMultiplier > 0 && value2 < badIndrunk + BadTicket + BadStudentCard + badAge)
            {
                m_Drunk = true;
            }
            else if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BagMultiplier > 0 && value2 < badBag + badIndrunk + BadTicket + BadStudentCard + badAge)
            {
                // A LOW-class customer whose roll lands on the bag gets no bag, and so no breach
                // from this roll.
                if (SocialClass != eSocialClass.LOW)
                {
                    m_Bag = true;
                    IdBag = UnityEngine.Random.Range(8, 11);
                }
            }

            #region BAD CUSTOMER
            // If the roll produced no breach (the rounding gap, a LOW-class bag, a zero
            // multiplier), the customer takes the level's first bad-quality sub-class, which makes
            // CorrectConditions false unless it is a mobster; otherwise a bribe is rolled with the
            // class percentage times the level multiplier.
            if (CorrectConditions())
            {
                SubSocialClass = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BadQuality[0];
            }
            else
            {
                if (CorrectConditions() == false)
                {
                    HasBribery = UnityEngine.Random.Range(0, 100) < pSocialClass.m_BriberyPercentage * MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BriberyMultiplier;
                }
            }
            #endregion
        }
        else
        {
            // Customers outside the bad share carry valid documents and no bribe.
            m_BadTicket = false;
            m_BadStudentCard = false;
            HasBribery = false;
            m_FakeStudentCard = false;
        }

        // On good-drunk levels drunkenness is rolled here for every customer, because
        // CorrectConditions accepts it there.
        if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_GoodDrunk && MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DrunkMultiplier > 0 && UnityEngine.Random.Range(0, 100) < pSocialClass.m_DrunkPercentage * MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DrunkMultiplier)
        {
            m_Drunk = true;
        }

        m_NumID = UnityEngine.Random.Range(0, 3);

        // Checks that the three action percentages of the class sum to 100; a mismatch is only
        // logged.
        if ((pSocialClass.m_FigthAgainstYouPercentage + pSocialClass.m_TauntAndLeavePercentage + pSocialClass.m_TauntAndFightPercentage) != 100)
        {
            Debug.LogError("No suman 100 estos 4 valores  FigthAgainstYouPercentage " + pSocialClass.m_FigthAgainstYouPercentage + "");
        }

        Salute = false;
        Mediate = null;

        // Example with fight-player 20, taunt-fight 30 and a drunk customer (extra 10): rolls 0–29
        // fight the player, 30–64 taunt then fight (20 + 30 + 15), and the rest taunt and leave.
        // Couples skip the first two branches.
        float value3 = UnityEngine.Random.Range(0, 100);

        uint extraValue = (uint)((m_Drunk) ? 10 : 0);

        if (m_Special == null)
        {
            if (value3 < (float)(pSocialClass.m_FigthAgainstYouPercentage + extraValue) && m_CustomerType != eCustomerType.COUPLE)
            {
                m_NextAction = CustomerStateMachine.eAction.FIGTH_AGAINST_PLAYER;
            }
            else if (value3 < (float)(pSocialClass.m_TauntAndFightPercentage + pSocialClass.m_FigthAgainstYouPercentage + (extraValue * 1.50f)) && m_CustomerType != eCustomerType.COUPLE)
            {
                m_NextAction = CustomerStateMachine.eAction.TAUNT_FIGHT;
            }
            else
            {
                m_NextAction = CustomerStateMachine.eAction.TAUNT_LEAVE;
            }

            // Couples and groups end up taunting and leaving whatever the roll was.
            if (m_CustomerType == eCustomerType.COUPLE || m_CustomerType == eCustomerType.GROUP)
            {
                if (m_NextAction == CustomerStateMachine.eAction.TAUNT_FIGHT || m_NextAction == CustomerStateMachine.eAction.FIGTH_AGAINST_PLAYER)
                {
                    m_NextAction = CustomerStateMachine.eAction.TAUNT_LEAVE;
                }
            }
        }
        else if (m_Special is SpecialAtrezzo)
        {
            m_NextAction = CustomerStateMachine.eAction.TAUNT_LEAVE;
        }

        m_TotalTauntPatience = (uint)UnityEngine.Random.Range((float)pSocialClass.m_MinTauntPatience, (float)pSocialClass.m_MaxTauntPatience);
        m_CurrentTauntPatience = m_TotalTauntPatience;

        m_Money = pSocialClass.m_Money;

        // The enemy list is rebuilt from the class data on every load, so a change to this list
        // lasts only until the next LoadValues.
        m_Enemies.Clear();
        for (int i = 0; i < pSocialClass.m_Enemies.Count; i++)
        {
            m_Enemies.Add(pSocialClass.m_Enemies[i]);
        }

        // Only rule-abiding customers can be angry.
        if (CorrectConditions())
        {
            m_Angry = UnityEngine.Random.Range(0, 100) < pSocialClass.m_AngryPercentage;
        }
        else
        {
            m_Angry = false;
        }

        // The integer Range excludes its upper bound, so the voice runs from 1 to Count - 1.
        m_Voice = UnityEngine.Random.Range(1, MonoSingleton<AudioManager>.Instance.m_ConversationSounds.Count);

        // Writes the field directly, skipping the TimeSpeed setter's emoticon changes.
        m_TimeSpeed = 1;

        // Resets the facing, the emoticon's local x and the outline left over from a previous
        // visit.
        Controller.FlipX(false);

        EmoticonContainer.transform.localPosition = new Vector3(0, EmoticonContainer.transform.localPosition.y, EmoticonContainer.transform.localPosition.z);

        Controller.SetOutlineActive(false);
    }

    public void ResetDocFlag()
    {
        // Clears the document-request flag on the current state.
        Controller.GetStateMachine().CurrentState.AskDoc = false;
    }

    private bool SetSpecialCustomer()
    {
        // Tries to make this spawn a special-event customer, returning false with no special when
        // no event is available or the save timeline records the event with a NULL choice. In
        // credits mode the first event is taken and removed from both GameManager lists without
        // going through CanTriggerEvent.
        LevelManager.Event pEvent = null;

        if (MonoSingleton<GameManager>.Instance.Credits)
        {
            pEvent = MonoSingleton<GameManager>.Instance.Events[0];
            MonoSingleton<GameManager>.Instance.ObligatoryEvents.Remove(pEvent);
            MonoSingleton<GameManager>.Instance.Events.Remove(pEvent);
        }
        else
        {
            pEvent = MonoSingleton<GameManager>.Instance.CanTriggerEvent();
        }

        if (pEvent == null)
        {
            m_Special = null;
            return false;
        }

        TimeLine Timeline = MonoSingleton<SaveLoadData>.Instance.HasEvent(pEvent.EventID);

        if (Timeline != null)
        {
            if (Timeline.Choice == LevelManager.eChoice.NULL)
            {
                m_Special = null;
                return false;
            }
        }

        // Maps the event type to its Special subclass; Init below binds it to this customer and
        // the event.
        switch (pEvent.SpecialEvent)
        {
            case LevelManager.eEventType.ASK:
                m_Special = new SpecialAsk();
                break;

            case LevelManager.eEventType.GHOST:
                m_Special = new SpecialGhost();
                break;

            case LevelManager.eEventType.LEAVE:
                m_Special = new SpecialLeave();
                break;

            case LevelManager.eEventType.DIALOGUE:
                m_Special = new SpecialDialogue();
                break;

            case LevelManager.eEventType.FAVOR:
                m_Special = new SpecialFavor();
                break;

            case LevelManager.eEventType.FIGHT:
                m_Special = new SpecialFight();
                break;

            case LevelManager.eEventType.PSYCHOFIGHT:
                m_Special = new SpecialPsychoFight();
                break;

            case LevelManager.eEventType.NERD:
                m_Special = new SpecialNerd();
                break;

            case LevelManager.eEventType.BACHELOR:
                m_Special = new SpecialBachelor();
                break;

            case LevelManager.eEventType.TROLLS:
                m_Special = new SpecialTrolls();
                break;

            case LevelManager.eEventType.DRUNK:
                m_Special = new SpecialDrunk();
                break;

            case LevelManager.eEventType.TUTORIAL:
                m_Special = new SpecialTutorial();
                ((SpecialTutorial)m_Special).SetTutorial(MonoSingleton<GameManager>.Instance.GetTutorial());

                // An ENTER tutorial becomes the level's initial tutorial and adds the event's
                // ExtraCustomer to GameManager.NextCustomer.
                if (((SpecialTutorial)m_Special).Tutorial.Ttype == SpecialTutorial.TutotrialType.ENTER)
                {
                    MonoSingleton<LevelManager>.Instance.InitialTutorial = ((SpecialTutorial)m_Special).Tutorial;
                    MonoSingleton<GameManager>.Instance.NextCustomer.Add(pEvent.ExtraCustomer);
                }
                break;

            case LevelManager.eEventType.VIP:
                m_Special = new SpecialVIP();
                break;

            case LevelManager.eEventType.MEXICAN:
                m_Special = new SpecialMexican();
                break;

            case LevelManager.eEventType.ATREZZO:
                m_Special = new SpecialAtrezzo();
                break;

            case LevelManager.eEventType.LIZ:
                m_Special = new SpecialLiz();
                break;

            case LevelManager.eEventType.RANDALL:
                m_Special = new SpecialRandall();
                break;

            case LevelManager.eEventType.MUG:
                m_Special = new SpecialMug();
                break;

            case LevelManager.eEventType.NICOLE:
                m_Special = new SpecialNicole();
                break;

            case LevelManager.eEventType.YOUTUBER:
                m_Special = new SpecialYoutuber();
                break;
        }

        // The event's customer type replaces the random one, which is why the Appear methods call
        // SetCustomerType only when this returns false.
        m_CustomerType = pEvent.CustomerType;
        m_NextAction = CustomerStateMachine.eAction.TAUNT_LEAVE;

        m_Special.Init(this, pEvent);

        if (pEvent.Time == FIRST_CUSTOMER)
        {
            MonoSingleton<GameManager>.Instance.AddFightQueue(this);
        }

        // Reserves one slot per listed companion plus one for this leader, which takes slot 0; a
        // CustomerGroup of 2 gives 3 slots. Later spawns fill the null slots through
        // SetCustomerType.
        if (m_CustomerType == eCustomerType.GROUP)
        {
            for (int i = 0; i < m_Special.Event.CustomerGroup.Count + 1; i++)
            {
                MonoSingleton<GameManager>.Instance.WaitingForGroup.Add(null);
            }

            MonoSingleton<GameManager>.Instance.WaitingForGroup[0] = this;
        }

        return true;
    }

    private void SetSocialClass()
    {
        // Uses two rolls: a 0–99 roll against the level's high and medium class percentages, then
        // a second roll walked through that class's cumulative weights. Example: high 20 and
        // medium 50 give 0–19 high, 20–69 medium and 70–99 low; with medium weights 60/16/8/16 a
        // second roll of 70 passes 60, falls under 76 and gives index 1 + 3, ROCKER.
        float HighSocial = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_HighSocialPercentage;
        float MedSocial = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_MedSocialPercentage;

        float value = UnityEngine.Random.Range(0, 100);
        int acummulated = 0;

        eSocialClass socialClass = eSocialClass.COUNT;

        if (socialClass == eSocialClass.HIGH || value < HighSocial && socialClass == eSocialClass.COUNT)
        {
            value = UnityEngine.Random.Range(0, 100);
            // High uses a single threshold: rolls below the yuppie weight give YUPPIE, all others
            // PREPPY.
            if (value < m_HighPercentage[0])
            {
                m_SubSocialClass = eSubSocialClass.YUPPIE;
            }
            else
            {
                m_SubSocialClass = eSubSocialClass.PREPPY;
            }
        }
        else if (socialClass == eSocialClass.MEDIUM || value < HighSocial + MedSocial && socialClass == eSocialClass.COUNT)
        {
            value = UnityEngine.Random.Range(0, 100);

            for (int i = 0; i < m_MedPercentage.Length; i++)
            {
                acummulated += m_MedPercentage[i];
                if (value < acummulated)
                {
                    // Writes the field directly, so SocialClass is only set later, by LoadValues,
                    // from the loaded class data.
                    m_SubSocialClass = (eSubSocialClass)(i + 3);
                    break;
                }
            }
        }
        else
        {
            value = UnityEngine.Random.Range(0, 100);

            for (int i = 0; i < m_LowPercentage.Length; i++)
            {
                acummulated += m_LowPercentage[i];
                if (value < acummulated)
                {
                    m_SubSocialClass = (eSubSocialClass)(i + 7);
                    break;
                }
            }
        }

        // COUNT at this point means no weight covered the roll; with no high or medium share at
        // all it falls back to YUPPIE, otherwise it only logs.
        if (m_SubSocialClass == eSubSocialClass.COUNT)
        {
            if (HighSocial + MedSocial == 0)
            {
                m_SubSocialClass = eSubSocialClass.YUPPIE;
            }
            else
            {
                Debug.Log("ERROR PORCENTAJES DE SPAWN ESTAN MAL");
            }
        }
    }

    private void SetCustomerType()
    {
        // While a group is being assembled every new spawn joins it, taking the first null slot of
        // WaitingForGroup.
        if (MonoSingleton<GameManager>.Instance.IsFillingGroup())
        {
            m_CustomerType = eCustomerType.GROUP;

            for (int i = 0; i < MonoSingleton<GameManager>.Instance.WaitingForGroup.Count; i++)
            {
                if (MonoSingleton<GameManager>.Instance.WaitingForGroup[i] == null)
                {
                    MonoSingleton<GameManager>.Instance.WaitingForGroup[i] = this;

                    // Members inherit the leader's special so the whole group shares one event.
                    if (MonoSingleton<GameManager>.Instance.WaitingForGroup[0].SpecialAction != null)
                    {
                        MonoSingleton<GameManager>.Instance.WaitingForGroup[i].SpecialAction = MonoSingleton<GameManager>.Instance.WaitingForGroup[0].SpecialAction;
                    }

                    break;
                }
            }
        }
        else
        {
            int MinCouplesPercentage = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_CouplesPercentage;
            int MinGroupPercentage = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_GroupPercentage;
            int MinSinglePercentage = 100 - MinCouplesPercentage - MinGroupPercentage;

            // Example: couples 20 and group 10 leave 70 for singles; a roll of 0–9 starts a group
            // if GameManager allows one, rolls below 80 (including a refused group roll) give
            // SINGLE, and 80–99 give COUPLE.
            int value = UnityEngine.Random.Range(0, 100);

            if (value < MinGroupPercentage && MonoSingleton<GameManager>.Instance.CanSpawnGroup)
            {
                int groupSize = UnityEngine.Random.Range(MIN_GROUP_SIZE, MAX_GROUP_SIZE);

                int freeCount = MonoSingleton<GameManager>.Instance.QuantityFreePositions();

                // Early in the day (time below 2) the group is clamped to the free spots; with 2
                // or fewer the spawn becomes NONE, which both Appear methods leave without a spot
                // or Reload.
                if (MonoSingleton<LevelManager>.Instance.CurrentTime < 2f && groupSize > freeCount)
                {
                    groupSize = freeCount;
                }

                if (groupSize > 2)
                {
                    m_CustomerType = eCustomerType.GROUP;

                    // Appends one null slot per member and puts this customer, as leader, in slot
                    // 0.
                    for (int i = 0; i < groupSize; i++)
                    {
                        MonoSingleton<GameManager>.Instance.WaitingForGroup.Add(null);
                    }

                    MonoSingleton<GameManager>.Instance.WaitingForGroup[0] = this;
                }
                else
                {
                    m_CustomerType = eCustomerType.NONE;
                }
            }
            else if (value < MinSinglePercentage + MinGroupPercentage)
            {
                m_CustomerType = eCustomerType.SINGLE;
            }
            else
            {
                m_CustomerType = eCustomerType.COUPLE;
            }
        }
    }

    public IEnumerator InitialAppear()
    {
        // Spawn for the initial queue fill: same selection as Appear but with no late-day delay,
        // and if no spot is free nothing further happens. It first waits each frame while
        // GameManager reports a full group.
        while (MonoSingleton<GameManager>.Instance.IsFullGroup())
        {
            yield return null;
        }

        if (SetSpecialCustomer() == false)
        {
            SetCustomerType();
        }

        SetSocialClass();

        QueuePosition pQueuePosition = MonoSingleton<GameManager>.Instance.GetFreePosition();

        if (pQueuePosition != null)
        {
            if (m_CustomerType == eCustomerType.SINGLE)
            {
                CurrentPosition = pQueuePosition;
                MonoSingleton<GameManager>.Instance.StartCoroutine(Reload(true));
            }
            else if (m_CustomerType == eCustomerType.COUPLE)
            {
                Customer Friend = MonoSingleton<GameManager>.Instance.GetCouple(this);

                // Polls GameManager each frame for a partner, and stops waiting if the type is
                // changed away from COUPLE meanwhile.
                while (Friend == null && m_CustomerType == eCustomerType.COUPLE)
                {
                    Friend = MonoSingleton<GameManager>.Instance.GetCouple(this);
                    yield return null;
                }

                // The spot found earlier may have been taken during the wait, so it is checked
                // again each frame.
                while (pQueuePosition == null || !pQueuePosition.IsFree)
                {
                    pQueuePosition = MonoSingleton<GameManager>.Instance.GetFreePosition();
                    yield return null;
                }

                CurrentPosition = pQueuePosition;

                // The type is checked again because it can change while waiting; linking puts each
                // partner at the other's Group[0] and on the same spot.
                if (m_CustomerType == eCustomerType.COUPLE)
                {
                    Group.Add(Friend);
                    Friend.Group.Add(this);
                    Friend.CurrentPosition = m_CurrentPosition;
                }

                // initial is true only while the level time is still 0, so a pair created later
                // walks in instead of being placed.
                MonoSingleton<GameManager>.Instance.StartCoroutine(Reload(MonoSingleton<LevelManager>.Instance.CurrentTime == 0));

                if (m_CustomerType == eCustomerType.COUPLE)
                {
                    MonoSingleton<GameManager>.Instance.StartCoroutine(Friend.Reload(MonoSingleton<LevelManager>.Instance.CurrentTime == 0));
                }
            }
            else if (m_CustomerType == eCustomerType.GROUP)
            {
                CheckSpawnGroup(true);
            }
        }
    }

    public IEnumerator Appear()
    {
        // Regular spawn: waits in steps while a group is full, chooses a special or random type
        // and a sub-class, may delay late in the day, then claims a spot and starts Reload.
        while (MonoSingleton<GameManager>.Instance.IsFullGroup())
        {
            yield return MonoSingleton<LoadManager>.Instance.Delay05;
        }

        if (SetSpecialCustomer() == false)
        {
            SetCustomerType();
        }

        SetSocialClass();

        // Past 70% of the day, non-special spawns wait in level time: with more than 5 active
        // customers the wait is 10 times the day fraction (8 at 0.8), otherwise 2.
        if (SpecialAction == null && MonoSingleton<LevelManager>.Instance.CurrentTime / MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayTime > LEVEL_APPEAR_DELAY)
        {
            yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<GameManager>.Instance.LevelTimeWaitForSeconds(MonoSingleton<GameManager>.Instance.m_ActiveCustomers.Count > 5 ? MAX_APPEAR_DELAY * (MonoSingleton<LevelManager>.Instance.CurrentTime / MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayTime) : MIN_APPEAR_DELAY));
        }

        if (m_CustomerType == eCustomerType.SINGLE)
        {
            // A special event marked as not queueing arrives by car instead of claiming a spot.
            if (SpecialAction != null && SpecialAction.Event.Queue == false)
            {
                MonoSingleton<CarManager>.Instance.MoveCar(CarManager.eType.NORMAL, this);
            }
            else
            {
                yield return MonoSingleton<GameManager>.Instance.StartCoroutine(SetFreePosition());
            }

            MonoSingleton<GameManager>.Instance.StartCoroutine(Reload(false));
        }
        else if (m_CustomerType == eCustomerType.COUPLE)
        {
            Customer Friend = MonoSingleton<GameManager>.Instance.GetCouple(this);

            while (Friend == null && m_CustomerType == eCustomerType.COUPLE)
            {
                Friend = MonoSingleton<GameManager>.Instance.GetCouple(this);
                yield return null;
            }

            yield return MonoSingleton<GameManager>.Instance.StartCoroutine(SetFreePosition());

            if (m_CustomerType == eCustomerType.COUPLE)
            {
                Group.Add(Friend);
                Friend.Group.Add(this);
                Friend.CurrentPosition = m_CurrentPosition;
            }

            MonoSingleton<GameManager>.Instance.StartCoroutine(Reload(false));

            if (m_CustomerType == eCustomerType.COUPLE)
            {
                // Passing this customer as friend makes the partner's Reload check COUPLES
                // compatibility and split the pair if they do not match.
                MonoSingleton<GameManager>.Instance.StartCoroutine(Friend.Reload(false, this));
            }
        }
        else if (m_CustomerType == eCustomerType.GROUP)
        {
            CheckSpawnGroup();
        }
    }

    private void CheckSpawnGroup(bool initial = false)
    {
        // Does nothing until every reserved slot is filled.
        int count = 0;

        for (int i = 0; i < MonoSingleton<GameManager>.Instance.WaitingForGroup.Count; i++)
        {
            if (MonoSingleton<GameManager>.Instance.WaitingForGroup[i] != null)
            {
                count++;
            }
        }

        // Each member's Group receives every member, itself included, with Contains preventing
        // duplicates, and GameManager then positions the whole group.
        if (count == MonoSingleton<GameManager>.Instance.WaitingForGroup.Count)
        {
            for (int i = 0; i < MonoSingleton<GameManager>.Instance.WaitingForGroup.Count; i++)
            {
                for (int j = 0; j < MonoSingleton<GameManager>.Instance.WaitingForGroup.Count; j++)
                {
                    if (MonoSingleton<GameManager>.Instance.WaitingForGroup[i].Group.Contains(MonoSingleton<GameManager>.Instance.WaitingForGroup[j]) == false)
                    {
                        MonoSingleton<GameManager>.Instance.WaitingForGroup[i].Group.Add(MonoSingleton<GameManager>.Instance.WaitingForGroup[j]);
                    }
                }
            }
            MonoSingleton<GameManager>.Instance.StartCoroutine(SpawnGroup(initial));
        }
    }

    public IEnumerator SpawnGroup(bool initial = false)
    {
        // GameManager.GroupPositions places the members listed in this leader's Group.
        yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<GameManager>.Instance.GroupPositions(Group, initial));
    }

    public void SpawnGroupComponent(bool initial = false)
    {
        // Reloads a single member; initial is passed straight through.
        MonoSingleton<GameManager>.Instance.StartCoroutine(Reload(initial));
    }

    IEnumerator SetFreePosition()
    {
        QueuePosition pQueuePosition = null;
        // Waits frame by frame until a spot is free and no queue fight is running, then claims it
        // through CurrentPosition.
        while (true)
        {
            pQueuePosition = MonoSingleton<GameManager>.Instance.GetFreePosition();
            if (pQueuePosition != null && MonoSingleton<GameManager>.Instance.QueueFights().Count == 0)
            {
                CurrentPosition = pQueuePosition;
                break;
            }
            yield return null;
        }
    }

    public IEnumerator MoveToInitialPosition()
    {
        // A couple member whose partner is already past the enter-queue state walks to the offset
        // spot; all others walk to the spot itself.
        if (CustomerType == eCustomerType.COUPLE && NotNullGroup && Group[0].Controller.GetStateMachine().CurrentState is CustomerEnterQueueState == false)
        {
            yield return StartCoroutine(MoveToNextPosition(true));
        }
        else
        {
            yield return StartCoroutine(MoveToNextPosition());
        }
    }

    public bool TargetInCurrentPosition()
    {
        // InputManager.CurrentPosition is an index into PositionQueue; an index out of range, such
        // as -1, counts as no target.
        if (MonoSingleton<InputManager>.Instance.CurrentPosition >= 0 && MonoSingleton<InputManager>.Instance.CurrentPosition < MonoSingleton<GameManager>.Instance.PositionQueue.Count)
        {
            return CurrentPosition == MonoSingleton<GameManager>.Instance.PositionQueue[MonoSingleton<InputManager>.Instance.CurrentPosition];
        }
        return false;
    }

    public bool CheckNextPosition()
    {
        // Moves the customer one step up the queue when GameManager reports a free adjacent spot,
        // returning true only if a move started.
        QueuePosition pQueuePosition = MonoSingleton<GameManager>.Instance.HasAdjacentsFree(m_CurrentPosition);

        // Este if comprueba que un customer debe esperar a QUE LA PAREJA ACTUALICE SU CurrentPosition, para que el otro le siga correctamente
        if (m_CustomerType == eCustomerType.COUPLE)
        {
            if (Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor || Controller.GetStateMachine().CurrentState is CustomerWaitDoor)
            {
                return false;
            }
        }

        if (pQueuePosition != null)
        {
            // If the player's focus is on this customer's spot, the focus moves with it to the new
            // spot's index.
            if (TargetInCurrentPosition())
            {
                int index = MonoSingleton<GameManager>.Instance.PositionQueue.IndexOf(pQueuePosition);

                if (index < MonoSingleton<GameManager>.Instance.PositionQueue.Count && index >= 0)
                {
                    MonoSingleton<InputManager>.Instance.CurrentPosition = index;
                }
            }

            CurrentPosition = pQueuePosition;

            if (m_CurrentPosition == null)
            {
                Debug.Log("Problemas no deberia de ser NULL el valor de m_CurrentPosition ");
            }

            // Both partners share the new spot: this one walks to the offset position and the
            // partner to the spot itself.
            if (m_CustomerType == eCustomerType.COUPLE)
            {
                Group[0].CurrentPosition = m_CurrentPosition;
                StartCoroutine(MoveToNextPosition(true));
                Group[0].StartCoroutine(Group[0].MoveToNextPosition());
                return true;
            }
            else
            {
                StartCoroutine(MoveToNextPosition());
                return true;
            }
        }

        return false;
    }

    IEnumerator m_CurrentMovement;

    #region MOVE METHODS
    public IEnumerator MoveToNextPosition(bool couple = false)
    {
        // Walks to the current spot, adjusted for couples and tutorial fights; a customer fighting
        // an enemy or troubled does not move.
        if (Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy == false && Controller.GetStateMachine().CurrentState is CustomerTroubledState == false)
        {
            Vector3 FinalMovementPos = Vector3.zero;

            // Waits for the partner's scriptable data, because DistanceOffSet reads it.
            while (NotNullGroup && Group[0].Controller.ScriptableCustomer == null)
            {
                yield return null;
            }

            float offset = DistanceOffSet();

            if (SpecialAction is SpecialTutorial)
            {
                // In tutorial fights the two customers flank the spot: the one with the couple
                // flag at x + offset/2 and 1.1 back in z, the other at x − offset/2; two FAT
                // fighters get offset 1.9 and stand 0.95 on either side.
                if (((SpecialTutorial)SpecialAction).Tutorial.Ttype == SpecialTutorial.TutotrialType.BI_FIGHT || ((SpecialTutorial)SpecialAction).Tutorial.Ttype == SpecialTutorial.TutotrialType.UNI_FIGHT)
                {
                    if (couple)
                    {
                        //Chapu para que el tutorial no cambie
                        //sino cuando llegan los dos customers la frase no cambia suena mal
                        yield return new WaitForSeconds(0.5f);
                        FinalMovementPos = new Vector3(m_CurrentPosition.transform.position.x + (offset / 2), m_CurrentPosition.transform.position.y, m_CurrentPosition.transform.position.z - OFFSET_COUPLES_Z);
                    }
                    else
                    {
                        FinalMovementPos = new Vector3(m_CurrentPosition.transform.position.x - (offset / 2), m_CurrentPosition.transform.position.y, m_CurrentPosition.transform.position.z);
                    }
                }
                else
                {
                    if (m_CustomerType == eCustomerType.COUPLE && couple)
                    {
                        if (m_CurrentPosition == null)
                        {
                            Debug.Log("NULL MoveToNextPosition");
                        }
                        else
                        {
                            FinalMovementPos = new Vector3(m_CurrentPosition.transform.position.x - OFFSET_COUPLES_X, m_CurrentPosition.transform.position.y, m_CurrentPosition.transform.position.z - OFFSET_COUPLES_Z);
                        }
                    }
                    else
                    {
                        if (m_CurrentPosition == null)
                        {
                            Debug.Log("NULL MoveToNextPosition");
                        }

                        // The partner without the couple flag starts after a short delay, so the
                        // other partner sets off first.
                        if (m_CustomerType == eCustomerType.COUPLE && couple == false)
                        {
                            yield return MonoSingleton<LoadManager>.Instance.Delay05;
                        }

                        if (CurrentPosition != null)
                        {
                            FinalMovementPos = m_CurrentPosition.transform.position;
                        }
                    }
                }
            }
            else
            {
                if (m_CustomerType == eCustomerType.COUPLE && couple)
                {
                    if (m_CurrentPosition == null)
                    {
                        Debug.Log("NULL MoveToNextPosition");
                    }
                    else
                    {
                        FinalMovementPos = new Vector3(m_CurrentPosition.transform.position.x - OFFSET_COUPLES_X, m_CurrentPosition.transform.position.y, m_CurrentPosition.transform.position.z - OFFSET_COUPLES_Z);
                    }
                }
                else
                {
                    if (m_CurrentPosition == null)
                    {
                        Debug.Log("NULL MoveToNextPosition");
                    }

                    // The partner without the couple flag starts after a short delay, so the other
                    // partner sets off first.
                    if (m_CustomerType == eCustomerType.COUPLE && couple == false)
                    {
                        yield return MonoSingleton<LoadManager>.Instance.Delay05;
                    }

                    if (CurrentPosition != null)
                    {
                        FinalMovementPos = m_CurrentPosition.transform.position;
                    }
                }
            }

            if (CurrentPosition != null)
            {
                // Stops any running move before starting this one, so two MovePosition loops do
                // not drive the transform at once.
                if (m_CurrentMovement != null)
                {
                    StopCoroutine(m_CurrentMovement);
                }
                yield return StartCoroutine(m_CurrentMovement = MovePosition(FinalMovementPos));

                // After arriving, a troll picks a target, GameManager re-lays the queue, and a
                // customer still entering the queue becomes idle.
                if (SpecialAction is SpecialTrolls)
                {
                    ((SpecialTrolls)SpecialAction).TrollSomeone();
                }

                MonoSingleton<GameManager>.Instance.RelocateCustomers();

                if (Controller.GetStateMachine().CurrentState is CustomerEnterQueueState)
                {
                    Controller.GetStateMachine().ChangeState(Controller, new CustomerIdleState());
                }
            }
        }
    }

    public IEnumerator MoveToPlayer()
    {
        if (Controller.GetStateMachine().CurrentState is CustomerEnterDiscoState == false)
        {
            // Entering customers ignore the call; a customer fighting the player also changes the
            // canvas colour.
            if (Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
            {
                MonoSingleton<CanvasManager>.Instance.ChangeCanvasColor(true);
            }

            if (m_CurrentMovement != null)
            {
                StopCoroutine(m_CurrentMovement);
            }

            // A customer alone at its spot frees it for the queue; a couple partner leaves the
            // spot to the one who stays.
            if (m_CurrentPosition != null && m_CurrentPosition.Customers.Count == 1)
            {
                CurrentPosition = null;
                MonoSingleton<GameManager>.Instance.RelocateCustomers();
            }

            yield return StartCoroutine(m_CurrentMovement = MovePosition(MonoSingleton<GameManager>.Instance.PlayerFightPos.position));
        }
    }

    public IEnumerator MoveToPVIP()
    {
        if (m_CurrentMovement != null)
        {
            StopCoroutine(m_CurrentMovement);
        }
        yield return StartCoroutine(m_CurrentMovement = MovePosition(MonoSingleton<GameManager>.Instance.VIPPos.position));
    }

    public IEnumerator MoveToDoor()
    {
        if (m_CurrentMovement != null)
        {
            StopCoroutine(m_CurrentMovement);
        }

        yield return StartCoroutine(m_CurrentMovement = MovePosition(MonoSingleton<GameManager>.Instance.FrontDoorPos.position));

        // The second partner to reach the door finds the first in CustomerWaitDoor and moves both
        // into the enter state.
        if (NotNullGroup && Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor)
        {
            Controller.GetStateMachine().ChangeState(Controller, new CustomerEnterDiscoState());
            Group[0].Controller.GetStateMachine().ChangeState(Group[0].Controller, new CustomerEnterDiscoState());
        }
    }

    public IEnumerator MoveToEntrance()
    {
        // Holds while this customer, or the partner linked to leave with it, is selected and the
        // right canvas is open, then frees its spot and walks to EnterPos.
        while ((MonoSingleton<GameManager>.Instance.SelectedCustomer == this || PartnerToLeave == this) && MonoSingleton<CanvasManager>.Instance.RightCanvas != CanvasManager.RightCanvasState.NONE)
        {
            yield return null;
        }

        CurrentPosition = null;
        MonoSingleton<GameManager>.Instance.RelocateCustomers();

        if (m_CurrentMovement != null)
        {
            StopCoroutine(m_CurrentMovement);
            m_CurrentMovement = null;
        }

        yield return StartCoroutine(m_CurrentMovement = MovePosition(MonoSingleton<GameManager>.Instance.EnterPos.position));
    }

    public IEnumerator MoveToDiscoIn()
    {
        yield return StartCoroutine(m_CurrentMovement = MovePosition(MonoSingleton<GameManager>.Instance.EnterFinishPos.position));
    }

    public IEnumerator MoveToExit()
    {
        Vector3 ExitPos = MonoSingleton<GameManager>.Instance.GetExitPosition(this);

        Vector3 FinalMovementPos;

        // A customer standing off its spot's z, as the offset couple partner does, heads to an
        // exit shifted by OFFSET_COUPLES_Z in z.
        if (m_CurrentPosition == null || m_CurrentPosition.transform.position.z == transform.position.z)
        {
            FinalMovementPos = ExitPos;
        }
        else
        {
            FinalMovementPos = new Vector3(ExitPos.x, ExitPos.y, ExitPos.z + OFFSET_COUPLES_Z);
        }

        // When this customer is the selected customer's partner, both are linked through
        // PartnerToLeave so this one waits for the canvas to close too.
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.NotNullGroup && MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0] == this)
        {
            if (MonoSingleton<GameManager>.Instance.SelectedCustomer == this || MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0] == this)
            {
                PartnerToLeave = MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0];
                MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].PartnerToLeave = this;
            }
        }

        UpdateCustomerSelected();

        while ((MonoSingleton<GameManager>.Instance.SelectedCustomer == this || PartnerToLeave == this) && MonoSingleton<CanvasManager>.Instance.RightCanvas != CanvasManager.RightCanvasState.NONE)
        {
            yield return null;
        }

        // Stops the running move and any coroutine started by the name FacePlayer.
        if (m_CurrentMovement != null)
        {
            StopCoroutine(m_CurrentMovement);
            StopCoroutine("FacePlayer");
        }

        CurrentPosition = null;

        // The queue is re-laid only while LevelManager is enabled.
        if (MonoSingleton<LevelManager>.Instance.enabled)
        {
            MonoSingleton<GameManager>.Instance.RelocateCustomers();
        }

        // Walks with flip set; ending the walk clears the group emoticon and exits the current
        // state.
        yield return StartCoroutine(m_CurrentMovement = MovePosition(FinalMovementPos, true));

        Emoticon.SetBool("group", false);

        Controller.GetStateMachine().CurrentState.Exit();
    }

    private void UpdateCustomerSelected()
    {
        // Hands over selection when the leaving customer is the selected one and has no special.
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer == this && MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction == null)
        {
            MonoSingleton<GameManager>.Instance.SelectedCustomer.Selected = false;

            // Si es mi pareja o soy una pelea (una pele es pareja, la diferencia viene porq no cuentan en el m_CustomerCount
            if (CustomerType == eCustomerType.COUPLE || CustomerType == eCustomerType.FIGHT)
            {
                // In a fight the partner goes back to idle if it was fighting, taunts again if it
                // was troubled, and becomes the selected customer; in a couple the partner is sent
                // to leave and the selection clears. Both Group lists are emptied afterwards.
                if (NotNullGroup && Group[0].gameObject.activeSelf)
                {
                    if (CustomerType == eCustomerType.FIGHT)
                    {
                        if (Group[0].Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy)
                        {
                            Group[0].Controller.GetStateMachine().ChangeState(Group[0].Controller, new CustomerIdleState());
                            Group[0].BreakCoupleFight();
                        }
                        // Si la otra persona esta insultando y me voy yo se reactiva el insulto solo
                        if (Group[0].Controller.GetStateMachine().CurrentState is CustomerTroubledState)
                        {
                            Group[0].SetTaunt();
                        }
                        MonoSingleton<GameManager>.Instance.SetSelectedCustomer(Group[0], false);
                    }
                    else // Pareja
                    {
                        Group[0].Controller.GetStateMachine().ChangeState(Group[0].Controller, new CustomerLeaveState());
                        MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
                    }

                    if (NotNullGroup)
                    {
                        Group[0].Group.Clear();
                    }
                    Group.Clear();
                }
                else
                {
                    MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
                }
            }
            else
            {
                MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
            }

            // Leaving couples also unlock InputManager.
            if (CustomerType == eCustomerType.COUPLE)
            {
                MonoSingleton<InputManager>.Instance.Unlocked();
            }
        }
    }
    #endregion

    #region COROUTINES
    public IEnumerator MovePosition(Vector3 destinyPos, bool flip = false)
    {
        // A destination equal to EnterFinishPos turns on the two-leg door entry through
        // EnterMiddlePos.
        bool discoIn = destinyPos == MonoSingleton<GameManager>.Instance.EnterFinishPos.position;

        while (Controller.Animator == null)
        {
            yield return null;
        }

        Controller.Animator.SetBool("walk", true);

        // Speed is scaled so the travel time depends on the x/y distance only: from (0,0,0) to
        // (3,0,4) d2 is 3, d3 is 5, time 1.5 and speed 3.33, so depth does not slow the walk.
        float distance2D = Vector2.Distance(transform.position, destinyPos);
        float distance3D = Vector3.Distance(transform.position, destinyPos);
        float time = distance2D / MOVE_SPEED;
        float speed = distance3D / time;

        // MoveTowards lands exactly on its target, so the exact comparison ends the loop.
        while (transform.position != destinyPos)
        {
            if (discoIn)
            {
                transform.position = Vector3.MoveTowards(transform.position, MonoSingleton<GameManager>.Instance.EnterMiddlePos.position, Time.deltaTime * speed);

                // At the midpoint the door closes, the sprite layer changes and shrinking starts;
                // later frames head for destinyPos.
                if (transform.position == MonoSingleton<GameManager>.Instance.EnterMiddlePos.position)
                {
                    MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<CameraManager>.Instance.Door.CloseDoor(this));
                    discoIn = false;
                    Controller.CurrentCustomerRef.ChangeLayer("CustomerEnter");
                    StartCoroutine(ScaleCustomer());
                }
            }
            else
            {
                // A SpecialLeave customer always faces flipped while walking.
                if (SpecialAction != null && SpecialAction is SpecialLeave)
                {
                    Controller.FlipX(true);
                }
                else
                {
                    Controller.FlipX(flip);
                }

                transform.position = Vector3.MoveTowards(transform.position, destinyPos, Time.deltaTime * speed);
            }

            yield return null;
        }

        Controller.Animator.SetBool("walk", false);

        // Clearing the field makes IsMoving false.
        m_CurrentMovement = null;
    }

    IEnumerator ScaleCustomer()
    {
        // Shrinks linearly from full size to 65% over the time the 2D walk to EnterFinishPos
        // takes; halfway the factor is 0.5 × 0.35 + 0.65 = 0.825. Saving scaleIni first lets
        // Reload restore the full size.
        scaleIni = transform.localScale;
        float distance2D = Vector2.Distance(transform.position, MonoSingleton<GameManager>.Instance.EnterFinishPos.position);

        float time = distance2D / MOVE_SPEED;

        float timeCount = 0f;

        while (timeCount < time)
        {
            timeCount += Time.deltaTime;

            transform.localScale = scaleIni * ((1f - (timeCount / time)) * 0.35f + 0.65f);

            yield return null;
        }
    }
    #endregion

    #region GROUP CALLBACKS
    /// <summary>
    /// Check the size of both customers to be able to fight and returns the distance that has to be moved
    /// </summary>
    /// <returns>Distance added to the customer's own position</returns>
    public float DistanceOffSet()
    {
        // Reads both constitutions from the scriptable data rather than the rolled m_Constitution;
        // with no partner there is no gap.
        if (NotNullGroup)
        {
            if (Controller.ScriptableCustomer.m_Constitution == eConstitution.FAT && Group[0].Controller.ScriptableCustomer.m_Constitution == eConstitution.FAT)
            {
                return DISTANCE_FIGHT_OFF_SET_2FAT;
            }

            if (Controller.ScriptableCustomer.m_Constitution == eConstitution.FAT || Group[0].Controller.ScriptableCustomer.m_Constitution == eConstitution.FAT)
            {
                return DISTANCE_FIGHT_OFF_SET_1FAT;
            }

            return DISTANCE_FIGHT_OFF_SET_0FAT;
        }

        return 0;
    }
    #endregion

    #region DOCUMENTS REVIEW METHODS

    public IEnumerator SendDocument()
    {
        // Shows this customer's documents on the clipboard, keeping InputManager.SendingDocs true
        // until done; nothing is shown while the customer is deactivated, entering, leaving or
        // waiting at the door.
        MonoSingleton<InputManager>.Instance.SendingDocs = true;

        while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }

        if (Controller.GetStateMachine().CurrentState is CustomerDeactivateState == false && Controller.GetStateMachine().CurrentState is CustomerEnterDiscoState == false && Controller.GetStateMachine().CurrentState is CustomerHitLeaveState == false && Controller.GetStateMachine().CurrentState is CustomerLeaveState == false && Controller.GetStateMachine().CurrentState is CustomerWaitDoor == false)
        {
            List<int> documents = new List<int>();

            // A customer with a bribe hands over only the bribe, with the mediate and document
            // buttons disabled and the clipboard blocked.
            if (m_HasBribery)
            {
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;

                documents.Add(4); //BRIBE    
            }
            else
            {
                documents.Add(6); //ID

                if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Ticket > 0)
                {
                    // A bad ticket that is neither fake nor for another day means no ticket at
                    // all, so it is shown by leaving it out; the student card works the same way.
                    if (m_BadTicket == false || m_FakeTicket || m_TicketOtherDay)
                    {
                        documents.Add(3); //TICKET
                    }
                }

                if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_StudentCard)
                {
                    if (m_BadStudentCard == false || m_FakeStudentCard)
                    {
                        documents.Add(8); //STUDENT CARD
                    }
                }
            }

            yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActiveClipBoardDocuments(this, documents.ToArray()));
        }

        MonoSingleton<InputManager>.Instance.SendingDocs = false;
    }

    public void LoadDocuments()
    {
        #region ID
        // Decides how each bad document is faked; call after LoadValues has set the breach flags
        // and the scriptable customer has been loaded.
        if (m_BadAge == false)
        {
            m_FakePhoto = false;
            m_FakeID = false;
        }
        else
        {
            // Only scriptables whose m_IsGoodId is 0 get a faked ID, and one 0–99 roll splits the
            // cases. Example: FakePhoto 30 and FakeID 40 give 0–29 a fake photo, 30–69 a fake ID
            // and 70–99 neither.
            if ((int)Controller.ScriptableCustomer.m_IsGoodId == 0)
            {
                int value = UnityEngine.Random.Range(0, 100);

                if (value < MonoSingleton<LevelManager>.Instance.CurrentLevel.m_FakePhoto)
                {
                    m_FakePhoto = true;

                    // The fake photo comes from a randomly built gender, build and sub-class
                    // folder under the OLD set, picking a random index below that folder's size.
                    string gender = UnityEngine.Random.Range(0, 2) == 0 ? "MALE/" : "FEMALE/";

                    string build;

                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 0: build = "SKINNY/"; break;
                        case 1: build = "FAT/"; break;
                        case 2: build = "NORMAL/"; break;
                        default: build = ""; break;
                    }

                    string sample;

                    switch (UnityEngine.Random.Range(0, 9))
                    {
                        case 0: sample = "EMO/"; break;
                        case 1: sample = "GUIDO/"; break;
                        case 2: sample = "HOMELESS/"; break;
                        case 3: sample = "JUNKIE/"; break;
                        case 4: sample = "NORMAL/"; break;
                        case 5: sample = "PREPPY/"; break;
                        case 6: sample = "PUNK/"; break;
                        case 7: sample = "ROCKER/"; break;
                        case 8: sample = "YUPPIE/"; break;
                        default: sample = ""; break;
                    }

                    int size = MonoSingleton<LoadManager>.Instance.SizeCustomer("Customers/" + gender + build + sample + "OLD/");

                    int id = UnityEngine.Random.Range(0, size);

                    m_CustomerBadPhoto = MonoSingleton<LoadManager>.Instance.LoadCustomer("Customers/" + gender + build + sample + "OLD/Customer_" + id, false, true, false);
                }
                else if (value < MonoSingleton<LevelManager>.Instance.CurrentLevel.m_FakePhoto + MonoSingleton<LevelManager>.Instance.CurrentLevel.m_FakeID)
                {
                    m_FakeID = true;
                }
            }
        }
        #endregion

        // The ticket day starts at the level's day and is moved earlier for an other-day ticket.
        m_DayTicket = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Ticket;

        #region TICKET
        if (m_BadTicket == false)
        {
            m_FakeTicket = false;
            m_TicketOtherDay = false;
        }
        else
        {
            if ((int)Controller.ScriptableCustomer.m_IsGoodTicket == 0)
            {
                int value = UnityEngine.Random.Range(0, 100);
                if (value < MonoSingleton<LevelManager>.Instance.CurrentLevel.m_FakeTicket)
                {
                    m_FakeTicket = true;
                    m_TicketOtherDay = false;
                }
                else if (value < MonoSingleton<LevelManager>.Instance.CurrentLevel.m_OtherDayTicket + MonoSingleton<LevelManager>.Instance.CurrentLevel.m_FakeTicket)
                {
                    m_TicketOtherDay = true;
                    m_FakeTicket = false;

                    // Picks how many days earlier, halving the chance for each extra day back.
                    // Example with day 4: pow is 8 and the roll is 0–7; i = 2 checks < 2 (day 1),
                    // i = 1 checks < 4 (day 2), and i = 0 always passes (day 3), giving day 3 4/8,
                    // day 2 2/8 and day 1 2/8. On day 1 the loop is empty and the day stays 1.
                    int pow = (int)System.Math.Pow(2, m_DayTicket - 1);
                    int time = UnityEngine.Random.Range(0, pow);

                    for (int i = m_DayTicket - 2; i >= 0; i--)
                    {
                        if (time < pow / System.Math.Pow(2, i))
                        {
                            m_DayTicket -= i + 1;
                            break;
                        }
                    }
                }
            }
        }

        // JUNKIE and HOMELESS always end with a bad ticket that is neither fake nor for another
        // day, so SendDocument shows them no ticket.
        if (SubSocialClass == eSubSocialClass.JUNKIE || SubSocialClass == eSubSocialClass.HOMELESS)
        {
            m_BadTicket = true;
            m_FakeTicket = false;
            m_TicketOtherDay = false;
        }
        #endregion

        #region STUDENTCARD
        if (m_BadStudentCard == false)
        {
            m_FakeStudentCard = false;
        }
        else
        {
            // Only scriptables whose m_IsGoodStudentCard is 0 can get a fake card, rolled against
            // the level percentage.
            if ((int)Controller.ScriptableCustomer.m_IsGoodStudentCard == 0)
            {
                if (UnityEngine.Random.Range(0, 100) < MonoSingleton<LevelManager>.Instance.CurrentLevel.m_OtherStudentCard)
                {
                    m_FakeStudentCard = true;
                }
            }
        }

        // JUNKIE and HOMELESS likewise end with a bad student card that is not fake.
        if (SubSocialClass == eSubSocialClass.JUNKIE || SubSocialClass == eSubSocialClass.HOMELESS)
        {
            m_BadStudentCard = true;
            m_FakeStudentCard = false;
        }
        #endregion
    }

    public bool CorrectConditions()
    {
        // True when the customer breaks none of the current level's rules, and true for mobsters
        // regardless; the ticket and student-card checks apply only when the level uses them, and
        // drunkenness passes on good-drunk levels.
        if (m_IsMobster)
        {
            return true;
        }

        return m_Armed == false &&
               m_Bag == false &&
               m_BadAge == false &&
               (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Ticket <= 0 || m_BadTicket == false) &&
               (m_Drunk == false || MonoSingleton<LevelManager>.Instance.CurrentLevel.m_GoodDrunk) &&
               MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BadQuality.Contains(SubSocialClass) == false &&
               (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_StudentCard == false || (m_BadStudentCard == false && FakeStudentCard == false));
    }
    #endregion

    #region FIGHT METHODS
    public void SetFight()
    {
        // Recentres the emoticon over this customer before showing angry.
        MoveEmoticon(false);

        ChangeAnimEmoticon("angry", true);
    }

    public void SetTroll()
    {
        // Recentres the emoticon over this customer before showing speak.
        MoveEmoticon(false);

        ChangeAnimEmoticon("speak", true);
    }

    public void SetTaunt()
    {
        MoveEmoticon(false);

        // A special customer already speaking switches to speakTaunt unless its event's next
        // action is OUT, which leaves the emoticon as it is; everyone else shows taunt.
        if (SpecialAction != null && Emoticon.GetBool("speak"))
        {
            if (SpecialAction.Event.NextAction != CustomerState.Action.OUT)
            {
                ChangeAnimEmoticon("speakTaunt", true);
            }
        }
        else
        {
            ChangeAnimEmoticon("taunt", true);
        }
    }

    public void FightVSEnemy()
    {
        // Two-sided fight: one emoticon between the pair, the partner's emoticon cleared, and both
        // animators at normal speed with fight set.
        MoveEmoticon(true);
        StartCoroutine(Group[0].ResetEmoticon());

        ChangeAnimEmoticon("fightBi", true);

        Controller.Animator.speed = 1;
        Group[0].Controller.Animator.speed = 1;
        Controller.Animator.SetBool("fight", true);
        Group[0].Controller.Animator.SetBool("fight", true);
    }

    public void FightVSQueue()
    {
        // One-sided attack on Group[0]: this customer plays fight and the victim troubled, and the
        // emoticon variant depends on which side of the victim this customer stands.
        MoveEmoticon(true);
        Group[0].StartCoroutine(Group[0].ResetEmoticon());

        if (transform.position.x > Group[0].transform.position.x)
        {
            ChangeAnimEmoticon("fightUni", true);
        }
        else
        {
            ChangeAnimEmoticon("fightUni2", true);
        }

        Controller.Animator.speed = 1f;
        Group[0].Controller.Animator.speed = 1f;
        Controller.Animator.SetBool("fight", true);
        Group[0].Controller.Animator.SetBool("troubled", true);
    }

    private void MoveEmoticon(bool middle)
    {
        // With middle set the emoticon goes halfway between the pair: this customer at x 4 and the
        // partner at x 2 give 3.
        Vector3 pos = EmoticonContainer.transform.position;

        if (middle)
        {
            float posB = Group[0].transform.position.x;
            pos.x = posB + ((transform.position.x - posB) / 2);
        }
        else
        {
            pos.x = transform.position.x;
        }

        EmoticonContainer.transform.position = pos;
    }

    public void BreakCoupleFight()
    {
        // Turns this customer back into a single; only its own Group list is emptied, the
        // partner's list is left as it is.
        Bidireccional = false;
        m_CustomerType = eCustomerType.SINGLE;
        StartCoroutine(ResetEmoticon());
        MoveEmoticon(false);

        if (Group.Count > 0)
        {
            Group[0] = null;
        }

        Group.Clear();
    }
    #endregion

    #region STATE CALLBACKS
    public bool CanChangeState
    {
        // State changes are held only while this is the selected customer and a dialogue is open.
        get { return MonoSingleton<GameManager>.Instance.SelectedCustomer != this || MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI == false; }
    }

    public bool IsActive
    {
        // Needs both the visible body (child 0) and membership in GameManager's active customers.
        get { return transform.GetChild(0).gameObject.activeSelf && MonoSingleton<GameManager>.Instance.m_ActiveCustomers.Contains(this); }
    }

    public void UpdatePatienceSpeed()
    {
        // Doubles patience speed while any queue fight exists; the TimeSpeed setter turns this
        // into a taunt or an emoticon reset when idle.
        if (MonoSingleton<GameManager>.Instance.QueueFights().Count > 0)
        {
            TimeSpeed = 2f;
        }
        else
        {
            TimeSpeed = 1f;
        }
    }
    #endregion

    #region CLICK METHODS
    public void SetClickableCustomer(bool active)
    {
        ClickCollider.enabled = active;
    }
    #endregion

    #region PROPERTIES
    public bool NotNullGroup
    {
        // Guards every Group[0] access in the movement and exit code.
        get { return m_Group != null && m_Group.Count > 0 && m_Group[0] != null; }
    }

    public void ResetFightAnimations()
    {
        // Clears fight and troubled for this customer and, for fights and couples, also for the
        // partner, giving each animator a random speed between 0.8 and 1.2.
        if (CustomerType == eCustomerType.FIGHT || CustomerType == eCustomerType.COUPLE)
        {
            if (NotNullGroup)
            {
                Group[0].Controller.Animator.speed = UnityEngine.Random.Range(0.8f, 1.2f);
                Group[0].Controller.Animator.SetBool("fight", false);
                Group[0].Controller.Animator.SetBool("troubled", false);
            }
        }

        Controller.Animator.speed = UnityEngine.Random.Range(0.8f, 1.2f);
        Controller.Animator.SetBool("fight", false);
        Controller.Animator.SetBool("troubled", false);
    }
    #endregion

    #region CHANGE_EMOTICON
    public void ChangeAnimEmoticon(string anim, bool value)
    {
        // Acts only when the flag really changes and the customer is active. When the emoticon is
        // already active, ResetEmoticon runs to completion before the new flag is set, so that
        // flag is the only one left set.
        if (Emoticon.GetBool(anim) != value && gameObject.activeSelf)
        {
            StartCoroutine(ResetEmoticon());
            Emoticon.SetBool(anim, value);
        }
    }

    public IEnumerator ResetEmoticon()
    {
        // After activating the emoticon it waits one frame, so the trigger and flags are written
        // with the Animator already active.
        if (Emoticon.gameObject.activeInHierarchy == false)
        {
            Emoticon.gameObject.SetActive(true);
            yield return null;
        }

        Emoticon.SetTrigger("reset");
        Emoticon.SetBool("taunt", false);
        Emoticon.SetBool("speak", false);
        Emoticon.SetBool("fightBi", false);
        Emoticon.SetBool("fightUni", false);
        Emoticon.SetBool("fightUni2", false);
        Emoticon.SetBool("angry", false);
        Emoticon.SetBool("tauntSpeak", false);
        Emoticon.SetBool("doubt", false);
    }
    #endregion

    private void OnDisable()
    {
        // Disabling releases the spot through the CurrentPosition setter, which updates the spot's
        // list and retargets any troll aimed at this customer.
        CurrentPosition = null;
    }
}
