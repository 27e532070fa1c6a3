/*
 * Runs the door queue for one level day. It loads the level's events and tutorials, spawns a
 * pooled set of customers, keeps the queue positions filled and moves customers forward. It also
 * decides which customer is selected and how the customer UI and canvases change with that choice.
 * Customers move between m_NotActiveCustomers and m_ActiveCustomers as they are spawned and reset,
 * and queue state is read through m_PositionQueue, whose index order matters to several methods.
 * Start launches LoadAll, which sets up positions and UI before spawning; selection goes through
 * SetSelectedCustomer into the ChangeSelectedCustomer coroutine, guarded by m_FlagchangeCustomer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>
    /// When true, LoadAll spawns one customer per level event straight into the fight queue instead
    /// of filling the normal queue, and ResetCustomer counts customers down toward starting the
    /// credits.
    /// </summary>
    public bool Credits = false;
    /// <summary>
    /// X coordinate the front customer UI is moved to whenever changeSpritesCustomerUI draws a
    /// customer without the couple layout.
    /// </summary>
    public const float POS_CUSTOMER_ALONE = -83.95f;
    /// <summary>
    /// Distance LoadCoupleUI moves the front UI left of its initial x when either member of the
    /// shown pair is fighting an enemy.
    /// </summary>
    const float MARGIN_CUSTOMER_FIGHT = 1.67f;
    /// <summary>
    /// Initial x of the front customer UI, captured in LoadAll and in the CustomerFrontUI setter;
    /// LoadCoupleUI puts the UI back at this x before applying any fight offset.
    /// </summary>
    public float m_PosIniCustomerUI = 0.0f;
    /// <summary>
    /// Range, in seconds of level time, passed to Random.Range for the pause Relocate takes after
    /// each customer steps forward.
    /// </summary>
    const float MIN_MOVE_DELAY = 0.5f;
    const float MAX_MOVE_DELAY = 1.5f;
    /// <summary>
    /// Range, in seconds of level time, that FillQueue waits between checks when it does not spawn
    /// anyone.
    /// </summary>
    const float MIN_SPAWN_DELAY = 0.5f;
    const float MAX_SPAWN_DELAY = 3.0f;
    /// <summary>
    /// Patience speed restored by SetNormalSpeed; UpdatePatienceSpeed and UpdatePatienceFight
    /// compare against it to choose between taunting and resetting the emoticon.
    /// </summary>
    public const float NORMAL_SPEED = 1;
    /// <summary>
    /// TimeSpeed given to every member still left in the current combo when ClearCurrentGroup
    /// breaks it.
    /// </summary>
    public const float BROKEN_GROUP = 1.5f;
    /// <summary>
    /// Number of queue positions on each side of a fight that UpdatePatienceFight affects.
    /// </summary>
    const int SURROUNDED = 3;

    public RulesManager m_Rules;

    public GameObject m_customerPrefabSprite;
    public GameObject m_PlayerPrefab;
    GameObject m_Player;

    /// <summary>
    /// Slots for a group being assembled, where a null slot is a member still missing;
    /// IsFillingGroup, IsFullGroup and IsInitialisedGroup read it, and GroupPositions clears it
    /// once the group is placed.
    /// </summary>
    [HideInInspector]
    public List<Customer> WaitingForGroup;
    public Crowd Crowd;
    /// <summary>
    /// Size of the combo in progress, counting the customer that started it; CheckGroupCombo
    /// multiplies it into the money reward.
    /// </summary>
    int m_CurrentGroupSize = 0;
    /// <summary>
    /// Set when a tutorial special customer starts a combo; while set, emptying the combo pays
    /// nothing. Exposed read-only through CurrentGroupTutorial.
    /// </summary>
    bool isTutorial = false;

    [HideInInspector]
    public List<string> NextCustomer = new List<string>();

    /// <summary>
    /// The customer the UI currently shows. ChangeSelectedCustomer, OnSelect and the special-event
    /// coroutines write it.
    /// </summary>
    Customer m_SelectedCustomer = null;
    /// <summary>
    /// Index into Positions that InitialPos reads.
    /// </summary>
    const int SPECIAL_POSITION = 0;

    /// <summary>
    /// Remaining members of the combo in progress. Each click on a member removes it, and the combo
    /// pays out when the list empties.
    /// </summary>
    List<Customer> m_CurrentGroup = new List<Customer>();
    /// <summary>
    /// Filled in LoadAll with events whose CanLeave is false and whose type is not LEAVE;
    /// CanTriggerEvent removes an event from it when that event's appear rule fails.
    /// </summary>
    public List<LevelManager.Event> ObligatoryEvents = new List<LevelManager.Event>();

    public bool m_DoorIsOpen;
    public int m_NumCustomer;

    PlayerController m_PlayerController;

    [Tooltip("Posicion inicial para el jugador")]
    public Transform[] Positions;

    //Posiciones de la cola
    public GameObject m_Queue;

    /// <summary>
    /// Number of QueuePosition children found under m_Queue. In normal mode the pool holds twice
    /// this many customers.
    /// </summary>
    int m_QueueSize = 0;

    //Lista de customers
    List<Customer> m_Customers = new List<Customer>();
    /// <summary>
    /// Customers currently in play. Together with m_NotActiveCustomers this splits the pool, and
    /// each activation or reset moves a customer from one list to the other.
    /// </summary>
    public List<Customer> m_ActiveCustomers = new List<Customer>();
    public List<Customer> m_NotActiveCustomers = new List<Customer>();

    /// <summary>
    /// Last option chosen for each event id, written by SetOptReference and read back as text by
    /// GetOptReference.
    /// </summary>
    Dictionary<string, int> m_OptionSelected = new Dictionary<string, int>();

    /// <summary>
    /// Customers waiting to face the player, served first in, first out by GetFightQueue;
    /// AddFightQueue ignores duplicates, so each customer appears at most once.
    /// </summary>
    List<Customer> m_FightQueue = new List<Customer>();
    List<LevelManager.Event> m_Events = new List<LevelManager.Event>();
    List<LevelManager.Tutorial> m_Tutorials = new List<LevelManager.Tutorial>();
    /// <summary>
    /// Queue positions in the order GetComponentsInChildren returned them; Relocate,
    /// AvailableGroupPositions and GetExitPosition all depend on this index order.
    /// </summary>
    List<QueuePosition> m_PositionQueue = new List<QueuePosition>();

    CustomerUI m_CustomerUI;
    CustomerUI m_CustomerUICouple;
    /// <summary>
    /// Handle of the ChangeSelectedCustomer run started for a null selection, kept so
    /// QuitChangeSelectedCustomer can stop it.
    /// </summary>
    IEnumerator m_ChangeSelectedCustomerCorroutine;

    /// <summary>
    /// Tint LoadCoupleUI gives to the partner that is not the passed customer.
    /// </summary>
    Color COLOR_CUST_NOT_SELECTED = new Color32(88, 99, 210, 255);

    /// <summary>
    /// True while ChangeSelectedCustomer is swapping the shown customer; SetSelectedCustomer and
    /// QuitChangeSelectedCustomer leave things alone while it is set.
    /// </summary>
    bool m_FlagchangeCustomer = false;

    public Customer stabberCustomer;

    public bool CoupleFinish = true;
    /// <summary>
    /// Countdown used only when Credits is true; the credits start when the tenth reset brings it
    /// to zero.
    /// </summary>
    int CreditCustomer = 10;

    #region GET+SET
    public bool CurrentGroupTutorial
    {
        get { return isTutorial; }
    }
    public Customer SelectedCustomer
    {
        get { return m_SelectedCustomer; }
        set { m_SelectedCustomer = value; }
    }
    #endregion
    /// <summary>
    /// Puts a customer back in the inactive pool so that FillQueue or GetCouple can reuse it. In
    /// credits mode each call first lowers CreditCustomer, and the call that reaches zero starts
    /// the credits coroutine on CanvasManager. Later calls take the counter below zero, so the
    /// credits start only once.
    /// </summary>
    public void ResetCustomer(Customer m_Customer)
    {
        if (Credits)
        {
            CreditCustomer--;
            if (CreditCustomer == 0)
            {
                StartCoroutine(CanvasManager.Instance.InitCredit());
            }
        }
        m_ActiveCustomers.Remove(m_Customer);
        m_NotActiveCustomers.Add(m_Customer);
    }
    /// <summary>
    /// Paused in DayPause
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public IEnumerator LevelTimeWaitForSeconds(float time)
    {
        float timeLevel = LevelManager.Instance.CurrentTime;

        while (true)
        {
            yield return new WaitForSeconds(time);
            if (LevelManager.Instance.CurrentTime - timeLevel >= time)
            {
                break;
            }
            time -= (LevelManager.Instance.CurrentTime - timeLevel);
            timeLevel = LevelManager.Instance.CurrentTime;
        }
    }

    /// <summary>
    /// Stores the chosen option for an event id, overwriting any earlier choice.
    /// </summary>
    public void SetOptReference(string id, int opt)
    {
        if (m_OptionSelected.ContainsKey(id))
        {
            m_OptionSelected[id] = opt;
        }
        else
        {
            m_OptionSelected.Add(id, opt);
        }

    }

    /// <summary>
    /// Returns the stored option as a string, or "1" when nothing was stored for that event id.
    /// </summary>
    public string GetOptReference(string eventID)
    {
        if (m_OptionSelected.ContainsKey(eventID))
        {
            return m_OptionSelected[eventID].ToString();
        }
        return "1";
    }

    /// <summary>
    /// Finds a partner for customer from the inactive pool. It reads up to three candidate
    /// sub-social classes from the customer's row of Customer.COUPLES and keeps the first one that
    /// is not COUNT and that LoadManager reports as available. If none qualifies, the customer is
    /// made SINGLE. The partner is the first inactive customer, or the second when the first is the
    /// customer itself; it is moved to the active pool, activated, marked COUPLE and given the
    /// chosen class.
    /// </summary>
    public Customer GetCouple(Customer customer)
    {
        Customer aux = null;
        Customer.eSubSocialClass sscValid = Customer.eSubSocialClass.COUNT;
        for (int i = 0; i < 3; i++)
        {
            sscValid = Customer.COUPLES[(int)customer.SubSocialClass, i];
            if (sscValid != Customer.eSubSocialClass.COUNT && LoadManager.Instance.AvailableSocialClass(sscValid))
            {
                break;
            }
            else
            {
                // Resetting to COUNT after each rejected candidate keeps a rejected third entry
                // from surviving the loop and being used.
                sscValid = Customer.eSubSocialClass.COUNT;
            }
        }
        if (sscValid == Customer.eSubSocialClass.COUNT)
        {
            customer.CustomerType = Customer.eCustomerType.SINGLE;
            return null;
        }
        // The null returns below leave the customer's type as it was, unlike the no-class case
        // above, which makes it SINGLE.
        if (m_NotActiveCustomers.Count > 0)
        {
            aux = m_NotActiveCustomers[0];
            if (aux == customer)
            {
                if (m_NotActiveCustomers.Count > 1)
                {
                    aux = m_NotActiveCustomers[1];
                }
                else
                {
                    return null;
                }
            }
        }
        else
        {

            return null;
        }

        m_ActiveCustomers.Add(aux);
        m_NotActiveCustomers.Remove(aux);
        aux.gameObject.SetActive(true);
        aux.CustomerType = Customer.eCustomerType.COUPLE;
        aux.SubSocialClass = sscValid;

        return aux;
    }
    /// <summary>
    /// Counts customers held by queue positions whose GameObject is active and whose state machine
    /// reports an active state.
    /// </summary>
    public int PeopleInQueue()
    {
        int count = 0;
        for (int i = 0; i < PositionQueue.Count; i++)
        {
            for (int j = 0; j < PositionQueue[i].Customers.Count; j++)
            {
                if (PositionQueue[i].Customers[j].gameObject.activeSelf && PositionQueue[i].Customers[j].Controller.GetStateMachine().IsInActiveState)
                {
                    count++;
                }
            }
        }
        return count;
    }


    public PlayerController PlayerController
    {
        get { return m_PlayerController; }
    }
    /// <summary>
    /// Positions is a fixed inspector layout. The role properties here read indices 0 to 12, so the
    /// array needs at least 13 entries in that order.
    /// </summary>
    public Transform InitialPos
    {
        get { return Positions[SPECIAL_POSITION]; }
    }

    public Transform Spawn1Exit1
    {
        get { return Positions[1]; }
    }

    public Transform Spawn2Exit3
    {
        get { return Positions[12]; }
    }
    public Transform Exit2
    {
        get { return Positions[11]; }
    }
    public Transform EnterPos
    {
        get { return Positions[2]; }
    }
    public Transform NerdsPos
    {
        get { return Positions[3]; }
    }
    public Transform PlayerFightPos
    {
        get { return Positions[4]; }
    }
    public Transform FrontDoorPos
    {
        get { return Positions[5]; }
    }
    public Transform SaviorPos
    {
        get { return Positions[6]; }
    }
    public Transform VIPPos
    {
        get { return Positions[7]; }
    }
    public Transform EnterFinishPos
    {
        get { return Positions[8]; }
    }
    public Transform PlayerFinishPos
    {
        get { return Positions[9]; }
    }
    public Transform EnterMiddlePos
    {
        get { return Positions[10]; }
    }
    public List<LevelManager.Event> Events
    {
        get { return m_Events; }
        set { m_Events = value; }
    }
    public List<LevelManager.Tutorial> Tutorials
    {
        get { return m_Tutorials; }
        set { m_Tutorials = value; }
    }
    public List<QueuePosition> PositionQueue
    {
        get { return m_PositionQueue; }
    }
    public CustomerUI CustomerFrontUI
    {
        get
        {
            return m_CustomerUI;
        }
        set
        {
            // Setting the front UI also records its current x as the base that LoadCoupleUI
            // returns to.
            m_CustomerUI = value;
            m_PosIniCustomerUI = m_CustomerUI.transform.position.x;
        }
    }
    public CustomerUI SetCustomerUICouple
    {
        set
        {
            m_CustomerUICouple = value;
        }
        get
        {
            return m_CustomerUICouple;
        }
    }
    public bool NoCrowd
    {
        get
        {
            return Crowd.NoCrowd();
        }
    }
    #region Loading

    /// <summary>
    /// Resets the customer counter and the crowd sunrise flag, then starts the level load in
    /// LoadAll.
    /// </summary>
    void Start()
    {
        m_NumCustomer = 0;
        Crowd.SunriseFlag = false;
        StartCoroutine(LoadAll());
    }

    /// <summary>
    /// Inicializa los cinco primeros customers
    /// </summary>
    void InitialCustomerSpawn()
    {
        // Builds the pool: twice the queue size in customers, created under a new container
        // object, all starting inactive. The second loop activates them in order for as long as
        // FulledQueue still finds a free position, so how many start here depends on whether each
        // InitialAppear claims its position straight away. The rest stay in the inactive pool for
        // FillQueue.
        GameObject temp_gameobject = new GameObject();
        temp_gameobject.name = "CustomersContainer";

        for (int i = 0; i < (m_QueueSize * 2); i++)
        {
            //El prefab es un placeholder vacío con el componente customer            
            Customer aux = CreateCustomer();
            aux.transform.SetParent(temp_gameobject.transform);
            m_Customers.Add(aux);
            // m_Customers[i] is the customer just added, because the pool list is empty when this
            // loop starts.
            m_NotActiveCustomers.Add(m_Customers[i]);
        }

        for (int i = 0; i < m_Customers.Count; i++)
        {
            if (!m_ActiveCustomers.Contains(m_Customers[i]) && !FulledQueue())
            {
                m_Customers[i].StartCoroutine(m_Customers[i].InitialAppear());
                m_ActiveCustomers.Add(m_Customers[i]);
                m_NotActiveCustomers.Remove(m_Customers[i]);
            }
        }

        //LLena la cola tras los 5
        StartCoroutine(FillQueue());
    }

    /// <summary>
    /// Credits variant of spawning. It creates one customer per event of the current level,
    /// activates each at once and puts it in the fight queue, and it starts no FillQueue.
    /// </summary>
    void CreditCustomerSpawn()
    {
        GameObject temp_gameobject = new GameObject();
        temp_gameobject.name = "CustomersContainer";

        int numEvent = LevelManager.Instance.CurrentLevel.m_Events.Count;

        for (int i = 0; i < numEvent; i++)
        {
            //El prefab es un placeholder vacío con el componente customer            
            Customer aux = CreateCustomer();
            aux.transform.SetParent(temp_gameobject.transform);
            m_Customers.Add(aux);
            m_NotActiveCustomers.Add(m_Customers[i]);
        }

        for (int i = 0; i < numEvent; i++)
        {
            m_Customers[i].StartCoroutine(m_Customers[i].InitialAppear());
            m_ActiveCustomers.Add(m_Customers[i]);
            m_NotActiveCustomers.Remove(m_Customers[i]);
            AddFightQueue(m_Customers[i]);
        }
    }

    /// <summary>
    /// Stops the coroutines of this manager, CanvasManager, DialogueManager and every active
    /// customer. Inactive customers and other managers keep theirs.
    /// </summary>
    public void StopCoroutines()
    {
        Debug.Log("STOP ALL COROUTINES ");
        StopAllCoroutines();
        CanvasManager.Instance.StopAllCoroutines();
        DialogueManager.Instance.StopAllCoroutines();
        for (int i = 0; i < m_ActiveCustomers.Count; i++)
        {
            m_ActiveCustomers[i].StopAllCoroutines();
        }
    }
    #endregion

    #region Customers

    /// <summary>
    /// Loads the level in order: reset level time, place the player, load events and mark the
    /// obligatory ones, load tutorials, collect queue positions, bind both customer UIs, start
    /// audio and spawn customers. Only after that does it wait for the background load, fade in
    /// with the day header, lock input and run the camera intro before calling
    /// LevelManager.IntroEnd. Queue positions are collected before spawning because both spawn
    /// paths and FulledQueue read m_PositionQueue.
    /// </summary>
    IEnumerator LoadAll()
    {
        LevelManager.Instance.ResetTime();

        m_Player = Instantiate(m_PlayerPrefab);
        m_Player.transform.position = InitialPos.position;
        LoadEvents(LevelManager.Instance.CurrentLevel.m_Events);
        LoadManager.Instance.ResetCustomersUsed();
        for (int i = 0; i < m_Events.Count; i++)
        {
            if (!m_Events[i].CanLeave && m_Events[i].SpecialEvent != LevelManager.eEventType.LEAVE)
            {
                ObligatoryEvents.Add(m_Events[i]);
            }
        }

        LoadTutorials(LevelManager.Instance.CurrentLevel.m_Tutorials);

        m_PlayerController = m_Player.GetComponentInChildren<PlayerController>();

        //Obtencion de las posiciones de la cola
        QueuePosition[] positionsQueueAux = m_Queue.GetComponentsInChildren<QueuePosition>();
        m_QueueSize = positionsQueueAux.Length;

        for (int i = 0; i < m_QueueSize; i++)
        {
            m_PositionQueue.Add(positionsQueueAux[i]);
        }
        m_CustomerUI = CameraManager.Instance.customerAloneLeftUI;
        m_PosIniCustomerUI = m_CustomerUI.transform.position.x;
        m_CustomerUICouple = CameraManager.Instance.customerRightUI;

        CameraManager.Instance.customerAloneLeftUI.LoadBodies();
        CameraManager.Instance.customerRightUI.LoadBodies();

        AudioManager.Instance.PlayEnvironmentIngame();
        AudioManager.Instance.LoadNewSongIngame(LevelManager.Instance.CurrentLevel.m_LevelSong + "_DOOR_");

        if (Credits)
        {
            CreditCustomerSpawn();
        }
        else
        {
            InitialCustomerSpawn();
        }

        yield return StartCoroutine(BackgroundLoader.Instance.Load());

        AudioManager.Instance.PlayMusic(true);
        // The header key uses the day id plus one, so a day id of 0 shows header 1.
        yield return StartCoroutine(BlackFadeManager.Instance.FadeBlack(false, "DAY_HEADER_" + (LevelManager.Instance.CurrentLevel.m_DayID + 1), true, false));

        InputManager.Instance.Locked();
        CarManager.Instance.Active();
        yield return StartCoroutine(CameraManager.Instance.InitLevelAnimation());
        StartCoroutine(LevelManager.Instance.IntroEnd());

    }

    
    /// <summary>
    /// Walks the player in through the door in two legs: first to EnterMiddlePos on the
    /// CustomerEnter sorting layer, then, once the door starts closing, to PlayerFinishPos on the
    /// Warren layer. Each leg lasts its 2D distance divided by 2, and the speed is chosen so the 3D
    /// distance is covered in that time. Example: a 2D distance of 4 and a 3D distance of 5 give a
    /// 2 s leg at 2.5 units per second.
    /// </summary>
    public IEnumerator EnterPlayer()
    {
        m_Player.GetComponentInChildren<Animator>().SetBool("walk", true);
        m_Player.transform.position = InitialPos.position;

        SpriteRenderer[] sprites = m_Player.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].sortingLayerName = "CustomerEnter";
        }

        Vector3 scaleIni = m_Player.transform.localScale;
        // This shrink only applies until the first frame of the loop, which then sets the scale
        // from the elapsed time.
        m_Player.transform.localScale = m_Player.transform.localScale * 0.65f;


        CameraManager.Instance.Door.OpenDoor(null);

        float distance2D = Vector2.Distance(m_Player.transform.position, EnterMiddlePos.position);
        float distance3D = Vector3.Distance(m_Player.transform.position, EnterMiddlePos.position);

        float time = distance2D / 2;
        float speed = distance3D / time;

        float timeCount = 0;

        //Entra hasta la posición de la cola
        while (m_Player.transform.position != EnterMiddlePos.position)
        {
            // MoveTowards lands exactly on the target, and Unity's Vector3 comparison is
            // approximate, so the loop condition ends once the player arrives.
            m_Player.transform.position = Vector3.MoveTowards(m_Player.transform.position, EnterMiddlePos.position, Time.deltaTime * speed);
            timeCount += Time.deltaTime;
            // The scale factor grows from 0.55 toward 0.775 of the starting scale over this leg.
            // The second leg adds another 0.225, growing from 0.775 toward 1.0, so the player
            // reaches full size at the finish.
            m_Player.transform.localScale = scaleIni * ((timeCount / time) * 0.225f + 0.55f);
            yield return null;
        }

        StartCoroutine(CameraManager.Instance.Door.CloseDoor(null));

        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].sortingLayerName = "Warren";
        }

        distance2D = Vector2.Distance(m_Player.transform.position, PlayerFinishPos.position);
        distance3D = Vector3.Distance(m_Player.transform.position, PlayerFinishPos.position);

        time = distance2D / 2;
        speed = distance3D / time;

        timeCount = 0;

        //Entra hasta la posición de la cola
        while (m_Player.transform.position != PlayerFinishPos.position)
        {
            m_Player.transform.position = Vector3.MoveTowards(m_Player.transform.position, PlayerFinishPos.position, Time.deltaTime * speed);
            timeCount += Time.deltaTime;
            m_Player.transform.localScale = scaleIni * ((timeCount / time) * 0.225f + 0.55f + 0.225f);
            yield return null;
        }

        m_Player.GetComponentInChildren<Animator>().SetBool("walk", false);
    }


    /// <summary>
    /// Loads each named event asset from Resources under Events/ and stores what
    /// LevelManager.CopyEvent returns for its event, not the asset field itself; NextEvent later
    /// changes Time on the stored entries.
    /// </summary>
    void LoadEvents(List<string> m_EventsString)
    {
        for (int i = 0; i < m_EventsString.Count; i++)
        {
            string path = "Events/" + m_EventsString[i];
            ScriptableObjectEvent aux_event = Resources.Load(path) as ScriptableObjectEvent;

            LevelManager.Event aux = LevelManager.Instance.CopyEvent(aux_event.m_Event);

            m_Events.Add(aux);
        }
    }

    /// <summary>
    /// Loads each tutorial asset from Resources under Tutorials/ and stores its m_Tutorial value;
    /// the newly constructed Tutorial is replaced before it is used.
    /// </summary>
    void LoadTutorials(List<string> m_TutorialString)
    {

        for (int i = 0; i < m_TutorialString.Count; i++)
        {
            LevelManager.Tutorial aux = new LevelManager.Tutorial();
            string path = "Tutorials/" + m_TutorialString[i];
            ScriptableObjectTutorial tuto_sc = Resources.Load(path) as ScriptableObjectTutorial;
            aux = tuto_sc.m_Tutorial;
            m_Tutorials.Add(aux);
        }
    }

    /// <summary>
    /// Logica en la que se activan los customer nuevos de la cola
    /// </summary>
    /// <returns></returns>
    IEnumerator FillQueue()
    {
        // Runs for as long as the day has started. It takes a customer from the front of the
        // inactive pool only when a position is free, no fight is in the queue and the pool is not
        // empty. After that customer's Appear finishes it loops straight back to check again;
        // otherwise it waits a random 0.5 to 3 s of level time.
        while (LevelManager.Instance.StartedDay)
        {
            if (!FulledQueue() && QueueFights().Count == 0 && m_NotActiveCustomers.Count > 0)
            {
                Customer temp = m_NotActiveCustomers[0];
                m_ActiveCustomers.Add(temp);
                m_NotActiveCustomers.Remove(temp);
                yield return StartCoroutine(temp.Appear());
                continue;
            }
            yield return StartCoroutine(LevelTimeWaitForSeconds(UnityEngine.Random.Range(MIN_SPAWN_DELAY, MAX_SPAWN_DELAY)));
        }
    }

    /// <summary>
    /// True when no queue position is free, which includes having no positions at all.
    /// </summary>
    bool FulledQueue()
    {
        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            if (m_PositionQueue[i].IsFree)
            {
                return false;
            }
        }
        return true;
    }

    public void DeactivateCrowdByTime(float time)
    {
        Crowd.DeactivateByTime(time);
    }

    /// <summary>
    /// Turns customer clicks on or off across the whole pool. With tutorial true, enabling applies
    /// to everyone, but disabling skips tutorial special customers, except those of tutorial type
    /// UNI_FIGHT whose name id differs from the hard-coded one; those are disabled too. With
    /// tutorial false every customer is set.
    /// </summary>
    public void ClickableQueue(bool active,bool tutorial=true)
    {
        for (int i = 0; i < m_Customers.Count; i++)
        {
            if (tutorial)
            {
                if (active || m_Customers[i].SpecialAction == null || !(m_Customers[i].SpecialAction is SpecialTutorial) ||
                    (((SpecialTutorial)m_Customers[i].SpecialAction).Tutorial.Ttype == SpecialTutorial.TutotrialType.UNI_FIGHT && m_Customers[i].Controller.ScriptableCustomer.m_NameId != "Steve"))
                {
                    m_Customers[i].SetClickableCustomer(active);
                    
                }
            }
            else
            {
                m_Customers[i].SetClickableCustomer(active);
            }
        }
    }

    public void RelocateCustomers()
    {
        // Relocate runs on this manager, so StopCoroutines also stops it.
        StartCoroutine(Relocate());
    }

    /// <summary>
    /// Moves the queue forward one customer at a time, starting at index 0 and looking only at the
    /// first customer of each position. That customer moves when it is active, not a FIGHT type,
    /// not already moving and in a stable state, and it must not be the selected customer while
    /// input is locked. For a couple, the partner must also not be entering or leaving. Each time
    /// CheckNextPosition returns true, it waits 0.5 to 1.5 s of level time, so the steps ripple
    /// down the line.
    /// </summary>
    IEnumerator Relocate()
    {
        for (int iterator = 0; iterator < m_PositionQueue.Count; iterator++)
        {
            if (m_PositionQueue[iterator].Customers.Count > 0 && m_PositionQueue[iterator].Customers[0].IsActive && m_PositionQueue[iterator].Customers[0].CustomerType != Customer.eCustomerType.FIGHT && !m_PositionQueue[iterator].Customers[0].IsMoving &&
                m_PositionQueue[iterator].Customers[0].Controller.GetStateMachine().IsInStableState && (m_PositionQueue[iterator].Customers[0] != GameManager.Instance.SelectedCustomer || !InputManager.Instance.IsLock))
            {
                if (m_PositionQueue[iterator].Customers[0].CustomerType == Customer.eCustomerType.COUPLE)
                {
                    // Group.Count is checked first so that Group[0] is only read when a partner
                    // exists.
                    if (m_PositionQueue[iterator].Customers[0].Group.Count > 0 && !m_PositionQueue[iterator].Customers[0].Group[0].IsEnteringLeaving() && m_PositionQueue[iterator].Customers[0].CheckNextPosition())
                    {
                        yield return StartCoroutine(LevelTimeWaitForSeconds(UnityEngine.Random.Range(MIN_MOVE_DELAY, MAX_MOVE_DELAY)));
                    }
                }
                else if (!m_PositionQueue[iterator].Customers[0].IsEnteringLeaving() && m_PositionQueue[iterator].Customers[0].CheckNextPosition())
                {
                    yield return StartCoroutine(LevelTimeWaitForSeconds(UnityEngine.Random.Range(MIN_MOVE_DELAY, MAX_MOVE_DELAY)));
                }

            }
        }
        
        // After the moves, a troll standing first at any position starts trolling unless it is
        // already trolling.
        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            //El que esta primero en la cola está trolleando
            if (m_PositionQueue[i].Customers.Count > 0 && m_PositionQueue[i].Customers[0].SpecialAction is SpecialTrolls)
            {
                SpecialTrolls special = (SpecialTrolls)m_PositionQueue[i].Customers[0].SpecialAction;
                if (!special.IsTrolling())
                {
                    special.TrollSomeone();
                }
            }
        }
    }

    #endregion

    #region CustomerSelect
    public IEnumerator FirstTalk()
    {
        // Shows the WARREN left canvas, takes the first fighter from the fight queue and selects
        // it, then shows a single customer on the right.
        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
        Customer firstDialog = GetFightQueue();
        SetSelectedCustomer(firstDialog);
        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
    }

    /// <summary>
    /// Returns the farthest position reachable through chains of free, conflict-free adjacent
    /// positions, starting from the given one. From the first free adjacent position without
    /// conflicts it keeps recursing from the latest result until a call returns null, then returns
    /// the last non-null result. The Unity object check in while (aux) ends the walk. Returns null
    /// for a null start or when no adjacent position qualifies.
    /// </summary>
    public QueuePosition HasAdjacentsFree(QueuePosition m_CurrentPosition)
    {
        QueuePosition aux, nextAux;
        if (m_CurrentPosition != null)
        {
            for (int i = 0; i < m_CurrentPosition.AdjacentPositions.Count; i++)
            {
                if (m_CurrentPosition.AdjacentPositions[i].IsFree)
                {
                    aux = m_CurrentPosition.AdjacentPositions[i];
                    QueuePosition prevAux = null;
                    if (!aux.HasConflicts())
                    {
                        while (aux)
                        {
                            prevAux = aux;
                            aux = HasAdjacentsFree(prevAux);
                        }
                        return prevAux;
                    }
                }

            }
        }
        return null;
    }

    /// <summary>
    /// Scans positions from the back toward index 0, overwriting the result with each free one, so
    /// it returns the lowest-index free position it reached. An occupied position at index 6 or
    /// below stops the scan, while occupied ones above 6 are passed over. Example with ten
    /// positions: 9 and 8 free, 7 and 6 taken gives 8; if 6 were free and 5 taken, it would give 6.
    /// Returns null when no free position was reached.
    /// </summary>
    public QueuePosition GetFreePosition()
    {
        QueuePosition m_Position = null;
        for (int i = m_PositionQueue.Count - 1; i >= 0; i--)
        {
            if (m_PositionQueue[i].IsFree)
            {
                m_Position = m_PositionQueue[i];
            }
            else
            {
                if (i <= 6) break;
            }

        }

        return m_Position;
    }

    /// <summary>
    /// Lists positions holding more than one customer whose first customer is fighting an enemy or
    /// is troubled. FillQueue, AvailableGroupPositions and SetNormalSpeed treat an empty list as no
    /// fight in the queue.
    /// </summary>
    public List<QueuePosition> QueueFights()
    {
        List<QueuePosition> list = new List<QueuePosition>();

        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            if (m_PositionQueue[i].Customers.Count > 1)
            {
                if (m_PositionQueue[i].Customers[0].Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy ||
                    m_PositionQueue[i].Customers[0].Controller.GetStateMachine().CurrentState is CustomerTroubledState)
                {
                    list.Add(m_PositionQueue[i]);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// True when any position holding more than one customer has a troll first.
    /// </summary>
    public bool QueueTrolls()
    {
        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            if (m_PositionQueue[i].Customers.Count > 1 && m_PositionQueue[i].Customers[0].SpecialAction != null && m_PositionQueue[i].Customers[0].SpecialAction is SpecialTrolls)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when every customer at every position is in CustomerIdleState, including when there are
    /// no customers.
    /// </summary>
    bool AllCustomersIdle()
    {
        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            for (int j = 0; j < m_PositionQueue[i].Customers.Count; j++)
            {
                if (!(m_PositionQueue[i].Customers[j].Controller.GetStateMachine().CurrentState is CustomerIdleState))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Counts every free position wherever it sits in the line, unlike AvailableGroupPositions,
    /// which stops at the first occupied one.
    /// </summary>
    public int QuantityFreePositions()
    {
        int positions = 0;

        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            if (m_PositionQueue[i].IsFree)
            {
                positions++;
            }
        }

        return positions;
    }

    /// <summary>
    /// Fuerza el Leave de todos los customer visibles, no tus
    /// </summary>
    public void EmptyQueue(bool sunriseCrowd)
    {
        // Sends each active customer to CustomerLeaveState unless it is already in
        // CustomerEnterDiscoState, CustomerHitLeaveState, CustomerDeactivateState or
        // CustomerLeaveState, so repeated calls do not restart a leave. With sunriseCrowd set, the
        // crowd is deactivated every time, but the sunrise plays only on the first such call,
        // guarded by Crowd.SunriseFlag, which Start resets.
        for (int i = 0; i < m_ActiveCustomers.Count; i++)
        {
            if (!(m_ActiveCustomers[i].Controller.GetStateMachine().CurrentState is CustomerEnterDiscoState) &&
            !(m_ActiveCustomers[i].Controller.GetStateMachine().CurrentState is CustomerHitLeaveState) &&
            !(m_ActiveCustomers[i].Controller.GetStateMachine().CurrentState is CustomerDeactivateState) &&
            !(m_ActiveCustomers[i].Controller.GetStateMachine().CurrentState is CustomerLeaveState))
            {
                m_ActiveCustomers[i].Controller.GetStateMachine().ChangeState(m_ActiveCustomers[i].Controller, new CustomerLeaveState());
            }
        }

        if (sunriseCrowd)
        {
            Crowd.DeactivateCrowd();
            if (!Crowd.SunriseFlag)
            {
                Crowd.SunriseFlag = true;
                StartCoroutine(CameraManager.Instance.Sunrise(true));
            }
        }
    }

    public void FinshDayDebug()
    {
        LevelManager.Instance.FinishDayDebug();
    }
    /// <summary>
    /// Entry point for changing the shown customer. A target that is not in a stable state, or a
    /// running hit animation, blocks the request. When no right fade or change is running and the
    /// target differs from the current one, or is null, it sets the time speed and starts
    /// ChangeSelectedCustomer. Otherwise, a blocked click on a customer fighting the player only
    /// switches the canvas to its fight colour.
    /// </summary>
    public void SetSelectedCustomer(Customer newSelectedCustomer, bool unlock = false)
    {
        //GAMEOVER
        if ((newSelectedCustomer != null && !newSelectedCustomer.Controller.GetStateMachine().IsInStableState) || CanvasManager.Instance.hitAnimationActive)
        {
            return;
        }
        if (!CanvasManager.Instance.DoingFadeRight && (newSelectedCustomer != m_SelectedCustomer || newSelectedCustomer == null) && !m_FlagchangeCustomer)
        {
            if (newSelectedCustomer != null)
            {

                ((CustomerState)newSelectedCustomer.Controller.GetStateMachine().CurrentState).CheckPatience();
                if (newSelectedCustomer.SpecialAction != null)
                {
                    // Special customers run at LevelManager's reduced time speed; normal customers
                    // and a null selection turn it off.
                    LevelManager.Instance.SetReduceTimeSpeed(true);
                }
                else
                {
                    LevelManager.Instance.SetReduceTimeSpeed(false);
                }
            }
            else
            {
                LevelManager.Instance.SetReduceTimeSpeed(false);
            }

            // isCouple is true for both FIGHT and COUPLE types, because changeSpritesCustomerUI
            // draws both as a pair.
            bool isCouple = newSelectedCustomer != null && (newSelectedCustomer.CustomerType == Customer.eCustomerType.FIGHT || newSelectedCustomer.CustomerType == Customer.eCustomerType.COUPLE);

            if (newSelectedCustomer == null)
            {
                // A null selection first stops any earlier null-selection run, then stores the new
                // run so that it can be stopped in turn.
                QuitChangeSelectedCustomer();
                StartCoroutine(m_ChangeSelectedCustomerCorroutine = ChangeSelectedCustomer(newSelectedCustomer, isCouple, unlock));

            }
            else
            {
                // For the special event with id EVENT_88, a new run starts only while neither the
                // customer nor its first group member is selected, so a second click on either
                // partner of that pair does nothing.
                if (newSelectedCustomer.SpecialAction == null || newSelectedCustomer.SpecialAction.Event.EventID != "EVENT_88" ||
                    (!newSelectedCustomer.Selected && !newSelectedCustomer.Group[0].Selected))
                {
                    StartCoroutine(ChangeSelectedCustomer(newSelectedCustomer, isCouple, unlock));
                }
                
            }

        }
        else
        {
            if (newSelectedCustomer != null && newSelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
            {
                //GAMEOVER
                CanvasManager.Instance.ChangeCanvasColor(true);
            }
        }
    }

    public void QuitChangeSelectedCustomer()
    {
        // Never stops a run while a change is in progress, because stopping it partway would leave
        // m_FlagchangeCustomer set and block every later change.
        if (!m_FlagchangeCustomer && m_ChangeSelectedCustomerCorroutine != null)
        {
            StopCoroutine(m_ChangeSelectedCustomerCorroutine);
        }
    }

    public IEnumerator ChangeSelectedCustomer(Customer newSelectedCustomer, bool couple = false, bool unlock = false)
    {
        // Gives up at once when the current customer is special or fighting the player while the
        // right canvas is fading.
        if (m_SelectedCustomer != null &&
            (m_SelectedCustomer.SpecialAction != null || m_SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer) &&
            CanvasManager.Instance.DoingFadeRight )
        {
            yield return null;
            yield break;
        }

        // Waits for any blocking dialogue reported by IsActiveDialogueUINotDonnie to end, unless a
        // tutorial pauses it or the target is the current customer's partner, and also waits for
        // any right fade to finish.
        while ((DialogueManager.Instance.IsActiveDialogueUINotDonnie && !DialogueManager.Instance.PauseTutorial && (newSelectedCustomer == null || !newSelectedCustomer.NotNullGroup || newSelectedCustomer.Group[0] != m_SelectedCustomer)
            ||CanvasManager.Instance.DoingFadeRight) )
        {
            yield return null;
        }

        if ((newSelectedCustomer != m_SelectedCustomer) && !m_FlagchangeCustomer)
        {
            if (newSelectedCustomer == null || InputManager.Instance.SelectableCustomer(newSelectedCustomer))
            {
                // Holding this flag blocks SetSelectedCustomer and QuitChangeSelectedCustomer
                // until it is cleared after the branches below.
                m_FlagchangeCustomer = true;
                if (newSelectedCustomer != null)
                {
                    ChangeCanvasColor(newSelectedCustomer);
                }
                // With a previous customer, that customer is deselected and the UI then either
                // passes to the next fighter, closes, or swaps to the new customer; with no
                // previous customer, the new one is shown directly.
                if (m_SelectedCustomer != null)
                {
                    ((CustomerState)(m_SelectedCustomer.Controller.GetStateMachine().CurrentState)).ResetStateFlags();
                    m_SelectedCustomer.Selected = false;
                    if (newSelectedCustomer == null)
                    {
                        // Deselecting while a fighter waits hands the UI straight to that fighter.
                        // Input stays locked, the canvases are hidden and reopened on the fighter,
                        // and a plain fighter opens with the fight-versus-player dialogue while a
                        // special one runs its OnSelect. unlock is cleared so input is not
                        // released at the end.
                        Customer customer = GetFightQueue();

                        if (customer)
                        {
                            InputManager.Instance.Locked();
                            if (customer.SpecialAction != null)
                            {
                                LevelManager.Instance.SetReduceTimeSpeed(true);
                            }
                            else
                            {
                                LevelManager.Instance.SetReduceTimeSpeed(false);
                            }
                            if (!(customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
                            {
                                CanvasManager.Instance.ChangeCanvasColor(false);
                            }
                            bool appearWarren = false;
                            if (CanvasManager.Instance.m_Clipboard.CurrentState != Clipboard.State.DEACTIVATE)
                            {
                                appearWarren = true;
                                CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));
                            }
                            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                            changeSpritesCustomerUI(customer);
                            customer.Selected = true;
                            m_SelectedCustomer = customer;
                            if (appearWarren || CanvasManager.Instance.LeftCanvas != CanvasManager.LeftCanvasState.WARREN_BUTTONS)
                            {
                                CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
                            }
                            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
                            if (customer.SpecialAction == null)
                            {
                                DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER), "-1");
                            }
                            else
                            {
                                OnSelect();
                            }
                            unlock = false;
                        }
                        else
                        {
                            
                            // With no fighter waiting, the UI closes in order: outline off, wait
                            // out any clipboard transition, return an open clipboard, deactivate
                            // the canvases, then unlock input and clear the selection.
                            m_SelectedCustomer.Controller.SetOutlineActive(false);
                            while (CanvasManager.Instance.m_Clipboard.CurrentState == Clipboard.State.TRANSITION) { yield return null; }
                            if (CanvasManager.Instance.m_Clipboard.CurrentState == Clipboard.State.ACTIVATE)
                            {
                                yield return StartCoroutine(CanvasManager.Instance.m_Clipboard.ReturnDocumentation());
                            }
                            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
                            InputManager.Instance.Unlocked();
                            m_SelectedCustomer = null;
                        }
                    }
                    else
                    {
                        m_SelectedCustomer.Controller.SetOutlineActive(false);

                        if (couple)
                        {
                            // Couple case: a full redraw happens when the old customer has no
                            // partner, when the target is neither the old customer nor its
                            // partner, or when the old customer waits at the door. Switching
                            // between the two partners of a couple only swaps sprites and
                            // selection without hiding the canvas, and only while CoupleFinish is
                            // true.
                            if (m_SelectedCustomer.Group.Count == 0 || ((newSelectedCustomer != m_SelectedCustomer && newSelectedCustomer != m_SelectedCustomer.Group[0]) ||
                                m_SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerWaitDoor))      //HARCODEADO FORZAR SELECT COUPLE CUANDO ESPERA FUERA
                            {
                                yield return StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                                changeSpritesCustomerUI(newSelectedCustomer);
                                newSelectedCustomer.Selected = true;
                                m_SelectedCustomer = newSelectedCustomer;
                                // A customer that is both Drunk and HasBribery gets the right
                                // canvas opened without waiting, and the left canvas is left as it
                                // is.
                                if (!newSelectedCustomer.Drunk || !newSelectedCustomer.HasBribery)
                                {
                                    StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
                                    yield return StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
                                }
                                else
                                {
                                    StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
                                }
                                OnSelect();
                                if(newSelectedCustomer.Group.Count > 0)
                                {
                                    m_SelectedCustomer.Controller.SetOutlineActive(false);
                                }
                            }
                            else if (CoupleFinish)
                            {
                                changeSpritesCustomerUI(newSelectedCustomer);
                                newSelectedCustomer.Selected = true;
                                m_SelectedCustomer = newSelectedCustomer;
                                OnSelect();
                            }
                        }
                        else
                        {
                            // Single case: if the clipboard buttons are showing, the documentation
                            // is returned first. The left side is cleared unless the customer is
                            // both drunk and bribing, in which case only the right canvas closes.
                            if (CanvasManager.Instance.LeftCanvas == CanvasManager.LeftCanvasState.CLIPBOARD_BUTTONS)
                            {
                                yield return StartCoroutine(CanvasManager.Instance.ReturnDocumentation());
                                if (!newSelectedCustomer.Drunk || !newSelectedCustomer.HasBribery)
                                {
                                    StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE_BUTTONS));
                                    yield return StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                                    
                                }
                                else
                                {
                                    yield return StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                                }
                            }
                            else
                            {
                                if (newSelectedCustomer.Drunk && newSelectedCustomer.HasBribery)
                                {
                                    StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE_BUTTONS));
                                }
                                yield return StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                            }
                            changeSpritesCustomerUI(newSelectedCustomer);
                            newSelectedCustomer.Selected = true;
                            m_SelectedCustomer = newSelectedCustomer;
                            // The clipboard buttons stay only for a drunk customer with a bribe
                            // and no special action; every other customer gets WARREN_BUTTONS.
                            if (!newSelectedCustomer.Drunk || !newSelectedCustomer.HasBribery || newSelectedCustomer.SpecialAction != null)
                            {
                                StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
                                yield return StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
                            }
                            else
                            {
                                StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.CLIPBOARD_BUTTONS));
                                yield return StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
                            }

                            ChangeCanvasColor(newSelectedCustomer);
                            OnSelect();
                        }



                    }
                }
                else
                {
                    // No previous customer: sprites and selection are set directly, and for a
                    // couple the partner's outline is turned off too. A drunk customer with a
                    // bribe keeps the current left canvas unless it is troubled or fighting an
                    // enemy.
                    changeSpritesCustomerUI(newSelectedCustomer);
                    m_SelectedCustomer = newSelectedCustomer;
                    if (m_SelectedCustomer != null)
                    {
                        m_SelectedCustomer.Selected = true;

                        m_SelectedCustomer.Controller.SetOutlineActive(false);

                        if (couple && newSelectedCustomer.NotNullGroup)
                        {
                            m_SelectedCustomer.Group[0].Controller.SetOutlineActive(false);
                        }

                        if (!newSelectedCustomer.Drunk || !newSelectedCustomer.HasBribery || newSelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerTroubledState
                            || newSelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy)
                        {
                            CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
                            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
                        }
                        else
                        {
                            CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
                        }
                        ChangeCanvasColor(newSelectedCustomer);
                        OnSelect();
                    }

                }

                // This sits after every branch, so the flag is cleared on the fighter, close and
                // swap paths alike.
                m_FlagchangeCustomer = false;
            }
        }

        // Input is released only when the caller asked for it and the selected customer is not
        // fighting the player.
        if (unlock)
        {
            if (m_SelectedCustomer == null || !(m_SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
            {
                InputManager.Instance.Unlocked();
            }
        }
    }

    /// <summary>
    /// Passes true to CanvasManager.ChangeCanvasColor only for a customer in CustomerFightVSPlayer,
    /// and false for null or any other customer.
    /// </summary>
    private void ChangeCanvasColor(Customer newSelectedCustomer)
    {
        if (newSelectedCustomer == null)
        {
            CanvasManager.Instance.ChangeCanvasColor(false);
        }
        else if (newSelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
        {
            CanvasManager.Instance.ChangeCanvasColor(true);
        }
        else
        {
            CanvasManager.Instance.ChangeCanvasColor(false);
        }
    }

    /// <summary>
    /// Draws the given customer on the front UI. For any non-null customer the first block hides
    /// the gun and bag props it carries. Redrawing happens only when the customer differs from the
    /// current selection, which is why callers call this before assigning m_SelectedCustomer. A
    /// pair whose partner is not waiting at the door goes through LoadCoupleUI; otherwise the
    /// single layout moves to POS_CUSTOMER_ALONE, hides the couple UI and shows the gun and bag
    /// according to Armed and Bag.
    /// </summary>
    public void changeSpritesCustomerUI(Customer customer)
    {
        if (customer != null)
        {
            m_CustomerUI.gameObject.SetActive(true);
            if (customer.SpecialAction == null)
            {
                CustomerFrontUI.FlipX(false, false);
            }
            if (customer.Armed)
            {
                m_CustomerUI.InspectableGun.SetActive(false);
            }
            if (customer.Bag)
            {
                m_CustomerUI.InspectableBag.SetActive(false);
            }

        }
        if (customer != null && customer != m_SelectedCustomer)
        {
            if (customer.CustomerType == Customer.eCustomerType.SINGLE)
            {
                CustomerFrontUI.FlipX(false, true);
            }
            else
            {
                CustomerFrontUI.FlipX(false, false);
            }
            if (customer.CustomerType == Customer.eCustomerType.COUPLE || customer.CustomerType == Customer.eCustomerType.FIGHT)
            {
                if (customer.NotNullGroup && !(customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor)) //HARCODEADO FORZAR SPRITES COUPLE CUANDO ESPERABA FUERA
                {
                    LoadCoupleUI(customer);
                    // FIGHT pairs, and special pairs whose event id is not EVENT_116, get
                    // FlipX(true, true) after the couple layout.
                    if (customer.CustomerType == Customer.eCustomerType.FIGHT || (customer.SpecialAction != null && customer.SpecialAction.Event.EventID != "EVENT_116"))
                    {
                        CustomerFrontUI.FlipX(true, true);
                    }

                }
                else
                {
                    Vector3 posaux = m_CustomerUI.transform.position;
                    posaux.x = POS_CUSTOMER_ALONE;
                    m_CustomerUI.transform.position = posaux;
                    m_CustomerUI.changeBody(customer);
                    m_CustomerUICouple.gameObject.SetActive(false);
                    m_CustomerUI.CurrentCustomer.ChangeColor(Color.white);

                    m_CustomerUI.InspectableGun.SetActive(customer.Armed);
                    m_CustomerUI.InspectableBag.SetActive(customer.Bag);
                }

            }
            else
            {
                Vector3 pos = m_CustomerUI.transform.position;
                pos.x = POS_CUSTOMER_ALONE;
                m_CustomerUI.transform.position = pos;
                m_CustomerUI.changeBody(customer);
                m_CustomerUICouple.gameObject.SetActive(false);
                m_CustomerUI.CurrentCustomer.ChangeColor(Color.white);

                m_CustomerUI.InspectableGun.SetActive(customer.Armed);
                m_CustomerUI.InspectableBag.SetActive(customer.Bag);


            }

        }
    }

    /// <summary>
    /// Lays out a pair on the two UI slots. The passed customer always gets the white tint and its
    /// partner COLOR_CUST_NOT_SELECTED. The customer goes to the front UI when it stands left of
    /// its partner in the world, and to the couple UI otherwise. Unless the partner is the one
    /// selected, the front UI returns to its initial x and both bodies are reloaded.
    /// </summary>
    public void LoadCoupleUI(Customer customer)
    {
        m_CustomerUICouple.gameObject.SetActive(true);
        CustomerUI customerUIOne;
        CustomerUI customerUITwo;
        Customer customerSpriteOne;

        if (customer.transform.position.x < customer.Group[0].transform.position.x)         //Derecha
        {
            customerUIOne = m_CustomerUI;
            customerUITwo = m_CustomerUICouple;
            customerSpriteOne = customer;
        }
        else                                                                                //Izquierda
        {
            customerUIOne = m_CustomerUICouple;
            customerUITwo = m_CustomerUI;
            customerSpriteOne = customer.Group[0];
        }

        if (SelectedCustomer != customer.Group[0])
        {
            m_CustomerUI.FlipX(customerSpriteOne.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy, false);
            Vector3 pos = m_CustomerUI.transform.position;
            pos.x = m_PosIniCustomerUI;
            if (customerSpriteOne.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy ||
                customerSpriteOne.Group[0].Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy)
            {
                // Example: with an initial x of 10, either member fighting an enemy puts the front
                // UI at 8.33.
                pos.x = pos.x - MARGIN_CUSTOMER_FIGHT;
            }
            m_CustomerUI.transform.position = pos;
            customerUIOne.changeBody(customer);
            customerUITwo.changeBody(customer.Group[0]);

        }
        customerUIOne.CurrentCustomer.ChangeColor(Color.white);
        customerUITwo.CurrentCustomer.ChangeColor(COLOR_CUST_NOT_SELECTED);
    }
    #endregion

    #region Groups

    /// <summary>
    /// True only for a non-empty list that has at least one empty slot.
    /// </summary>
    public bool IsFillingGroup()
    {
        if (WaitingForGroup.Count != 0)
        {
            for (int i = 0; i < WaitingForGroup.Count; i++)
            {
                if (WaitingForGroup[i] == null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True only for a non-empty list with every slot filled.
    /// </summary>
    public bool IsFullGroup()
    {
        if (WaitingForGroup.Count != 0)
        {
            for (int i = 0; i < WaitingForGroup.Count; i++)
            {
                if (WaitingForGroup[i] == null)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Like IsFullGroup, but every member must also have its ScriptableCustomer loaded.
    /// </summary>
    public bool IsInitialisedGroup()
    {
        if (WaitingForGroup.Count != 0)
        {
            for (int i = 0; i < WaitingForGroup.Count; i++)
            {
                if (WaitingForGroup[i] == null || WaitingForGroup[i].Controller.ScriptableCustomer == null)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Breaks the current combo: each remaining member's patience speed becomes BROKEN_GROUP and it
    /// taunts, then the list and its size reset.
    /// </summary>
    public void ClearCurrentGroup()
    {
        for (int i = 0; i < m_CurrentGroup.Count; i++)
        {
            m_CurrentGroup[i].TimeSpeed = BROKEN_GROUP;
            m_CurrentGroup[i].SetTaunt();
        }
        m_CurrentGroup.Clear();
        m_CurrentGroupSize = 0;

    }

    /// <summary>
    /// Handles a click on a group member. The customer is first cut out of its own Group list and
    /// out of its partners' lists. With no combo running and every partner active and stable, the
    /// partners become the combo, and its size counts them plus this customer. Otherwise a click on
    /// a combo member removes it. Emptying the combo outside a tutorial plays the register sound
    /// and adds 10 per member to session money, so a group of three pays 30.
    /// </summary>
    public void CheckGroupCombo(Customer customer)
    {
        //Eliminamos de Group el propio clickado
        customer.Group.Remove(customer);

        if (customer.SpecialAction != null && customer.SpecialAction is SpecialTutorial)
        {
            isTutorial = true;
        }

        for (int i = 0; i < customer.Group.Count; i++)
        {
            customer.Group[i].Group.Remove(customer);
        }

        if (m_CurrentGroup.Count == 0 && CanDoCombo(customer))
        {
            //Añadimos todos a CurrentGroup
            for (int i = 0; i < customer.Group.Count; i++)
            {
                // Partners with the same object name as the clicked customer are not added.
                if (customer.name != customer.Group[i].name)
                {
                    m_CurrentGroup.Add(customer.Group[i]);
                }
            }

            //Asignamos el tamaño mediante la nueva lista
            m_CurrentGroupSize = m_CurrentGroup.Count + 1;
        }
        else
        {
            if (m_CurrentGroup.Contains(customer))
            {
                m_CurrentGroup.Remove(customer);
                if (m_CurrentGroup.Count == 0 && !isTutorial)
                {
                    Debug.Log("COMBO DE GRUPO");
                    AudioManager.Instance.PlayFX(AudioManager.FXSounds.CASH_REGISTER);
                    StatManager.Instance.SessionStats.SessionPeopleMoney += (uint)(10 * m_CurrentGroupSize);
                }
                // The tutorial flag clears only when a tutorial special customer is the one that
                // empties the combo.
                if (m_CurrentGroup.Count == 0 && customer.SpecialAction != null && customer.SpecialAction is SpecialTutorial)
                {
                    isTutorial = false;
                }
            }
        }
    }
    #endregion

    #region Exit
    /// <summary>
    /// Picks which of three exit points a leaving customer walks to. The detailed choice applies
    /// only when crowd element 3 is active and level time is not zero; otherwise the exit is
    /// Spawn2Exit3. Customers leaving from the door wait use Spawn1Exit1, those coming from a fight
    /// with the player or without a position use Exit2, and queued customers are mapped by position
    /// index.
    /// </summary>
    public Vector3 GetExitPosition(Customer customer)
    {
        if (Crowd.m_Crowd[3].activeSelf && LevelManager.Instance.CurrentTime != 0)
        {
            if (customer.Controller.GetStateMachine().PreviousState is CustomerWaitDoor)
            {
                return Spawn1Exit1.position;
            }
            else if (customer.Controller.GetStateMachine().PreviousState is CustomerFightVSPlayer)
            {
                return Exit2.position;
            }
            else if (customer.CurrentPosition == null)
            {
                return Exit2.position;
            }
            else
            {
                int i = 0;
                for (; i < m_PositionQueue.Count; i++)
                {

                    if (m_PositionQueue[i] == customer.CurrentPosition)
                    {
                        break;
                    }
                }
                // Indices 1, 5 and 9 exit at Spawn1Exit1; 0, 3, 7 and 10 exit at Exit2. Every
                // other index goes to Spawn2Exit3, including a position missing from the list,
                // whose search leaves i equal to the count.
                if (i == 1 || i == 5 || i == 9)
                {
                    return Spawn1Exit1.position;
                }
                if (i == 0 || i == 3 || i == 7 || i == 10)
                {
                    return Exit2.position;
                }
                return Spawn2Exit3.position;
            }

        }
        return Spawn2Exit3.position;
        
    }

    /// <summary>
    /// True when every member of customer.Group is among the active customers and in a stable
    /// state; an empty group passes, since 0 equals 0. The inner break keeps a member from being
    /// counted twice.
    /// </summary>
    bool CanDoCombo(Customer customer)
    {
        int temp_sum = 0;
        for (int i = 0; i < customer.Group.Count; i++)
        {
            for (int j = 0; j < m_ActiveCustomers.Count; j++)
            {
                if (customer.Group[i] == m_ActiveCustomers[j])
                {
                    if (customer.Group[i].Controller.GetStateMachine().IsInStableState)
                    {
                        temp_sum++;
                        break;
                    }
                }
            }
        }
        return temp_sum == customer.Group.Count;
    }

    /// <summary>
    /// Espera hasta que haya posiciones libres para todo el grupo y se las asigna
    /// </summary>
    /// <param name="Group"></param>
    /// <returns></returns>
    public IEnumerator GroupPositions(List<Customer> Group, bool initial = false)
    {
        // Waits at least one frame, then counts free positions every frame from the back down to
        // index 1, leaving index 0 out, until there are as many as the group has members. Each
        // member then takes GetFreePosition, retrying every frame while that returns null. Once
        // all are placed, every member spawns its group component with the initial flag, and the
        // waiting slots are cleared.
        int freePositions = 0;

        while (freePositions < Group.Count)
        {
            yield return null;
            freePositions = 0;
            for (int i = m_PositionQueue.Count - 1; i > 0; i--)
            {
                if (m_PositionQueue[i].IsFree)
                {
                    freePositions++;
                }

            }
        }

        for (int i = 0; i < Group.Count; i++)
        {
            while (Group[i].CurrentPosition == null)
            {
                Group[i].CurrentPosition = GetFreePosition();
                yield return null;
            }
        }

        for (int i = 0; i < Group.Count; i++)
        {
            Group[i].SpawnGroupComponent(initial);
        }

        WaitingForGroup.Clear();
    }


    /// <summary>
    /// NO Confundir con QuantityFreePositions
    /// </summary>
    /// <param name="groupSize"></param>
    /// <returns></returns>
    public bool AvailableGroupPositions(int groupSize)
    {
        // Returns false during any fight. Otherwise it counts free positions from index 0 and
        // stops at the first occupied one, so only a free run at the front counts: with positions
        // 0, 1 and 2 free and 3 taken, a group of 3 fits but a group of 4 does not.
        if (QueueFights().Count > 0)
        {
            return false;
        }
        int freePositions = 0;

        freePositions = 0;
        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            if (m_PositionQueue[i].IsFree)
            {
                freePositions++;
            }
            else
            {
                break;
            }

        }
        return freePositions >= groupSize;
    }

    public void SetNormalSpeed()
    {
        // Normal speed comes back only when no fight is in the queue, so customers keep the speed
        // set for a running fight.
        if (QueueFights().Count == 0)
        {
            UpdatePatienceSpeed(NORMAL_SPEED);
        }
    }

    /// <summary>
    /// Sets TimeSpeed on every stable, non-fighting customer at every position. Right after setting
    /// it, a troll, or a customer whose TimeSpeed reads 4, ends the loop for the rest of that
    /// position and skips its own taunt or emoticon update. Other customers taunt when the new
    /// speed differs from NORMAL_SPEED, or else restart their emoticon unless they are already
    /// taunting.
    /// </summary>
    public void UpdatePatienceSpeed(float newTimeSpeed)
    {
        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            if (m_PositionQueue[i].Customers.Count > 0)
            {
                for (int j = 0; j < m_PositionQueue[i].Customers.Count; j++)
                {
                    // The Unity object check skips destroyed customers.
                    if (m_PositionQueue[i].Customers[j] && m_PositionQueue[i].Customers[j].Controller.GetStateMachine().IsInStableState && !m_PositionQueue[i].Customers[j].Controller.GetStateMachine().IsFighting)
                    {
                        m_PositionQueue[i].Customers[j].TimeSpeed = newTimeSpeed;
                        if (m_PositionQueue[i].Customers[j].SpecialAction is SpecialTrolls || m_PositionQueue[i].Customers[j].TimeSpeed == 4f)
                        {
                            break;
                        }
                        if (newTimeSpeed != NORMAL_SPEED)
                        {
                            m_PositionQueue[i].Customers[j].SetTaunt();
                        }
                        else
                        {
                            if (!(m_PositionQueue[i].Customers[j].Controller.GetStateMachine().CurrentState is CustomerTauntState))
                            {
                                m_PositionQueue[i].Customers[j].StartCoroutine(m_PositionQueue[i].Customers[j].ResetEmoticon());
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same update as UpdatePatienceSpeed, but limited to positions within SURROUNDED of the given
    /// one and without the troll and speed-4 stop. The index stays 0 when the position is not
    /// found. Example: a fight at index 5 affects indices 2 through 8.
    /// </summary>
    public void UpdatePatienceFight(float newTimeSpeed, QueuePosition position)
    {
        int index = 0;

        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            if (m_PositionQueue[i] == position)
            {
                index = i;
                break;
            }
        }

        for (int i = 0; i < m_PositionQueue.Count; i++)
        {
            if (m_PositionQueue[i].Customers.Count > 0 && (i <= index + SURROUNDED && i >= index - SURROUNDED))
            {
                for (int j = 0; j < m_PositionQueue[i].Customers.Count; j++)
                {
                    if (m_PositionQueue[i].Customers[j] && m_PositionQueue[i].Customers[j].Controller.GetStateMachine().IsInStableState && !m_PositionQueue[i].Customers[j].Controller.GetStateMachine().IsFighting)
                    {
                        m_PositionQueue[i].Customers[j].TimeSpeed = newTimeSpeed;
                        if (newTimeSpeed != NORMAL_SPEED)
                        {
                            m_PositionQueue[i].Customers[j].SetTaunt();
                        }
                        else
                        {
                            if (!(m_PositionQueue[i].Customers[j].Controller.GetStateMachine().CurrentState is CustomerTauntState))
                            {
                                m_PositionQueue[i].Customers[j].StartCoroutine(m_PositionQueue[i].Customers[j].ResetEmoticon());
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion


    /// <summary>
    /// Debug helper that subtracts time from the patience matching each active customer's state:
    /// idle patience, taunt patience or troubled patience. Customers in other states are left
    /// alone.
    /// </summary>
    public void ReduceTimeDebug(float time = 10)
    {
        for (int i = 0; i < m_ActiveCustomers.Count; i++)
        {
            if (m_ActiveCustomers[i].IsActive)
            {
                if (m_ActiveCustomers[i].Controller.GetStateMachine().CurrentState is CustomerIdleState)
                {
                    m_ActiveCustomers[i].CurrentPatience -= time;
                }
                else if (m_ActiveCustomers[i].Controller.GetStateMachine().CurrentState is CustomerTauntState)
                {
                    m_ActiveCustomers[i].CurrentTauntPatience -= time;
                }
                else if (m_ActiveCustomers[i].Controller.GetStateMachine().CurrentState is CustomerTroubledState)
                {
                    m_ActiveCustomers[i].CurrentTroubledPatience -= time;
                }
            }
        }
    }

    /// <summary>
    /// Runs the selection reaction for m_SelectedCustomer. A special customer is removed from the
    /// fight queue and starts its special OnSelect coroutine. A normal one calls OnSelect on its
    /// current state, and on its partner's state as well when it is a FIGHT pair. The customer
    /// argument is used only when nothing is selected: it becomes the selection, input is locked,
    /// and a special one is handled the same way.
    /// </summary>
    void OnSelect(Customer customer = null)
    {
        if (m_SelectedCustomer != null)
        {
            if (m_SelectedCustomer.SpecialAction != null)
            {
                if (m_FightQueue.Contains(m_SelectedCustomer))
                {
                    m_FightQueue.Remove(m_SelectedCustomer);
                }

                m_SelectedCustomer.StartCoroutine(m_SelectedCustomer.SpecialAction.OnSelect());
            }
            else
            {
                m_SelectedCustomer.Controller.GetStateMachine().CurrentState.OnSelect();
                if (m_SelectedCustomer.CustomerType == Customer.eCustomerType.FIGHT && m_SelectedCustomer.Group != null
                    && m_SelectedCustomer.Group.Count > 0 && m_SelectedCustomer.Group[0] != null)
                {
                    m_SelectedCustomer.Group[0].Controller.GetStateMachine().CurrentState.OnSelect();
                }
            }
        }
        else if (customer != null)
        {
            m_SelectedCustomer = customer;
            InputManager.Instance.Locked();
            if (m_SelectedCustomer.SpecialAction != null)
            {
                if (m_FightQueue.Contains(m_SelectedCustomer))
                {
                    m_FightQueue.Remove(m_SelectedCustomer);
                }

                m_SelectedCustomer.StartCoroutine(m_SelectedCustomer.SpecialAction.OnSelect());
            }
            Debug.Log("customer == null");
        }
        else
        {
            Debug.Log("customer == null null del todo");
        }
    }

    /// <summary>
    /// Asks an idle, non-special customer for documentation through its state, passing false.
    /// </summary>
    void DeliverDocuments(Customer customer)
    {
        if (customer.Controller.GetStateMachine().CurrentState is CustomerIdleState && customer.SpecialAction == null)
        {
            customer.Controller.GetStateMachine().CurrentState.AskDocumentation(false);
        }

    }


    /// <summary>
    /// Crea el customer savior, lo mueve a su posición y lo vincula al acompañante
    /// </summary>
    /// <param name="customer"></param>
    /// <returns></returns>
    public IEnumerator Savior(string customer)
    {
        // Creates a special customer from Customers/SPECIAL plus the given name at SaviorPos,
        // gives it the selected customer's queue position, and links the two as a COUPLE in each
        // other's Group. After the new customer walks in, the pair is drawn and
        // ChangeSelectedCustomer is started for the same selected customer with couple set. A
        // selection must exist before this runs.
        Customer savior = CreateCustomer();
        savior.Controller.ScriptableCustomer = LoadManager.Instance.LoadCustomer("Customers/SPECIAL/" + customer, true, false, false);
        savior.Controller.LoadSprite();
        savior.name = "Savior";
        savior.transform.position = SaviorPos.position;
        savior.InitialPos = SaviorPos.position;
        savior.CurrentPosition = m_SelectedCustomer.CurrentPosition;
        m_SelectedCustomer.Group.Add(savior);
        savior.Group.Add(m_SelectedCustomer);
        savior.CustomerType = Customer.eCustomerType.COUPLE;
        m_SelectedCustomer.CustomerType = Customer.eCustomerType.COUPLE;
        savior.Controller.SetAnimator();
        yield return savior.StartCoroutine(savior.MoveToNextPosition(true));
        LoadCoupleUI(m_SelectedCustomer);
        StartCoroutine(ChangeSelectedCustomer(m_SelectedCustomer, true));
    }

    public IEnumerator Stabber(Customer customer)
    {
        // Creates the stabber special customer at the car's position with z set to -80, gives it
        // the target's queue position and walks it there before storing it in stabberCustomer; it
        // is not linked into any group.
        Customer stabber = CreateCustomer();
        stabber.Controller.ScriptableCustomer = LoadManager.Instance.LoadCustomer("Customers/SPECIAL/EVENT_SIC2STABBER", true, false, false);
        stabber.Controller.LoadSprite();
        stabber.Controller.SetAnimator();
        stabber.name = "Stabber";
        Vector3 posAux = CarManager.Instance.transform.position;

        posAux.z = -80;
        stabber.transform.position = posAux;
        stabber.InitialPos = posAux;
        stabber.CurrentPosition = customer.CurrentPosition;

        yield return stabber.StartCoroutine(stabber.MoveToNextPosition(true));
        stabberCustomer = stabber;

    }

    public IEnumerator GunfireEnter(bool lizIsOut)
    {
        // When lizIsOut is true, it clears both canvases, sends the selected customer to leave,
        // waits 2.5 s and grants the trophy; in every case the car then moves in as the FIREGUN
        // type.
        if (lizIsOut)
        {
            StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
            yield return StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
            SelectedCustomer.Controller.GetStateMachine().ChangeState(SelectedCustomer.Controller, new CustomerLeaveState());
            yield return new WaitForSeconds(2.5f);
            TrophyManager.Instance.GainTrophy(TrophyManager.eTrophy.SAVE_LIZ);
        }

        CarManager.Instance.MoveCar(CarManager.eType.FIREGUN, null);
    }

    public IEnumerator GunfireAction()
    {
        // Closes both canvases, fires the car's gun and makes every queued customer except the
        // EVENT_106 special bend down. It plays the sound, starts the fade to black 0.3 s later,
        // and after another 4 s ends the day through LevelManager.
        StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
        yield return StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));
        CarManager.Instance.ActiveFiregun();

        for (int i = 0; i < PositionQueue.Count; i++)
        {
            for (int j = 0; j < PositionQueue[i].Customers.Count; j++)
            {

                Customer customer = PositionQueue[i].Customers[j];
                if (customer.SpecialAction == null || customer.SpecialAction.Event.EventID != "EVENT_106")
                {
                    StartCoroutine(BendDown(customer));
                }
            }
        }
        AudioManager.Instance.PlayFX(AudioManager.FXSounds.FIREGUN);
        yield return new WaitForSeconds(0.3f);
        BlackFadeManager.Instance.StartCoroutine(BlackFadeManager.Instance.FadeBlack(true, string.Empty, false, false));
        yield return new WaitForSeconds(4f);
        LevelManager.Instance.StartCoroutine(LevelManager.Instance.EndDay(false, false));
    }


    IEnumerator BendDown(Customer custom)
    {
        // The random 0 to 0.5 s delay staggers the bend animations.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.5f));
        custom.Controller.Animator.SetBool("bendDown", true);
    }

    public IEnumerator Liz()
    {
        // Scripted entry for the first loaded event. The door opens and a SINGLE customer, built
        // from that event's customer name, is created at EnterPos with a SpecialLeave action. The
        // event list is then cleared, so CanTriggerEvent finds nothing more. The selection is
        // dropped, input locked, the clipboard blocked and the UI rebuilt for this customer before
        // OnSelect. The coroutine ends only when the SpecialLeave reports Done.
        CameraManager.Instance.Door.OpenDoor(null);
        Customer Liz = CreateCustomer();
        Liz.Controller.ScriptableCustomer = LoadManager.Instance.LoadCustomer("Customers/SPECIAL/" + Events[0].Customer, true, false, false);
        Liz.Controller.LoadSprite();
        Liz.name = "Liz";
        Liz.transform.position = EnterPos.position;
        Liz.InitialPos = EnterPos.position;
        Liz.CustomerType = Customer.eCustomerType.SINGLE;
        Liz.Controller.SetAnimator();
        Liz.SpecialAction = new SpecialLeave();
        Liz.SpecialAction.Init(Liz, Events[0]);
        Events.Clear();
        Liz.Controller.GetStateMachine().ChangeState(Liz.Controller, new CustomerIdleState());
        SelectedCustomer = null;
        InputManager.Instance.Locked();
        CanvasManager.Instance.BlockClipboard = true;
        CanvasManager.Instance.ChangeCanvasColor(false);
        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
        changeSpritesCustomerUI(Liz);
        SelectedCustomer = Liz;
        DialogueManager.Instance.DialogueUIRequestDonnie.Clear();
        CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
        OnSelect(Liz);
        while (!((SpecialLeave)Liz.SpecialAction).Done)
        {
            yield return null;
        }
    }
    #region HelpCustomerMethods

    /// <summary>
    /// Instantiates the customer prefab and names it after the current pool size. The special
    /// customers made by Savior, Stabber and Liz are not added to m_Customers, so ClickableQueue
    /// and GetaRival never reach them.
    /// </summary>
    public Customer CreateCustomer()
    {
        GameObject aux = Instantiate(m_customerPrefabSprite);
        aux.name = "Customer" + m_Customers.Count;
        return aux.GetComponent<Customer>();
    }
    /// <summary>
    /// Removes and returns the first tutorial; the list must not be empty.
    /// </summary>
    public LevelManager.Tutorial GetTutorial()
    {
        LevelManager.Tutorial copyTutorial = m_Tutorials[0];
        m_Tutorials.Remove(copyTutorial);
        return copyTutorial;
    }

    /// <summary>
    /// Returns the next due event, removing it from m_Events, or null. An event is due when its
    /// Time lies between 0 and the current level time, or is exactly -100. A due event whose appear
    /// rule fails is dropped from both lists and the call returns null without checking later
    /// events; for EVENT_102, its referenced events are scheduled through NextEvent first. Events
    /// with Time -1 that are not LEAVE events are returned when they name a customer.
    /// </summary>
    public LevelManager.Event CanTriggerEvent()
    {

        for (int i = 0; i < m_Events.Count; i++)
        {
            if ((m_Events[i].Time <= LevelManager.Instance.CurrentTime && m_Events[i].Time >= 0) || (m_Events[i].Time == -100))
            {
                if (m_Events[i].AppearReference != string.Empty && !CanAppear(m_Events[i]))
                {
                    if (m_Events[i].EventID == "EVENT_102")
                    {
                        for (int j = 0; j < m_Events[i].ReferenceEvent.Count; j++)
                        {
                            NextEvent(m_Events[i].ReferenceEvent[j]);
                        }
                        
                    }
                    ObligatoryEvents.Remove(m_Events[i]);
                    m_Events.Remove(m_Events[i]);
                    
                    return null;
                }


                if (m_Events[i].Time == 0 || m_Events[i].Time == -100)
                {
                    LevelManager.Event eventAux = m_Events[i];
                    m_Events.Remove(m_Events[i]);

                    return eventAux;
                }

                LevelManager.Event eventAux2 = m_Events[i];
                m_Events.Remove(m_Events[i]);
                
                return eventAux2;
            }
            if (m_Events[i].Time == -1 && m_Events[i].SpecialEvent != LevelManager.eEventType.LEAVE)
            {
                // The initial tutorial is taken from Tutorials[0] before the customer check, so it
                // is set even when no event is returned.
                LevelManager.Instance.InitialTutorial = Tutorials[0];
                if (m_Events[i].Customer != string.Empty)
                {
                    LevelManager.Event eventAux = m_Events[i];
                    m_Events.Remove(m_Events[i]);

                    return eventAux;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Decides whether an event may appear. Four fixed references use their own helper rules, and
    /// an empty reference always passes. Any other reference passes when a saved timeline event or
    /// a session timeline event has that name together with the choice the event asks for in
    /// AppearAction.
    /// </summary>
    public bool CanAppear(LevelManager.Event evento)
    {
        if (evento.AppearReference == "MUG")
        {
            return MugAppear(evento.EventID);
        }
        if (evento.AppearReference == "REVENGE")
        {
            return RevengeAppear();
        }
        if (evento.AppearReference == "BITCH_1")
        {
            return BitchAppear(1);
        }
        if (evento.AppearReference == "BITCH_2")
        {
            return BitchAppear(2);
        }
        if (evento.AppearReference == string.Empty)
        {
            return true;
        }
        for (int i = 0; i < SaveLoadData.Instance.CurrentTimeLine.Count; i++)
        {
            for (int j = 0; j < SaveLoadData.Instance.CurrentTimeLine[i].TimeLineEvents.Count; j++)
            {
                if (SaveLoadData.Instance.CurrentTimeLine[i].TimeLineEvents[j].EventName == evento.AppearReference &&
                       SaveLoadData.Instance.CurrentTimeLine[i].TimeLineEvents[j].Choice == evento.AppearAction)
                {
                    return true;
                }
            }
        }
        for (int i = 0; i < StatManager.Instance.SessionStats.TimeLineEvents.Count; i++)
        {

            if (StatManager.Instance.SessionStats.TimeLineEvents[i].EventName == evento.AppearReference &&
                StatManager.Instance.SessionStats.TimeLineEvents[i].Choice == evento.AppearAction)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// For EVENT_79, the event appears unless the EVENT_125 choice was BAD. For any other id,
    /// EVENT_124 and EVENT_125 must have no BAD choice and must not both be NULL; when that fails,
    /// EVENT_127 and EVENT_110 are scheduled through NextEvent instead.
    /// </summary>
    bool MugAppear(string eventID)
    {
        List<string> events = new List<string>();
        if (eventID == "EVENT_79")
        {
            events.Add("EVENT_125");
            return !(LevelManager.Instance.GetReferenceChoice(events) == LevelManager.eChoice.BAD);
        }
        else
        {
            events.Add("EVENT_124");
            LevelManager.eChoice result1 = LevelManager.Instance.GetReferenceChoice(events);
            events.Clear();
            events.Add("EVENT_125");
            LevelManager.eChoice result2 = LevelManager.Instance.GetReferenceChoice(events);

            if (result1 == LevelManager.eChoice.BAD || result2 == LevelManager.eChoice.BAD)
            {
                NextEvent("EVENT_127");
                NextEvent("EVENT_110");
                return false;
            }
            if (result1 == LevelManager.eChoice.NULL && result2 == LevelManager.eChoice.NULL)
            {
                NextEvent("EVENT_127");
                NextEvent("EVENT_110");
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Appears only when both the RECORDING and REVENGE references resolved to GOOD.
    /// </summary>
    bool RevengeAppear()
    {
        List<string> events = new List<string>();
        events.Add("RECORDING");
        LevelManager.eChoice result1 = LevelManager.Instance.GetReferenceChoice(events);
        events.Clear();
        events.Add("REVENGE");
        LevelManager.eChoice result2 = LevelManager.Instance.GetReferenceChoice(events);

        return result1 == LevelManager.eChoice.GOOD && result2 == LevelManager.eChoice.GOOD;
    }
    /// <summary>
    /// Index 1 needs EVENT_39 and EVENT_41 to be GOOD; any other index needs the index 1 rule plus
    /// EVENT_126 being GOOD.
    /// </summary>
    bool BitchAppear(int index)
    {
        List<string> events = new List<string>();
        if (index == 1)
        {
            events.Add("EVENT_39");
            LevelManager.eChoice result1 = LevelManager.Instance.GetReferenceChoice(events);
            events.Clear();
            events.Add("EVENT_41");
            LevelManager.eChoice result2 = LevelManager.Instance.GetReferenceChoice(events);

            return (result1 == LevelManager.eChoice.GOOD && result2 == LevelManager.eChoice.GOOD);
        }
        else
        {
            events.Add("EVENT_126");
            LevelManager.eChoice result2 = LevelManager.Instance.GetReferenceChoice(events);
            return (BitchAppear(1) && result2 == LevelManager.eChoice.GOOD);
        }
    }
    public bool IsSpecialTutorialCustomer()
    {
        return (SelectedCustomer != null && SelectedCustomer.SpecialAction != null && SelectedCustomer.SpecialAction is SpecialTutorial);
    }
    public bool IsSpecialCustomer()
    {
        return (SelectedCustomer != null && SelectedCustomer.SpecialAction != null);
    }

    /// <summary>
    /// Turns a matching event with a negative Time into an absolute time: the current time,
    /// truncated to an int, plus the magnitude, capped at 30 below the day length. Example: at time
    /// 100.7, a Time of -20 becomes 120, and with a day of 140 it is capped at 110. Events with
    /// zero or positive Time are left unchanged.
    /// </summary>
    public void NextEvent(string eventName)
    {
        for (int i = 0; i < m_Events.Count; i++)
        {
            if (m_Events[i].EventID == eventName)
            {
                if (m_Events[i].Time < 0)
                {
                    m_Events[i].Time = (int)LevelManager.Instance.CurrentTime + (-1 * m_Events[i].Time);
                    if (m_Events[i].Time >= LevelManager.Instance.CurrentLevel.m_DayTime - 30)
                    {
                        m_Events[i].Time = LevelManager.Instance.CurrentLevel.m_DayTime - 30;
                    }

                }
            }
        }
    }

    #endregion
    #region Options
    public void ActiveSelectorWindow(string questionKey, string[] optionKeys, DialogueManager.DialogueActive target)
    {
        StartCoroutine(CanvasManager.Instance.ActiveSelectorWindow(questionKey, optionKeys, target));
    }

    public void DeactiveSelectorWindow()
    {
        StartCoroutine(CanvasManager.Instance.DeactiveSelectorWindow());
    }

    #endregion
    #region FightMethods

    public void AddFightQueue(Customer newFighter)
    {
        if (!m_FightQueue.Contains(newFighter))
        {
            m_FightQueue.Add(newFighter);
        }
        else
        {
            Debug.Log("Este customer ya está en la cola de peleas");
        }
    }

    public bool CanFightAgainstPlayer
    {
        // The player can be challenged only while no fighter is queued.
        get { return m_FightQueue.Count == 0; }
    }

    public bool HasCustomerFighter(Customer cust)
    {
        return m_FightQueue.Contains(cust);
    }

    public bool CanSpawnGroup
    {
        // False while any customer at any position is of GROUP type, so only one group is queued
        // at a time.
        get
        {
            for (int i = 0; i < PositionQueue.Count; i++)
            {
                for (int j = 0; j < PositionQueue[i].Customers.Count; j++)
                {
                    if (PositionQueue[i].Customers[j].CustomerType == Customer.eCustomerType.GROUP)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Pops the first queued fighter. A customer fighting the player has its fight animation set.
    /// That customer, or any special customer, has its coroutines stopped, walks to the player
    /// unless it is a COUPLE, and is returned. Any other customer goes back to the end of the queue
    /// and null is returned, so a single call never loops.
    /// </summary>
    public Customer GetFightQueue()
    {
        if (m_FightQueue.Count > 0)
        {
            Customer customer = m_FightQueue[0];
            m_FightQueue.Remove(customer);
            if (customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
            {
                customer.Controller.Animator.SetBool("fight", true);
            }
            

            if (customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer ||
                customer.SpecialAction != null)
            {
                customer.StopAllCoroutines();
                if (customer.CustomerType != Customer.eCustomerType.COUPLE)
                {
                    customer.StartCoroutine(customer.MoveToPlayer());
                }

                return customer;
            }
            else
            {
                Debug.LogError("NO DEBERIA DE PASAR " + customer);
                m_FightQueue.Add(customer);
            }
        }

        return null;
    }

    public void Removefight(Customer customer)
    {
        m_FightQueue.Remove(customer);
    }

    /// <summary>
    /// Finds the first pool customer that can start a fight with the given one, or returns null
    /// when the level forbids fights. The rival must be active, unselected, stable and not
    /// fighting; a different SINGLE of the same gender; of one of the given customer's enemy
    /// sub-social classes; and not already in its Fights. Neither of the two may have a special
    /// action.
    /// </summary>
    public Customer GetaRival(Customer customer)
    {
        if (!LevelManager.Instance.CurrentLevel.m_CanFight)
        {
            return null;
        }

        for (int i = 0; i < m_Customers.Count; i++)
        {
            if (m_Customers[i].IsActive && !m_Customers[i].Selected && m_Customers[i].Controller.GetStateMachine().IsInStableState && !m_Customers[i].Controller.GetStateMachine().IsFighting &&
                customer != m_Customers[i] && m_Customers[i].CustomerType == Customer.eCustomerType.SINGLE && customer.Enemies != null &&
                customer.Enemies.Contains(m_Customers[i].SubSocialClass) && SelectedCustomer != m_Customers[i] && customer.SpecialAction == null &&
                m_Customers[i].SpecialAction==null && !customer.Fights.Contains(m_Customers[i]) && customer.Gender == m_Customers[i].Gender && customer.Enemies.Contains(m_Customers[i].SubSocialClass))
            {
                return m_Customers[i];
            }
        }


        return null;
    }

    #endregion
    void Update()
    {
        
    }
}
