/*
 * Runs a scripted door-event conversation for the selected customer and turns each player action
 * into dialogue, customer state changes, button and input locking, and timeline entries chosen per
 * event ID. OnSelect runs the full sequence once per selection: it splits the event's DialogueKey
 * into a base key and a trailing digit, picks a variant key from earlier choices or saved flags,
 * and plays the lines. The action overrides all pass through the shared Dialogue coroutine. Couple
 * customers, whose partner sits in Group[0], play multi-speaker lines keyed by
 * getCoupleDialogueIndex. OptionSelected plays the numbered follow-up lines of a selector choice
 * and then sends the customer in or out, with DialogueManager.LastIndex as the running line
 * counter.
 */
using System.Collections;
using UnityEngine;
public class SpecialDialogue : Special
{
    /***************************************************/
    private bool m_Couple;
    /// <summary>
    /// Trailing digit of the event's DialogueKey, parsed in OnSelect. Variant keys append index
    /// plus an offset to m_DialogueKey, and getCoupleDialogueIndex uses it for EVENT_116.
    /// OptionSelected and the EVENT_17 hit branch declare locals that hide this field.
    /// </summary>
    private int index;
    /// <summary>
    /// The event's DialogueKey with its last character removed. Appending a number gives a sibling
    /// key, e.g. "KEY_1" gives "KEY_", and index + 1 then gives "KEY_2".
    /// </summary>
    private string m_DialogueKey = string.Empty;
    /// <summary>
    /// Infix put into the option dialogue keys built by OptionSelected. It stays empty until a
    /// selector activates. OnSelect sets it to "_OPT_", and the IN case of Dialogue sets it to
    /// "_IN_OPT_", since the enum name is used.
    /// </summary>
    private string m_ExtrakeyOption = string.Empty;
    /// <summary>
    /// Cleared when a couple enters in EVENT_17 or EVENT_52, so later calls to OnSelect leave the
    /// action buttons hidden.
    /// </summary>
    private bool flagActiveButtons = true;
    /// <summary>
    /// The first call, while Selected is false, plays the whole event. Each later call only shows
    /// the action buttons again. Single customers in EVENT_17, EVENT_116 and EVENT_52 skip this,
    /// and so does any event once flagActiveButtons is false.
    /// </summary>
    public override IEnumerator OnSelect()
    {
        // Read on every call, including repeat calls, so the else branch checks the current
        // selection's customer type.
        m_Customer = GameManager.Instance.SelectedCustomer;
        if (!Selected)
        {
            Selected = true;
            //Bug fix
            if (Event.EventID == "EVENT_116") GameManager.Instance.CoupleFinish = false;

            m_DialogueKey = m_Event.DialogueKey;
            // Input and buttons stay locked while the event's lines play. The IN and OUT outcomes
            // below, or later handlers, unlock them again.
            InputManager.Instance.Locked();
            CanvasManager.Instance.SetActiveButtons(false);
            // Precondition: DialogueKey must be non-empty and end in a digit, otherwise the
            // indexing or Convert.ToInt32 throws. Only one character is read, so "KEY_3" gives
            // index 3.
            index = System.Convert.ToInt32(Event.DialogueKey[Event.DialogueKey.Length - 1].ToString());

            // Only the local base key loses the digit. Event.DialogueKey keeps it until a branch
            // below replaces it with a variant.
            m_DialogueKey = m_DialogueKey.Remove(m_DialogueKey.Length - 1);

            //First we play dialoge
            if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
            {
                m_Couple = true;
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.COUNT));
            }
            //Check selector
            else if (Event.EventID == "EVENT_121")
            {
                // EVENT_121 picks its variant from two saved flags, e.g. index 1 with Torres false
                // and Support true gives base + "2". With both flags true no branch matches, and
                // the key keeps its original digit.
                if (!SaveLoadData.Instance.Torres && SaveLoadData.Instance.Support) Event.DialogueKey = m_DialogueKey + (index + 1);
                else if (!SaveLoadData.Instance.Torres && !SaveLoadData.Instance.Support) Event.DialogueKey = m_DialogueKey + (index + 2);
                else if (SaveLoadData.Instance.Torres && !SaveLoadData.Instance.Support) Event.DialogueKey = m_DialogueKey + (index + 3);
            }
            else
            {
                // Events with reference events branch on the combined outcome of those earlier
                // events. The choice is read before EVENT_102 queues the references below.
                if (Event.ReferenceEvent.Count > 0)
                {
                    LevelManager.eChoice referenceChoice = LevelManager.Instance.GetReferenceChoice(Event.ReferenceEvent);
                    if (Event.EventID == "EVENT_102")
                    {
                        // EVENT_102 queues every referenced event through NextEvent, whatever the
                        // reference choice is.
                        for (int i = 0; i < Event.ReferenceEvent.Count; i++)
                        {
                            GameManager.Instance.NextEvent(Event.ReferenceEvent[i]);
                        }
                    }

                    // A BAD reference outcome switches to the next variant key, e.g. "KEY_1"
                    // becomes "KEY_2". EVENT_109 and EVENT_63 also change what follows the
                    // dialogue.
                    if (referenceChoice == LevelManager.eChoice.BAD)
                    {
                        Event.DialogueKey = m_DialogueKey + (index + 1);
                        if (Event.EventID == "EVENT_109")
                        {
                            Event.NextAction = CustomerState.Action.IN;
                        }
                        else if (Event.EventID == "EVENT_63")
                        {
                            Event.Selector = true;
                        }
                    }
                    else
                    {
                        // EVENT_76 takes the next variant on any outcome that is not GOOD. BAD was
                        // handled above, so this covers the remaining choices.
                        if (Event.EventID == "EVENT_76" && referenceChoice != LevelManager.eChoice.GOOD) Event.DialogueKey = m_DialogueKey + (index + 1);

                        // Overriding NextAction here changes which outcome branch runs after the
                        // dialogue, below.
                        if (Event.EventID == "EVENT_98")
                        {
                            Event.NextAction = CustomerState.Action.COUNT;
                        }
                        else if (Event.EventID == "EVENT_75")
                        {
                            Event.NextAction = CustomerState.Action.MEDIATE;
                        }
                    }
                }
            }
            //Then we play action dialogues
            yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.COUNT));
            if (Event.EventID == "EVENT_57" || Event.EventID == "EVENT_76" || Event.EventID == "EVENT_93")
            {
                // All three events set CheckVinnieTeens to their ID. EVENT_93 alone leaves
                // LevelManager disabled.
                if (Event.EventID != "EVENT_93") LevelManager.Instance.enabled = true;
                RulesManager.Instance.CheckVinnieTeens = Event.EventID;
            }
            //We act acording to the result
            if (Event.NextAction == CustomerState.Action.OUT)
            {
                // When a couple has its group set, both members leave. Otherwise only the selected
                // customer does.
                if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE && m_Customer.NotNullGroup)
                {
                    m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerLeaveState());
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                }
                else m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                // If the event lists OUT among its DonnieActions, the right panel is cleared
                // without waiting while the left panel switches. The "DONNIE" lines then play from
                // LastIndex, and afterwards the left panel is hidden.
                if (Event.DonnieActions.Contains(CustomerState.Action.OUT))
                {
                    CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                    yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                    yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT, LevelManager.eChoice.NULL, DialogueManager.Instance.LastIndex, "DONNIE", string.Empty));
                    yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));
                }
                //def
                if (Event.EventID == "EVENT_83" || Event.EventID == "EVENT_14" || Event.EventID == "EVENT_121" ||
                    Event.EventID == "EVENT_37" || Event.EventID == "EVENT_107" || Event.EventID == "EVENT_97" ||
                    Event.EventID == "EVENT_92")
                {
                    LevelManager.Instance.enabled = true;
                }
                // The selection is cleared only on the OUT outcome. IN and MEDIATE keep the
                // customer selected.
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
            else if (Event.NextAction == CustomerState.Action.IN)
            {
                // On IN the customer walks in, then the canvas is deactivated and input unlocked,
                // so play resumes.
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
                InputManager.Instance.Unlocked();
            }
            else if (Event.NextAction == CustomerState.Action.MEDIATE)
            {
                // MEDIATE leaves the customer fighting the player. OnMediate then checks for that
                // state.
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            }
            else if (m_Event.Selector)
            {
                // The selector opens at the last spoken line. If it activates, option keys get the
                // "_OPT_" infix that OptionSelected reads.
                if (ActivateSelector(DialogueManager.Instance.LastIndex, CustomerState.Action.COUNT))
                {
                    m_ExtrakeyOption = "_OPT_";
                }
            }

            // CoupleFinish is set true at the end of every first-call path. EVENT_116 resets it to
            // false at the start.
            GameManager.Instance.CoupleFinish = true;

        }
        else
        {
            // The three nested checks hide the buttons only for single customers in EVENT_17,
            // EVENT_116 or EVENT_52. Couples in those events still get them, subject to
            // flagActiveButtons.
            if (Event.EventID != "EVENT_17" || m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
            {
                if (Event.EventID != "EVENT_116" || m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
                {
                    if (Event.EventID != "EVENT_52" || m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
                    {
                        if (flagActiveButtons) CanvasManager.Instance.SetActiveButtons(true);
                    }
                }
            }
        }

    }
    /// <summary>
    /// Entry request: all the logic runs in the IN case of Dialogue.
    /// </summary>
    public override IEnumerator OnEnterClick()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.IN));
    }
    public override IEnumerator OnMediate()
    {
        // When the mediation ends in leaving, a fighting customer is set idle before the mediate
        // lines start.
        if (Event.MedLeave && m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerIdleState());
        }
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.MEDIATE));
        // The mediate button is disabled after one use, whatever the outcome.
        CanvasManager.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
        // A MedLeave event ends the encounter. The customer leaves and the selection is cleared.
        if (Event.MedLeave)
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            GameManager.Instance.SetSelectedCustomer(null, true);
        }
    }
    /// <summary>
    /// Exit request: handled by the OUT case of Dialogue.
    /// </summary>
    public override IEnumerator OnExitClick()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.OUT));
    }
    /// <summary>
    /// Document request: handled by the DOC case of Dialogue.
    /// </summary>
    public override IEnumerator OnDoc()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.DOC));
    }
    /// <summary>
    /// Hit request: handled by the HIT case of Dialogue, which also applies penalties.
    /// </summary>
    public override IEnumerator OnHit()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.HIT));
    }
    /// <summary>
    /// Handles the player's pick in a selector. It stores the option, records event-specific
    /// timeline outcomes, and finds out from which keys exist whether the option ends with the
    /// customer leaving, entering, or the talk going on. Then it plays the numbered follow-up lines
    /// and acts on that result.
    /// </summary>
    public override IEnumerator OptionSelected(int option)
    {
        // The clipboard block is lifted as soon as an option is chosen.
        CanvasManager.Instance.BlockClipboard = false;
        string[] keys = new string[2];
        // This local hides the field. Follow-up lines start one past the last line already spoken.
        int index = DialogueManager.Instance.LastIndex + 1;
        int pos = -1;

        // The option is stored under the event ID before any branching, so every event records it.
        GameManager.Instance.SetOptReference(Event.EventID, option);

        if (Event.EventID == "EVENT_61")
        {
            // EVENT_61 counts option 1 as GOOD. Any other option is BAD and also queues EVENT_64.
            AddToTimeLine(CustomerState.Action.COUNT, option == 1 ? LevelManager.eChoice.GOOD : LevelManager.eChoice.BAD);
            if (option != 1)
            {
                GameManager.Instance.NextEvent("EVENT_64");
            }
        }
        else if (Event.EventID == "EVENT_79" || Event.EventID == "EVENT_108")
        {
            // These two events use the opposite mapping: option 1 is BAD and queues EVENT_82 and
            // EVENT_110. Other options are GOOD and queue nothing.
            AddToTimeLine(CustomerState.Action.COUNT, option == 1 ? LevelManager.eChoice.BAD : LevelManager.eChoice.GOOD);
            if (option == 1)
            {
                GameManager.Instance.NextEvent("EVENT_82");
                GameManager.Instance.NextEvent("EVENT_110");
            }
        }
        else if (Event.EventID == "EVENT_44")
        {
            // The result is GOOD if the referenced events already ended GOOD or the player picks
            // option 2. Otherwise it is BAD. Both entries are tagged with "EVENT_44".
            if (LevelManager.Instance.GetReferenceChoice(Event.ReferenceEvent) == LevelManager.eChoice.GOOD || option == 2)
            {
                AddToTimeLine(CustomerState.Action.COUNT, LevelManager.eChoice.GOOD, "EVENT_44");
            }
            else
            {
                AddToTimeLine(CustomerState.Action.COUNT, LevelManager.eChoice.BAD, "EVENT_44");
            }

        }
        else if (Event.EventID == "EVENT_39")
        {
            AddToTimeLine(CustomerState.Action.COUNT, option == 1 ? LevelManager.eChoice.BAD : LevelManager.eChoice.GOOD);
        }
        else if (Event.EventID == "EVENT_98")
        {
            // For EVENT_98 only option 3 adds no BAD entry. No GOOD entry is written for any
            // option.
            if (option != 3)
            {
                AddToTimeLine(CustomerState.Action.COUNT, LevelManager.eChoice.BAD);
            }
        }
        else if (Event.EventID == "EVENT_101")
        {
            // Same rule as EVENT_44, tagged with "EVENT_101".
            if (LevelManager.Instance.GetReferenceChoice(Event.ReferenceEvent) == LevelManager.eChoice.GOOD || option == 2)
            {
                AddToTimeLine(CustomerState.Action.COUNT, LevelManager.eChoice.GOOD, "EVENT_101");
            }
            else
            {
                AddToTimeLine(CustomerState.Action.COUNT, LevelManager.eChoice.BAD, "EVENT_101");
            }
        }
        //Option Index reference
        string aux = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER"
                    + m_ExtrakeyOption + option + "_OUT";
        // Four key shapes are probed in order, only at the first follow-up index. The first one
        // that exists sets the outcome suffix: "_OUT" for either speaker order, then "_IN". The
        // probe uses m_Event.DialogueKey, which still has its trailing digit. Example: key "K_2",
        // index 5, infix "_OPT_", option 1 probes "K_2_5_WARREN_CUSTOMER_OPT_1_OUT" first.
        if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
        {
            aux = "_OUT";
        }
        else
        {
            aux = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN"
                    + m_ExtrakeyOption + option + "_OUT";
            if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
            {
                aux = "_OUT";
            }
            else
            {
                aux = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER"
                        + m_ExtrakeyOption + option + "_IN";
                if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
                {
                    aux = "_IN";
                }
                else
                {
                    aux = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN"
                        + m_ExtrakeyOption + option + "_IN";
                    if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
                    {
                        aux = "_IN";
                    }
                    else
                    {
                        // If none of the four keys exists, aux stays empty. The lines then have no
                        // suffix, and the talk goes on with another selector below.
                        aux = string.Empty;
                    }
                }

            }
        }
        // Plays consecutive lines until an index has no key in either speaker order. Example:
        // lines found at 5 and 6 but not 7 leave index at 7.
        while (true)
        {
            //Reset flag
            pos = -1;

            // keys[0] is shown as the player's line and keys[1] as the customer's line. If both
            // exist, the player's version wins.
            keys[0] = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + aux;
            keys[1] = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + aux;
            //Search spoken keys
            string text = string.Empty;
            for (int i = 0; i < keys.Length; i++)
            {
                text = LanguageManager.Instance.GetText(keys[i]);
                if (!text.Contains(LanguageManager.BAD_KEY))
                {
                    pos = i;
                    break;
                }
            }
            //If no dialogue founded
            if (pos == -1)
            {
                break;
            }

            //Dialogue found
            if (pos == 0) DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, keys[pos], "-1");
            else DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, keys[pos], "-1");
            //Raise Index
            index++;

        }
        // LastIndex becomes the first index with no line, so later dialogue, including the DONNIE
        // lines below, continues from there.
        DialogueManager.Instance.LastIndex = index;

        while (DialogueManager.Instance.IsActiveDialogueUINotDonnie) yield return null;
        if (aux == "_OUT")
        {
            if (Event.EventID == "EVENT_104")
            {
                // EVENT_104 records MEDIATE/GOOD for option 2 and IN/BAD for any other option.
                // Other events record OUT with the event's OnExit value.
                AddToTimeLine(option == 2 ? CustomerState.Action.MEDIATE : CustomerState.Action.IN, option == 2 ? LevelManager.eChoice.GOOD : LevelManager.eChoice.BAD);
            }
            else
            {
                AddToTimeLine(CustomerState.Action.OUT, Event.OnExit);
            }
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            // The DONNIE follow-up gets "_OPT_" plus the option as an extra key part, so each
            // option can have its own closing lines. The selection is cleared whether or not those
            // lines exist.
            if (Event.DonnieActions.Contains(CustomerState.Action.OUT))
            {
                CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.OUT, LevelManager.eChoice.NULL, DialogueManager.Instance.LastIndex, "DONNIE", "_OPT_" + option));
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
            else
            {
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
        }
        else if (aux == "_IN")
        {
            if (Event.EventID == "EVENT_24")
            {
                // EVENT_24 counts only option 1 as GOOD. Other events record the event's OnEnter
                // value.
                AddToTimeLine(CustomerState.Action.IN, option == 1 ? LevelManager.eChoice.GOOD : LevelManager.eChoice.BAD);
            }
            else
            {
                AddToTimeLine(CustomerState.Action.IN, Event.OnEnter);
            }
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
            if (Event.DonnieActions.Contains(CustomerState.Action.IN))
            {
                CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.IN, LevelManager.eChoice.NULL, DialogueManager.Instance.LastIndex, "DONNIE", "_OPT_" + option));
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
            else
            {
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
        }
        else
        {
            //Raise Index
            if (!ActivateSelector(++DialogueManager.Instance.LastIndex, CustomerState.Action.COUNT))
            {
                if (DialogueManager.Instance.LastIndex != 12 && Event.EventID == "EVENT_18")
                {
                    InputManager.Instance.Unlocked();
                }
                CanvasManager.Instance.SetActiveButtons(true);
            }
        }

        //If custmer go to others events
        if (Event.EventID == "EVENT_79" || Event.EventID == "EVENT_108" || Event.EventID == "EVENT_61")
        {
            // These events turn LevelManager back on after any option, including the ones that
            // make the customer leave.
            LevelManager.Instance.enabled = true;
        }
    }
    /// <summary>
    /// Shared handler for every player action. Buttons are hidden first, and each case decides
    /// whether to show them again. Single customers first hear the event's lines for the action
    /// from index 0. Couples skip that step, and the cases play multi-speaker lines keyed by
    /// getCoupleDialogueIndex.
    /// </summary>
    private IEnumerator Dialogue(CustomerState.Action action)
    {


        CanvasManager.Instance.SetActiveButtons(false);
        if (!m_Couple)
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, action, LevelManager.eChoice.NULL, 0, "NO"));
        }

        switch (action)
        {
            case (CustomerState.Action.IN):
                bool activeSelector = false;
                if (m_Event.Selector)
                {
                    // The selector is tried at the last spoken line. When it opens, the customer
                    // does not enter yet; entry waits for OptionSelected.
                    activeSelector = ActivateSelector(DialogueManager.Instance.LastIndex, action);
                }

                if (Event.CanEnter)
                {
                    if (!activeSelector)
                    {
                        CanvasManager.Instance.SetActiveButtons(false);
                        if (m_Couple)
                        {
                            // In EVENT_17 and EVENT_52 both members enter together. Buttons then
                            // stay hidden for the rest of this selection, because
                            // flagActiveButtons is cleared.
                            if (Event.EventID == "EVENT_17" || Event.EventID == "EVENT_52")
                            {
                                flagActiveButtons = false;
                                yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.IN));
                                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                                m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerEnterDiscoState());
                                GameManager.Instance.SetSelectedCustomer(null, true);
                            }
                            else
                            {
                                yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.IN));
                                // Later actions in this encounter use the member-specific variant
                                // key.
                                m_Event.DialogueKey = m_DialogueKey + getCoupleDialogueIndex();
                                // The first member of a couple to be let in waits at the door.
                                // When the second one is let in, both enter and the selection is
                                // cleared.
                                if (m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor)
                                {
                                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                                    m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerEnterDiscoState());
                                    yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(action));
                                    GameManager.Instance.SetSelectedCustomer(null, true);
                                }
                                else m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerWaitDoor());
                            }
                        }
                        else
                        {
                            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                            yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(action));
                            // A single customer enters, the DONNIE follow-up plays, and the
                            // selection is cleared.
                            GameManager.Instance.SetSelectedCustomer(null, false);
                        }
                    }
                    else
                    {
                        // The option keys for this entry selector get "_IN_OPT_", e.g.
                        // "K_2_5_WARREN_CUSTOMER_IN_OPT_1_OUT".
                        m_ExtrakeyOption = "_" + action.ToString() + "_OPT_";
                    }
                }
                else if (!Event.CanEnter && Event.EventID == "EVENT_98")
                {
                    // EVENT_98 treats a refused entry as leaving: the customer leaves and the
                    // selection is cleared.
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                    GameManager.Instance.SetSelectedCustomer(null, true);
                }
                else
                {
                    // Entry is refused but the encounter goes on. Couples play their refusal
                    // lines, and the buttons come back.
                    if (m_Couple)
                    {
                        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.IN));
                    }
                    CanvasManager.Instance.SetActiveButtons(true);
                }
                // Every IN path records the event's OnEnter value, including refusals and open
                // selectors.
                AddToTimeLine(action, Event.OnEnter);
                break;
            case (CustomerState.Action.OUT):
                if (Event.CanExit)
                {
                    if (m_Couple)
                    {
                        // If the partner is already waiting at the door, only the selected member
                        // leaves. If not, the partner also leaves, but only in EVENT_17 and
                        // EVENT_52.
                        if (m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor)
                        {
                            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.OUT));
                            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                        }
                        else
                        {
                            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.OUT));
                            if (Event.EventID == "EVENT_17" || Event.EventID == "EVENT_52")
                            {
                                m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerLeaveState());
                            }
                            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                        }
                    }
                    else
                    {
                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                    }
                    // Every allowed exit plays the DONNIE follow-up, deactivates the canvas and
                    // unlocks input.
                    yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(action));
                    yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
                    InputManager.Instance.Unlocked();
                }
                else
                {
                    // The exit is refused. Couples play their refusal lines and the buttons come
                    // back.
                    if (m_Couple)
                    {
                        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.OUT));
                    }
                    CanvasManager.Instance.SetActiveButtons(true);
                }
                AddToTimeLine(action, Event.OnExit);
                break;
            case (CustomerState.Action.DOC):
                // EVENT_114 accepts a document even without Doc when the saved Torres flag is
                // false. SendDocument starts on the customer and is not awaited.
                if (Event.Doc || (Event.EventID == "EVENT_114" && !SaveLoadData.Instance.Torres))
                {
                    if (m_Couple)
                    {
                        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.DOC));
                        m_Event.DialogueKey = m_DialogueKey + getCoupleDialogueIndex();
                    }
                    yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(action));
                    m_Customer.StartCoroutine(m_Customer.SendDocument());
                }
                else if (!Event.Doc && Event.EventID == "EVENT_98") yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.DOC, LevelManager.eChoice.NULL, 0, "NO"));
                else if (m_Couple)
                {
                    yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.DOC));
                }
                // Every DOC path shows the buttons again, whether or not the document was
                // accepted.
                CanvasManager.Instance.SetActiveButtons(true);
                break;
            case (CustomerState.Action.MEDIATE):
                if (m_Couple)
                {
                    yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.MEDIATE));
                    m_Event.DialogueKey = m_DialogueKey + getCoupleDialogueIndex();
                }
                // EVENT_48 ends the encounter on mediation. The selection is set to null directly,
                // but the DONNIE lines and the button reset below still run.
                if (Event.EventID == "EVENT_48")
                {
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                    yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
                    GameManager.Instance.SelectedCustomer = null;
                    InputManager.Instance.Unlocked();
                }
                yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(action));
                CanvasManager.Instance.SetActiveButtons(true);
                break;
            case (CustomerState.Action.HIT):
                if (m_Couple)
                {
                    Customer partner = null;
                    if (m_Customer.NotNullGroup) partner = m_Customer.Group[0];
                    m_Event.DialogueKey = m_DialogueKey + getCoupleDialogueIndex();
                    // If the partner waits at the door, the hit member leaves and both become
                    // SINGLE. The partner takes over as m_Customer and the selection, says its OUT
                    // lines from LastIndex + 1, then leaves too.
                    if (partner != null && partner.Controller.GetStateMachine().CurrentState is CustomerWaitDoor)
                    {
                        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
                        partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerIdleState());
                        m_Customer.CustomerType = Customer.eCustomerType.SINGLE;
                        partner.CustomerType = Customer.eCustomerType.SINGLE;
                        GameManager.Instance.SetSelectedCustomer(partner, false);
                        m_Customer = partner;
                        yield return partner.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.OUT
                            , LevelManager.eChoice.NULL, ++DialogueManager.Instance.LastIndex, "NO"));
                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                        CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                        InputManager.Instance.hitflag = false;
                    }
                    else if (Event.EventID == "EVENT_17")
                    {
                        // This local hides the field. For EVENT_17 it is 2 or 3, depending on
                        // which member is selected.
                        int index = getCoupleDialogueIndex();
                        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
                        partner.BreakCoupleFight();
                        m_Customer.BreakCoupleFight();
                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
                        GameManager.Instance.SetSelectedCustomer(partner, false);
                        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + index, CustomerState.Action.HIT));
                        CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                        partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerLeaveState());
                        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                        InputManager.Instance.hitflag = false;
                    }
                    else if (Event.EventID == "EVENT_116" && m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
                    {
                        Event.DialogueKey = m_DialogueKey + getCoupleDialogueIndex();
                        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
                        CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                        yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(action));
                        InputManager.Instance.hitflag = false;
                    }
                    else
                    {
                        // Default couple hit: the hit lines and animation play, the fight is
                        // broken up for both, and the hit member leaves. The partner is then
                        // selected and speaks its OUT lines from LastIndex + 1.
                        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.HIT));
                        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
                        if (Event.EventID == "EVENT_116")
                        {
                            // EVENT_116 also fades out the music and resets the fight animation
                            // flags on both customer panels.
                            AudioManager.Instance.StartCoroutine(AudioManager.Instance.CrossFadeMusic(null, true));
                            CameraManager.Instance.customerAloneLeftUI.CurrentCustomer.DeactiveLipsVinnie();
                        }
                        partner.BreakCoupleFight();
                        m_Customer.BreakCoupleFight();
                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());

                        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                        if (Event.EventID == "EVENT_116")
                        {
                            CameraManager.Instance.customerAloneLeftUI.Animator.SetBool("vinnieVictim", false);
                            CameraManager.Instance.customerAloneLeftUI.Animator.SetTrigger("reset");
                            CameraManager.Instance.customerRightUI.Animator.SetBool("vinnieAssault", false);
                            CameraManager.Instance.customerRightUI.Animator.SetTrigger("reset");
                        }
                        yield return null;
                        GameManager.Instance.SetSelectedCustomer(partner, false);
                        CanvasManager.Instance.SetActiveButtons(false);
                        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.OUT
                            , LevelManager.eChoice.NULL, ++DialogueManager.Instance.LastIndex, "NO"));

                        if (Event.EventID == "EVENT_116")
                        {
                            // In EVENT_116 the partner's identity decides the ending. EVENT_VINNIE
                            // slips into the club. Any other partner sets the HIT_VINNIE game over
                            // and starts fighting the player.
                            if (partner.Controller.ScriptableCustomer.name == "EVENT_VINNIE")
                            {
                                //Scape happens
                                partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerEnterDiscoState());
                                GameManager.Instance.SetSelectedCustomer(null, true);
                            }
                            else
                            {
                                //Game OVER
                                LoadManager.Instance.GameOver = CinematicManager.eGameOver.HIT_VINNIE;
                                partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerFightVSPlayer());
                                CanvasManager.Instance.SetActiveButtons(true);
                            }
                        }
                        else if (Event.EventID == "EVENT_52")
                        {
                            partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerLeaveState());
                            GameManager.Instance.SetSelectedCustomer(null, true);
                        }
                        InputManager.Instance.hitflag = false;
                    }
                }
                else
                {
                    // A single customer records the event's OnHit value, plays the hit animation
                    // in full, then leaves.
                    AddToTimeLine(action, Event.OnHit);
                    //Start coroutine to get hit form customer 
                    yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
                    InputManager.Instance.hitflag = false;
                }
                // Every hit path except EVENT_116 ends the encounter the same way: DONNIE lines,
                // input unlocked, selection cleared, canvas deactivated.
                if (Event.EventID != "EVENT_116")
                {
                    yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(action));
                    InputManager.Instance.Unlocked();
                    GameManager.Instance.SelectedCustomer = null;
                    yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
                    InputManager.Instance.hitflag = false;
                }
                // These events add a fixed money penalty on every hit path, couple or single.
                if (Event.EventID == "EVENT_39" || Event.EventID == "EVENT_63" || Event.EventID == "EVENT_102")
                {
                    StatManager.Instance.SessionStats.SessionPenaltyMoney += 100u;
                    InputManager.Instance.hitflag = false;
                }
                break;
            default:
                // This case covers COUNT from OnSelect. Buttons come back unless a selector is
                // pending, and EVENT_24 shows them even with a selector.
                if (!Event.Selector)
                {
                    CanvasManager.Instance.SetActiveButtons(true);
                }
                else
                {
                    if (Event.EventID == "EVENT_24") CanvasManager.Instance.SetActiveButtons(true);
                }
                break;
        }
    }

    /***************************************************/
    private int getCoupleDialogueIndex()
    {
        if (Event.EventID == "EVENT_52")
        {
            if (m_Customer.Controller.ScriptableCustomer.name == "EVENT_BACH4") return 2;
            else return 3;
        }
        if (Event.EventID == "EVENT_17")
        {
            if (m_Customer.Controller.ScriptableCustomer.name == "EVENT_9A") return 2;
            else return 3;
        }
        if (Event.EventID == "EVENT_116")
        {
            if (m_Customer.Controller.ScriptableCustomer.name == "EVENT_VINNIE") return index + 2;
            else if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer) return index + 3;
            else return index + 1;
        }

        // From here on Group[0] is read, so the group check has to come first.
        if (!m_Customer.NotNullGroup) return index;

        if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerIdleState && m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerIdleState)
        {
            // Contains is a substring test, so names such as "EVENT_9A" or "EVENT_90" also give 2.
            if (m_Customer.Controller.ScriptableCustomer.name.Contains("EVENT_9")) return 2;
            else return 3;
        }
        else
        {
            if (!(m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerIdleState) && m_Customer.Group[0].Controller.ScriptableCustomer.name.Contains("EVENT_9")) return 5;
            else return 4;
        }
    }
}
