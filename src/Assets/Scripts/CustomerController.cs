/*
 * Sets up one on-screen customer and fills its Customer data from a loaded
 * ScriptableObjectCustomer asset. Init makes one position/sprite rig per prefab, stacks the
 * customer in depth and creates the state machine. LoadSprite then calls LoadPrefab, which picks
 * the asset through one of five paths: group event, couple extra, random pool, queued fixed name,
 * or the customer's own event. It then derives the drunk, armed, bag, ID, ticket, student card and
 * bribe flags from the asset, the event and the current level's settings, and picks the matching
 * rig. SetAnimator, StartAnimation and DoSpecialIdle drive the chosen rig's Animator.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CustomerController : BaseController {
    /// <summary>
    /// Percent chance, out of 100, of drawing from the MEDIUM age folder instead of YOUNG or OLD
    /// for random customers; 50 gives an even split.
    /// </summary>
    private const int PERCENTAGE_MEDIUM_BEFORE_NY = 50;
    private const int PERCENTAGE_MEDIUM_AFTER_NY = 50;
    /// <summary>
    /// Depth step between customers: Init subtracts this once per customer already counted.
    /// </summary>
    private const float OFFSET_CUSTOMER = 0.2f;
    /// <summary>
    /// Age 20 is legal only on a New Year level; below 20 it is never legal. So 19 is always
    /// BadAge, 20 is BadAge off New Year, and 21 never is.
    /// </summary>
    private const int AGE_LEGAL_ON_NEW_YEAR = 20;

    public Customer m_Customer;
    public Sprite m_Brightness;

    /// <summary>
    /// Order matters: Init keeps it, and LoadPrefab expects male normal, male skinny and male other
    /// constitution at 0–2, then the same three for female at 3–5.
    /// </summary>
    public GameObject[] PositionsCustomerRefPrefabs;
    public PositionsCustomerRef[] m_PositionsCustomerRef;
    public PositionsCustomerRef CurrentCustomerRef;

    /// <summary>
    /// Row 0 holds sober walks and row 1 drunk walks. Within a row, columns 0–2 are male and 3–5
    /// female, each in Normal, Fat, Skinny order.
    /// </summary>
    private static readonly int[,] AnimationHashName = new int[, ]
    {
        {Animator.StringToHash("Walk_Male_Normal"),
            Animator.StringToHash("Walk_Male_Fat"),
            Animator.StringToHash("Walk_Male_Skinny"),
            Animator.StringToHash("Walk_Female_Normal"),
            Animator.StringToHash("Walk_Female_Fat"),
            Animator.StringToHash("Walk_Female_Skinny")},
        {Animator.StringToHash("Walk_Drunk_Male_Normal"),
            Animator.StringToHash("Walk_Drunk_Male_Fat"),
            Animator.StringToHash("Walk_Drunk_Male_Skinny"),
            Animator.StringToHash("Walk_Drunk_Female_Normal"),
            Animator.StringToHash("Walk_Drunk_Female_Fat"),
            Animator.StringToHash("Walk_Drunk_Female_Skinny")}
    };
    
    public ScriptableObjectCustomer ScriptableCustomer {
        get {
            return m_ScriptableCustomer;
        }
        set {
            m_ScriptableCustomer = value;
        }
    }

    private ScriptableObjectCustomer m_ScriptableCustomer;

    public override StateMachine GetStateMachine() {
        return m_StateMachine;
    }

    /**Customer is in a fighting state**/
    public bool isAngry { 
        get {
            return m_StateMachine.CurrentState is CustomerFightVSEnemy || m_StateMachine.CurrentState is CustomerFightVSPlayer;
        }
    }

    /** Gets the Animator hash to use. **/
    public int HashName {
        get {
            return AnimationHashName[m_Customer.Drunk ? 1 : 0, (m_Customer.Gender == Customer.eGender.MALE ? 0 : 3) + (int) m_Customer.Constitution];
        }
    }

    public Animator Animator;

    private float m_TimeSoundOverCustomer;
    private const float TIME_WAIT_SOUND_OVER_CUSTOMER = 0.7f;


    /// <summary>
    /// Must run before LoadPrefab, which indexes m_PositionsCustomerRef. Each rig is instantiated
    /// under this object with its lip Animator and helper turned off, its sprites gathered and
    /// every renderer given the default material.
    /// </summary>
    public void Init() {
        m_PositionsCustomerRef = new PositionsCustomerRef[this.PositionsCustomerRefPrefabs.Length];
        for(int i = 0; i < PositionsCustomerRefPrefabs.Length; i++) {
            m_PositionsCustomerRef[i] = Instantiate<PositionsCustomerRef>(PositionsCustomerRefPrefabs[i].GetComponent<PositionsCustomerRef>());
            m_PositionsCustomerRef[i].transform.SetParent(this.transform, false);
            m_PositionsCustomerRef[i].lips.GetComponent<Animator>().enabled = false;
            m_PositionsCustomerRef[i].lips.GetComponent<HelperAnimatorLips>().enabled = false;
            m_PositionsCustomerRef[i].GetSprites();

            for(int j = 0; j < m_PositionsCustomerRef[i].Renderer.Length; j++) {
                m_PositionsCustomerRef[i].Renderer[j].material = InputManager.Instance.m_Default;
            }
        }

        // Uses the shared GameManager counter before raising it, so customers get z 4.0, 3.8, 3.6…
        // in creation order. The third customer (counter 2) gets 4 − 2 × 0.2 = 3.6.
        Vector3 auxPos = this.transform.localPosition;
        auxPos.z = 4f - (GameManager.Instance.m_NumCustomer * OFFSET_CUSTOMER);
        this.transform.localPosition = auxPos;
        GameManager.Instance.m_NumCustomer++;
        m_StateMachine = new CustomerStateMachine();
    }

    /// <summary>
    /// Coroutine. The random 0.1–1 s delay and 0.8–1.2 speed keep customers started together from
    /// moving in step. It then starts the extra-idle loop. Needs Animator set by SetAnimator.
    /// </summary>
    public IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(Random.Range(0.1f, 1f));
        Animator.SetBool("ini", true);
        Animator.speed = Random.Range(0.8f, 1.2f);
        StartCoroutine(DoSpecialIdle());
    }

    /// <summary>
    /// Chooses m_ScriptableCustomer, then fills m_Customer's flags from it, the event and the
    /// level. Branches are tested in order: full group with an event, couple with an extra
    /// customer, random customer, queued fixed customer, and otherwise the customer's own event.
    /// When the random pool is empty it stops the Customer's coroutines and returns early, leaving
    /// CurrentCustomerRef unchanged and m_ScriptableCustomer null.
    /// </summary>
    public void LoadPrefab()
    {
        // Group branch: every member of the full waiting group takes its asset from the first
        // member's event.
        if (m_Customer.CustomerType == Customer.eCustomerType.GROUP &&
            GameManager.Instance.IsFullGroup() &&
            GameManager.Instance.WaitingForGroup[0].SpecialAction != null)
        {
            // j counts members already holding an asset before this one, plus this one, to tell
            // when the whole group has loaded.
            int j = 0;
            for (int i = 0; i < GameManager.Instance.WaitingForGroup.Count; i++)
            {
                // Only loads once for this controller. A member whose asset is already set only
                // adds to j.
                if (GameManager.Instance.WaitingForGroup[i].Controller == this && 
                    GameManager.Instance.WaitingForGroup[i].Controller.m_ScriptableCustomer == null)
                {
                    j++;
                    // The leader (index 0) gets Event.Customer, and member i gets
                    // CustomerGroup[i-1]. In every branch, a name containing "/" is used as a full
                    // path, and any other name is looked up under Customers/SPECIAL/.
                    if (i == 0)
                    {
                        if(GameManager.Instance.WaitingForGroup[0].SpecialAction.Event.Customer.Contains("/"))
                        {
                            m_ScriptableCustomer = LoadManager.Instance.LoadCustomer(GameManager.Instance.WaitingForGroup[0].SpecialAction.Event.Customer, true);
                        }
                        else
                        {
                            m_ScriptableCustomer = LoadManager.Instance.LoadCustomer("Customers/SPECIAL/" + GameManager.Instance.WaitingForGroup[0].SpecialAction.Event.Customer, true);
                        }
                    }
                    else
                    {
                        if(GameManager.Instance.WaitingForGroup[0].SpecialAction.Event.CustomerGroup[i-1].Contains("/"))
                        {
                            m_ScriptableCustomer = LoadManager.Instance.LoadCustomer(GameManager.Instance.WaitingForGroup[0].SpecialAction.Event.CustomerGroup[i-1], true);
                        }
                        else
                        {
                            m_ScriptableCustomer = LoadManager.Instance.LoadCustomer("Customers/SPECIAL/" + GameManager.Instance.WaitingForGroup[0].SpecialAction.Event.CustomerGroup[i-1], true);
                        }
                    }

                    break;
                }
                else if (GameManager.Instance.WaitingForGroup[i].Controller.m_ScriptableCustomer != null)
                {
                    j++;
                }
            }
            // With two CustomerGroup names the group has three members. When the third loads, j
            // reaches 2 + 1 = 3, and the waiting list is cleared so the next group starts fresh.
            if (j == GameManager.Instance.WaitingForGroup[0].SpecialAction.Event.CustomerGroup.Count+1)
            {
                // For a tutorial action, every member is first given the leader's SpecialAction.
                if (GameManager.Instance.WaitingForGroup[0].SpecialAction is SpecialTutorial)
                {
                    for (int i = 0; i < GameManager.Instance.WaitingForGroup.Count; i++)
                    {
                        GameManager.Instance.WaitingForGroup[i].SpecialAction = GameManager.Instance.WaitingForGroup[0].SpecialAction;
                    }
                }
                GameManager.Instance.WaitingForGroup.Clear();
            }

            // Same age test as AGE_LEGAL_ON_NEW_YEAR describes, repeated after each branch's load.
            if (m_ScriptableCustomer.m_Age < AGE_LEGAL_ON_NEW_YEAR || (m_ScriptableCustomer.m_Age == AGE_LEGAL_ON_NEW_YEAR && !LevelManager.Instance.CurrentLevel.m_NewYear))
            {
                m_Customer.BadAge = true;
            }
            else
            {
                m_Customer.BadAge = false;
            }
            // Uses the last entry of the event's Armed and Bag lists. An Armed id above 3 sets
            // Armed and a Bag id above 7 sets Bag, and the raw id is kept either way. Example: a
            // last Armed entry of 5 gives Armed true and IdArmed 5, while 3 gives Armed false and
            // IdArmed 3.
            m_Customer.Armed = m_Customer.SpecialAction.Event.Armed[m_Customer.SpecialAction.Event.Armed.Count - 1] > 3 ? true : false;
            m_Customer.IdArmed = m_Customer.SpecialAction.Event.Armed[m_Customer.SpecialAction.Event.Armed.Count - 1];
            m_Customer.Bag = m_Customer.SpecialAction.Event.Bag[m_Customer.SpecialAction.Event.Bag.Count - 1] > 7 ? true : false;
            m_Customer.IdBag = m_Customer.SpecialAction.Event.Bag[m_Customer.SpecialAction.Event.Bag.Count - 1];
        }
        else if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE &&
            m_Customer.Group[0] != null && m_Customer.Group[0].SpecialAction != null &&
            m_Customer.Group[0].SpecialAction.Event.ExtraCustomer != string.Empty)
        {
            if(m_Customer.Group[0].SpecialAction.Event.ExtraCustomer.Contains("/"))
            {
                m_ScriptableCustomer = LoadManager.Instance.LoadCustomer(m_Customer.Group[0].SpecialAction.Event.ExtraCustomer, true);
            }
            else
            {
                m_ScriptableCustomer = LoadManager.Instance.LoadCustomer("Customers/SPECIAL/" + m_Customer.Group[0].SpecialAction.Event.ExtraCustomer, true);
            }
            m_Customer.SpecialAction = m_Customer.Group[0].SpecialAction;
            if (m_ScriptableCustomer.m_Age < AGE_LEGAL_ON_NEW_YEAR || (m_ScriptableCustomer.m_Age == AGE_LEGAL_ON_NEW_YEAR && !LevelManager.Instance.CurrentLevel.m_NewYear))
            {
                m_Customer.BadAge = true;
            }
            else
            {
                m_Customer.BadAge = false;
            }
            m_Customer.Armed = m_Customer.SpecialAction.Event.Armed[m_Customer.SpecialAction.Event.Armed.Count - 1] > 3 ? true : false;
            m_Customer.IdArmed = m_Customer.SpecialAction.Event.Armed[m_Customer.SpecialAction.Event.Armed.Count - 1];
            m_Customer.Bag = m_Customer.SpecialAction.Event.Bag[m_Customer.SpecialAction.Event.Bag.Count - 1] > 7 ? true : false;
            m_Customer.IdBag = m_Customer.SpecialAction.Event.Bag[m_Customer.SpecialAction.Event.Bag.Count - 1];
        }
        //Random customer
        else if (m_Customer.SpecialAction == null && GameManager.Instance.NextCustomer.Count == 0)
        {
            string customerPath = "Customers/" + m_Customer.Gender + "/" + m_Customer.Constitution + "/" + m_Customer.SubSocialClass + "/";

            // Underage customers: off New Year there is a 50% chance of MEDIUM, otherwise YOUNG.
            // On New Year it is always YOUNG.
            if (m_Customer.BadAge)
            {
                if (!LevelManager.Instance.CurrentLevel.m_NewYear && Random.Range(0, 100) < PERCENTAGE_MEDIUM_BEFORE_NY)
                {
                    customerPath = customerPath + "MEDIUM/";
                }
                else
                {
                    customerPath = customerPath + "YOUNG/";
                }
            }
            else
            {
                // Adults: on New Year there is a 50% chance of MEDIUM, otherwise OLD. Off New Year
                // it is always OLD. Random.Range(0, 100) yields 0–99, so values below 50 are 50 of
                // 100 cases.
                if (LevelManager.Instance.CurrentLevel.m_NewYear && Random.Range(0, 100) < PERCENTAGE_MEDIUM_AFTER_NY)
                {
                    customerPath = customerPath + "MEDIUM/";
                }
                else
                {
                    customerPath = customerPath + "OLD/";
                }
            }

            // An asset already assigned is kept, and then none of this block runs.
            if (this.m_ScriptableCustomer == null)
            {
                m_ScriptableCustomer = LoadManager.Instance.LoadCustomer(customerPath, false, false, m_Customer.CustomerType == Customer.eCustomerType.GROUP);
                if (this.m_ScriptableCustomer == null)
                {
                    Debug.Log(" Parche de que no quedan clientes ");
                    Debug.Log("STOP ALL COROUTINES ");
                    m_Customer.StopAllCoroutines();
                    return;
                }

                if (m_ScriptableCustomer.m_Age < AGE_LEGAL_ON_NEW_YEAR || (m_ScriptableCustomer.m_Age == AGE_LEGAL_ON_NEW_YEAR && !LevelManager.Instance.CurrentLevel.m_NewYear))
                {
                    m_Customer.BadAge = true;
                }
                else
                {
                    m_Customer.BadAge = false;
                }
                
                // The asset's social class and gender replace the ones used to build the path, and
                // the enemy list is rebuilt from that class.
                m_Customer.SubSocialClass = m_ScriptableCustomer.m_SocialClass;
                m_Customer.Gender = m_ScriptableCustomer.m_Gender;

                ScriptableObjectSocialClass m_CurrentSocialClass = LoadManager.Instance.LoadSocialClass(m_Customer.SubSocialClass);

                //Añadimos enemigos de la propia clase social del cliente a una lista
                m_Customer.Enemies.Clear();
                for (int i = 0; i < m_CurrentSocialClass.m_Enemies.Count; i++)
                {
                    m_Customer.Enemies.Add(m_CurrentSocialClass.m_Enemies[i]);
                }
            }
                
        }
        //Fixed customers
        else if (m_Customer.SpecialAction == null && GameManager.Instance.NextCustomer.Count > 0 && m_ScriptableCustomer == null)
        {
            
            if (GameManager.Instance.NextCustomer[0].Contains("/"))
            {
                m_ScriptableCustomer = LoadManager.Instance.LoadCustomer(GameManager.Instance.NextCustomer[0], true);
                
            }
            else
            {
                m_ScriptableCustomer = LoadManager.Instance.LoadCustomer("Customers/SPECIAL/" + GameManager.Instance.NextCustomer[0], true);
            }
            m_Customer.SpecialAction = GameManager.Instance.m_ActiveCustomers[0].SpecialAction;

            if (m_ScriptableCustomer.m_Age < AGE_LEGAL_ON_NEW_YEAR || (m_ScriptableCustomer.m_Age == AGE_LEGAL_ON_NEW_YEAR && !LevelManager.Instance.CurrentLevel.m_NewYear))
            {
                m_Customer.BadAge = true;
            }
            else
            {
                m_Customer.BadAge = false;
            }
            m_Customer.Armed = m_Customer.SpecialAction.Event.Armed[m_Customer.SpecialAction.Event.Armed.Count - 1] > 3 ? true : false;
            m_Customer.IdArmed = m_Customer.SpecialAction.Event.Armed[m_Customer.SpecialAction.Event.Armed.Count - 1];
            m_Customer.Bag = m_Customer.SpecialAction.Event.Bag[m_Customer.SpecialAction.Event.Bag.Count - 1] > 7 ? true : false;
            m_Customer.IdBag = m_Customer.SpecialAction.Event.Bag[m_Customer.SpecialAction.Event.Bag.Count - 1];

            GameManager.Instance.NextCustomer.RemoveAt(0);
        }

        else
        {
            // Remaining case: loads the name held by the customer's own event. Unlike the other
            // event branches, it uses the first entry of the Armed and Bag lists, not the last.
            if (m_Customer.SpecialAction.Event.Customer.Contains("/"))
            {
                m_ScriptableCustomer = LoadManager.Instance.LoadCustomer(m_Customer.SpecialAction.Event.Customer,true);
            }
            else
            {
                m_ScriptableCustomer = LoadManager.Instance.LoadCustomer("Customers/SPECIAL/" + m_Customer.SpecialAction.Event.Customer, true);
            }

            if (m_ScriptableCustomer.m_Age < AGE_LEGAL_ON_NEW_YEAR || (m_ScriptableCustomer.m_Age == AGE_LEGAL_ON_NEW_YEAR && !LevelManager.Instance.CurrentLevel.m_NewYear))
            {
                m_Customer.BadAge = true;
            }
            else
            {
                m_Customer.BadAge = false;
            }
            m_Customer.Armed = m_Customer.SpecialAction.Event.Armed[0] > 3 ? true : false;
            m_Customer.IdArmed = m_Customer.SpecialAction.Event.Armed[0];
            m_Customer.Bag = m_Customer.SpecialAction.Event.Bag[0] > 7 ? true : false;
            m_Customer.IdBag = m_Customer.SpecialAction.Event.Bag[0];
        }

        // Every branch that gets here has set m_ScriptableCustomer, and its social class overrides
        // any earlier one.
        m_Customer.SubSocialClass = m_ScriptableCustomer.m_SocialClass;

        // Event customers take Drunk from the event, except one hard-coded event/asset pair that
        // is forced sober. Other customers take it from the asset's WastedState, and any state
        // other than TRUE or FALSE leaves Drunk as it was.
        if (m_Customer.SpecialAction != null)
        {
            if (m_Customer.SpecialAction.Event.EventID == "EVENT_73" && m_Customer.Controller.ScriptableCustomer.name == "EVENT_RANDAL")
            {
                m_Customer.Drunk = false;
            }
            else
            {
                m_Customer.Drunk = m_Customer.SpecialAction.Event.Drunk;
            }
        }
        else
        {
            
            if (m_ScriptableCustomer.m_IsWasted == ScriptableObjectCustomer.WastedState.TRUE)
            {
                m_Customer.Drunk = true;
            }
            else if (m_ScriptableCustomer.m_IsWasted == ScriptableObjectCustomer.WastedState.FALSE)
            {
                m_Customer.Drunk = false;
            }
        }
        
        // A level drunk multiplier of zero or less forces non-event customers sober.
        if (m_Customer.SpecialAction == null && LevelManager.Instance.CurrentLevel.m_DrunkMultiplier <= 0)
        {
            m_Customer.Drunk = false;
        }

        m_Customer.IsMobster = m_ScriptableCustomer.m_IsMobster;

        // Only non-event customers use the asset's armed and bag states. Event customers keep the
        // values set from the event lists above. IdArmed and IdBag change only when the state is
        // TRUE, and a level multiplier of zero or less removes the item.
        if (m_Customer.SpecialAction == null)
        {
            if(m_ScriptableCustomer.m_Armed == ScriptableObjectCustomer.ArmedState.TRUE)
            {
                m_Customer.Armed = true;
                m_Customer.IdArmed = m_ScriptableCustomer.m_IdArmed;
            }
            else if(m_ScriptableCustomer.m_Armed == ScriptableObjectCustomer.ArmedState.FALSE)
            {
                m_Customer.Armed = false;
            }
            if(LevelManager.Instance.CurrentLevel.m_ArmedMultiplier <= 0)
            {
                m_Customer.Armed = false;
            }

            if(m_ScriptableCustomer.m_Bag == ScriptableObjectCustomer.BagState.TRUE)
            {
                m_Customer.Bag = true;
                m_Customer.IdBag = m_ScriptableCustomer.m_IdBag;
            }
            else if (m_ScriptableCustomer.m_Bag == ScriptableObjectCustomer.BagState.FALSE)
            {
                m_Customer.Bag = false;
            }
            if (m_Customer.SpecialAction == null && LevelManager.Instance.CurrentLevel.m_BagMultiplier <= 0)
            { 
                    m_Customer.Bag = false;
            }
        }
        // Both ID flags start false, and only an underage customer can carry a faulty ID. At most
        // one of FakeID and FakePhoto ends true.
        m_Customer.FakePhoto = false;
        m_Customer.FakeID = false;
        if (m_Customer.BadAge)
        {
            if (m_ScriptableCustomer.m_IsGoodId == ScriptableObjectCustomer.IdState.TRUE)
            {
                m_Customer.FakeID = false;
                m_Customer.FakePhoto = false;
            }
            else if (m_ScriptableCustomer.m_IsGoodId == ScriptableObjectCustomer.IdState.OTHER)
            {
                m_Customer.FakeID = false;
                m_Customer.FakePhoto = true;
                if (m_Customer.SpecialAction == null && LevelManager.Instance.CurrentLevel.m_FakePhoto <= 0)
                { 
                    m_Customer.FakeID = false;
                    m_Customer.FakePhoto = false;
                }
            }
            else if (m_ScriptableCustomer.m_IsGoodId == ScriptableObjectCustomer.IdState.FAKE)
            {
                m_Customer.FakeID = true;
                m_Customer.FakePhoto = false;
                if (m_Customer.SpecialAction == null && LevelManager.Instance.CurrentLevel.m_FakeID <= 0)
                { 
                    m_Customer.FakeID = false;
                    m_Customer.FakePhoto = false;
                }
            }
        }
        else
        {
            m_Customer.FakeID = false;
            m_Customer.FakePhoto = false;
        }

        //Ticket
        m_Customer.FakeTicket = false;
        m_Customer.TicketOtherDay = false;
        // Tickets matter only when the level's m_Ticket is positive. BadTicket is not reset first,
        // so a TicketState matching none of these cases keeps its previous value.
        if(LevelManager.Instance.CurrentLevel.m_Ticket > 0)
        {
            if(m_ScriptableCustomer.m_IsGoodTicket==ScriptableObjectCustomer.TicketState.TRUE)
            {
                m_Customer.BadTicket = false;
                m_Customer.FakeTicket = false;
                m_Customer.TicketOtherDay = false;
            }else if (m_ScriptableCustomer.m_IsGoodTicket == ScriptableObjectCustomer.TicketState.NOT_HAVE)
            {
                m_Customer.BadTicket = true;
                m_Customer.FakeTicket = false;
                m_Customer.TicketOtherDay = false;
            }
            else if (m_ScriptableCustomer.m_IsGoodTicket == ScriptableObjectCustomer.TicketState.OTHER)
            {
                m_Customer.BadTicket = true;
                m_Customer.FakeTicket = false;
                m_Customer.TicketOtherDay = true;
                if (m_Customer.SpecialAction == null && LevelManager.Instance.CurrentLevel.m_OtherDayTicket <= 0)
                {
                    m_Customer.BadTicket = true;
                    m_Customer.FakeTicket = false;
                    m_Customer.TicketOtherDay = false;
                }
            }
            else if (m_ScriptableCustomer.m_IsGoodTicket == ScriptableObjectCustomer.TicketState.FAKE)
            {
                m_Customer.BadTicket = true;
                m_Customer.FakeTicket = true;
                m_Customer.TicketOtherDay = false;
                if (m_Customer.SpecialAction == null && LevelManager.Instance.CurrentLevel.m_FakeTicket <= 0)
                {
                    m_Customer.BadTicket = true;
                    m_Customer.FakeTicket = false;
                    m_Customer.TicketOtherDay = false;
                }
            }
        }
        else
        {
            m_Customer.BadTicket = false;
            m_Customer.FakeTicket = false;
            m_Customer.TicketOtherDay = false;
        }

        //Student Card
        m_Customer.FakeStudentCard = false;
        if (LevelManager.Instance.CurrentLevel.m_StudentCard)
        {
            if (m_ScriptableCustomer.m_IsGoodStudentCard== ScriptableObjectCustomer.StudentCardState.TRUE)
            {
                m_Customer.BadStudentCard = false;
                m_Customer.FakeStudentCard = false;
            }
            else if (m_ScriptableCustomer.m_IsGoodStudentCard == ScriptableObjectCustomer.StudentCardState.NOT_HAVE)
            {
                m_Customer.BadStudentCard = true;
                m_Customer.FakeStudentCard = false;
            }
            else if (m_ScriptableCustomer.m_IsGoodStudentCard == ScriptableObjectCustomer.StudentCardState.OTHER)
            {
                m_Customer.BadStudentCard = true;
                m_Customer.FakeStudentCard = true;
                if (m_Customer.SpecialAction == null && LevelManager.Instance.CurrentLevel.m_OtherStudentCard <= 0)
                {
                    m_Customer.BadStudentCard = false;
                    m_Customer.FakeStudentCard = false;
                }
            }
        }
        else
        {
            m_Customer.BadStudentCard = false;
            m_Customer.FakeStudentCard = false;
        }

        // Bribe follows the asset's tri-state. A level multiplier of zero or less removes it for
        // non-event customers, and couples never bribe, even in events.
        if (m_ScriptableCustomer.m_Brivery == ScriptableObjectCustomer.BriberyState.TRUE)
        {
            m_Customer.HasBribery = true;
        }
        else if(m_ScriptableCustomer.m_Brivery == ScriptableObjectCustomer.BriberyState.FALSE)
        {
            m_Customer.HasBribery = false;
        }
        if (m_Customer.SpecialAction == null && LevelManager.Instance.CurrentLevel.m_BriberyMultiplier <= 0)
        {
            m_Customer.HasBribery = false;
        }

        if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
        {
            //NO bribes with couples
            m_Customer.HasBribery = false;
        }

        // Special assets fix the body and class outright. LoadDocuments runs only after every flag
        // above is final.
        if (m_ScriptableCustomer.m_IsSpecial)
        {
            m_Customer.Gender = m_ScriptableCustomer.m_Gender;
            m_Customer.Constitution = m_ScriptableCustomer.m_Constitution;
            m_Customer.SubSocialClass = m_ScriptableCustomer.m_SocialClass;
        }
        m_Customer.LoadDocuments();

        //Assign prefab depending on the gender and constitution
        if (m_ScriptableCustomer.m_Gender == Customer.eGender.MALE)
        {
            if (m_ScriptableCustomer.m_Constitution == Customer.eConstitution.NORMAL)
            {
                CurrentCustomerRef = m_PositionsCustomerRef[0];
            }
            else if (m_ScriptableCustomer.m_Constitution == Customer.eConstitution.SKINNY)
            {
                CurrentCustomerRef = m_PositionsCustomerRef[1];
            }
            else
            {
                CurrentCustomerRef = m_PositionsCustomerRef[2];
            }
        }
        else
        {
            if (m_ScriptableCustomer.m_Constitution == Customer.eConstitution.NORMAL)
            {
                CurrentCustomerRef = m_PositionsCustomerRef[3];
            }
            else if (m_ScriptableCustomer.m_Constitution == Customer.eConstitution.SKINNY)
            {
                CurrentCustomerRef = m_PositionsCustomerRef[4];
            }
            else
            {
                CurrentCustomerRef = m_PositionsCustomerRef[5];
            }
        }

        // Reparents the chosen rig and resets its tint to white in case an earlier ChangeColor
        // left another colour.
        CurrentCustomerRef.transform.SetParent(this.transform);
        ChangeColor(Color.white);

        

    }

    /// <summary>
    /// Tints every sprite in the chosen rig's three sprite arrays. Needs CurrentCustomerRef set by
    /// LoadPrefab.
    /// </summary>
    public void ChangeColor(Color color)
    {
        for(int i = 0; i < CurrentCustomerRef.SpritesRef.Length; i++)
        {
            CurrentCustomerRef.SpritesRef[i].color = color;
        }

        for (int i = 0; i < CurrentCustomerRef.SpritesRefDualLeft.Length; i++)
        {
            CurrentCustomerRef.SpritesRefDualLeft[i].color = color;
        }

        for (int i = 0; i < CurrentCustomerRef.SpritesRefDualRight.Length; i++)
        {
            CurrentCustomerRef.SpritesRefDualRight[i].color = color;
        }
    }

    /// <summary>
    /// Must follow LoadPrefab, since it reads the Animator from the chosen rig. StartAnimation,
    /// DoSpecialIdle and the customer's states use this field.
    /// </summary>
    public void SetAnimator()
    {
        Animator = CurrentCustomerRef.GetComponent<Animator>();
    }

    /// <summary>
    /// Runs LoadPrefab, then skips all sprite work when no asset could be loaded, as happens when
    /// the random pool is empty.
    /// </summary>
    public void LoadSprite() {
        LoadPrefab();
        if(this.m_ScriptableCustomer!=null)
        {
            // One named asset is always given armed id 6, overriding what LoadPrefab set.
            if (this.ScriptableCustomer.name == "EVENT_SIC2STABBER")
            {
                this.m_Customer.Armed = true;
                this.m_Customer.IdArmed = 6;
            }
            var specialHair = PositionsCustomerRef.eSpecialHair.NONE;
            // Day 14 loads the CHRISTMASS hair variant and day 25 the ST_PATRICK variant. Any
            // other day uses NONE.
            if(LevelManager.Instance.CurrentLevel.m_DayID == 14)
            {
                specialHair = PositionsCustomerRef.eSpecialHair.CHRISTMASS;
            }
            else if (LevelManager.Instance.CurrentLevel.m_DayID == 25)
            {
                specialHair = PositionsCustomerRef.eSpecialHair.ST_PATRICK;
            }
            CurrentCustomerRef.LoadSprite(m_Customer, m_ScriptableCustomer, specialHair);
            SetOutlineActive(false);
        }
        
    }

	/// <summary>
	/// A negative x scale means flipped. The scale is negated only when its sign disagrees with the
	/// request, so repeated calls with the same value change nothing.
	/// </summary>
	public void FlipX(bool flip) {
		if( (transform.localScale.x > 0 && flip) || (transform.localScale.x < 0 && !flip )) {
			Vector3 aux = transform.localScale;
			aux.x *= -1;
			transform.localScale = aux;
		}
    }

    /// <summary>
    /// Negative x scale counts as facing right, so FlipX(true) makes this return true.
    /// </summary>
    public bool FacingRight()
    {
        return transform.localScale.x < 0;
    }

    /// <summary>
    /// While the customer is active, waits 4–10 s of level time, then plays a random extra idle
    /// (1–3, since the integer Random.Range excludes 4). It plays only when the customer is not
    /// moving and its state machine is stable. IsActive is checked only after each wait.
    /// </summary>
    public IEnumerator DoSpecialIdle()
    {
        float ret;
        while (m_Customer.IsActive)
        {
            ret = Random.Range(4f, 10f);
            yield return StartCoroutine(GameManager.Instance.LevelTimeWaitForSeconds(ret));
            if (!m_Customer.IsMoving && m_Customer.Controller.GetStateMachine().IsInStableState)
                Animator.SetInteger("extraIdle", Random.Range(1, 4));
        }
    }

    public void SetOutlineActive(bool active) {
        return;
    }
}
