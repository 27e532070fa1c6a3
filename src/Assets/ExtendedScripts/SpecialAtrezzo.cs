/*
 * Drives an event that can branch on its ID, on credits mode, on the event's flags and on the
 * customer's fight state, and can open an option selector. OnSelect plays the opening dialogue and
 * either moves the customer, starts a fight, opens the selector or enables the buttons. The button
 * handlers play their action dialogue before acting, and some rewrite the shared event's
 * DialogueKey so later dialogues use another variant. OptionSelected follows a selector choice: it
 * finds which reply lines exist, queues them, waits for them to finish, then lets the customer in
 * or sends it away.
 */
using System.Collections.Generic;
using System.Collections;

public class SpecialAtrezzo : Special
{
    /// <summary>
    /// Becomes "_OPT_" once OnSelect opens a selector, and is inserted between the speaker pair and
    /// the option number in the keys OptionSelected builds; while empty, the number follows the
    /// speaker pair directly.
    /// </summary>
    string m_ExtrakeyOption = string.Empty;

    public override IEnumerator OnSelect()
    {
        // Input is locked for credits mode, for event 170 and for selector events; the enter paths
        // unlock it later in the non-credits cases.
        if (GameManager.Instance.Credits || Event.EventID == "EVENT_170" || m_Event.Selector)
        {
            InputManager.Instance.Locked();
        }
        // The customer set by Init is replaced with the game's currently selected customer.
        m_Customer = GameManager.Instance.SelectedCustomer;
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT, LevelManager.eChoice.NULL, 0));
        if (Event.NextAction == CustomerState.Action.OUT)
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            GameManager.Instance.SetSelectedCustomer(null, true);
        }
        else if (Event.NextAction == CustomerState.Action.IN)
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
            GameManager.Instance.SetSelectedCustomer(null, true);
        }
        else if (Event.NextAction == CustomerState.Action.MEDIATE)
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            CanvasManager.Instance.SetActiveButtons(true);
        }
        else if (m_Event.Selector)
        {
            // The "_OPT_" infix is set only when ActivateSelector found a prompt and opened the
            // window.
            if (ActivateSelector(DialogueManager.Instance.LastIndex))
            {
                m_ExtrakeyOption = "_OPT_";
            }
        }
        else
        {
            CanvasManager.Instance.SetActiveButtons(true);
        }
        // The customer's SpecialAction reference is cleared unless the customer is armed, the
        // event uses a selector, it is event 168 or 170, or credits mode is on.
        if (!m_Customer.Armed && !Event.Selector && Event.EventID != "EVENT_168" && Event.EventID != "EVENT_170" && !GameManager.Instance.Credits)
        {
            m_Customer.SpecialAction = null;
        }
    }

    public override IEnumerator OnEnterClick()
    {
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.IN, LevelManager.eChoice.NULL, 0));
        // Entry is only applied when the event allows it; otherwise the buttons come back for
        // another choice.
        if (Event.CanEnter)
        {
            if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
            {
                CanvasManager.Instance.SetActiveButtons(true);
            }
            else
            {
                // For events 168 and 170 and in credits mode the enter state is set directly, and
                // input is unlocked only outside credits; other events hand entry to the current
                // state's EnterDisco.
                if (Event.EventID == "EVENT_168" || Event.EventID == "EVENT_170" || GameManager.Instance.Credits)
                {
                    if (!GameManager.Instance.Credits)
                    {
                        InputManager.Instance.Unlocked();
                    }
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                }
                else
                {
                    m_Customer.Controller.GetStateMachine().CurrentState.EnterDisco();
                }
                // The second argument is false during credits and true otherwise; the same pattern
                // recurs in the other handlers.
                GameManager.Instance.SetSelectedCustomer(null, GameManager.Instance.Credits ? false : true);
            }
        }
        else
        {
            CanvasManager.Instance.SetActiveButtons(true);
        }

        // The 100 penalty is added on every enter click of event 170, whether or not entry was
        // allowed.
        if (Event.EventID == "EVENT_170")
        {
            StatManager.Instance.SessionStats.SessionPenaltyMoney += 100;
        }
    }

    public override IEnumerator OnExitClick()
    {
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.OUT, LevelManager.eChoice.NULL, 0));
        if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
        {
            CanvasManager.Instance.SetActiveButtons(true);
        }
        else if (!Event.CanExit)
        {
            // Refusing exit swaps the last character of the shared event's DialogueKey for "1" (a
            // key ending in "2" ends in "1"), so all later dialogues of this event use that
            // variant, then starts a fight with the player.
            Event.DialogueKey = Event.DialogueKey.Remove(Event.DialogueKey.Length - 1) + "1";
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            CanvasManager.Instance.SetActiveButtons(true);
        }
        else
        {
            m_Customer.Controller.GetStateMachine().CurrentState.BeatIt();
            GameManager.Instance.SetSelectedCustomer(null, GameManager.Instance.Credits ? false : true);
        }
    }

    public override IEnumerator OnDoc()
    {
        // The same DOC dialogue plays in both branches; the documentation request is made only
        // outside a fight and only when the event's Doc flag is set.
        if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
        {
            yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.DOC, LevelManager.eChoice.NULL, 0));
        }
        else
        {
            yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.DOC, LevelManager.eChoice.NULL, 0));
            if (Event.Doc)
            {
                m_Customer.Controller.GetStateMachine().CurrentState.AskDocumentation(false);
            }
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnMediate()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.MEDIATE, LevelManager.eChoice.NULL, 0));
        if (!(m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
        {
            // For these five events, mediating outside a fight switches the DialogueKey to its "1"
            // variant and starts a fight.
            if (Event.EventID == "EVENT_185" || Event.EventID == "EVENT_186" || Event.EventID == "EVENT_189" || Event.EventID == "EVENT_191" || Event.EventID == "EVENT_193")
            {
                Event.DialogueKey = Event.DialogueKey.Remove(Event.DialogueKey.Length - 1) + "1";
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            }
        }
        // MedLeave is checked after the fight switch above, so a customer that has just started a
        // fight can still be sent away here.
        if (Event.MedLeave)
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            GameManager.Instance.SetSelectedCustomer(null, GameManager.Instance.Credits ? false : true);
        }
        else
        {
            CanvasManager.Instance.SetActiveButtons(true);
        }
    }

    /// <summary>
    /// Example with DialogueKey "K", LastIndex 3, option 2 and the "_OPT_" infix: index becomes 4
    /// and the first probe is "K_4_WARREN_CUSTOMER_OPT_2_OUT".
    /// </summary>
    public override IEnumerator OptionSelected(int option)
    {
        CanvasManager.Instance.BlockClipboard = false;
        string[] keys = new string[2];
        int index = DialogueManager.Instance.LastIndex + 1;
        int pos = -1;

        // The chosen option is stored for this event ID before any follow-up lines are looked up.
        GameManager.Instance.SetOptReference(Event.EventID, option);
        string nextKey = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + "_OUT";

        // The four probes run in this order: player-first OUT, customer-first OUT, player-first
        // IN, customer-first IN; the first key with text fixes the suffix, and if none has text
        // the suffix stays empty.
        if (!LanguageManager.Instance.GetText(nextKey).Contains(LanguageManager.BAD_KEY))
        {
            nextKey = "_OUT";
        }
        else
        {
            nextKey = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + "_OUT";

            if (!LanguageManager.Instance.GetText(nextKey).Contains(LanguageManager.BAD_KEY))
            {
                nextKey = "_OUT";
            }
            else
            {
                nextKey = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + "_IN";

                if (!LanguageManager.Instance.GetText(nextKey).Contains(LanguageManager.BAD_KEY))
                {
                    nextKey = "_IN";
                }
                else
                {
                    nextKey = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + "_IN";

                    if (!LanguageManager.Instance.GetText(nextKey).Contains(LanguageManager.BAD_KEY))
                    {
                        nextKey = "_IN";
                    }
                    else
                    {
                        nextKey = string.Empty;
                    }
                }
            }
        }

        // Each pass tries the player-first key, then the customer-first key, for the current
        // index, and queues the first line that has text with the matching speaker; in the example
        // it queues "K_4_..._OPT_2_OUT", then "K_5_...", until an index has neither.
        while (true)
        {
            pos = -1;
            keys[0] = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + nextKey;
            keys[1] = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + nextKey;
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

            if (pos == -1)
            {
                break;
            }

            if (pos == 0)
            {
                DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, keys[pos], "-1");
            }
            else
            {
                DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, keys[pos], "-1");
            }
            ++index;
        }

        // LastIndex is left one past the last queued line, so later dialogues continue after these
        // replies.
        DialogueManager.Instance.LastIndex = index;

        // Polls once per frame until the queued non-Donnie lines have finished, before the
        // customer is moved.
        while (DialogueManager.Instance.IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }

        // With an empty suffix neither branch runs, so the customer is not moved and the selection
        // is not cleared.
        if (nextKey == "_OUT")
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            if (Event.DonnieActions.Contains(CustomerState.Action.OUT))
            {
                CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                // The Donnie follow-up receives "_OPT_" plus the option number, so it can use a
                // line for the chosen option.
                yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.OUT, LevelManager.eChoice.NULL, DialogueManager.Instance.LastIndex, "DONNIE", "_OPT_" + option));
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
            else
            {
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
        }
        else if (nextKey == "_IN")
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
            if (Event.DonnieActions.Contains(CustomerState.Action.IN))
            {
                CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.IN, LevelManager.eChoice.NULL, DialogueManager.Instance.LastIndex, "DONNIE", "_OPT_" + option));
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
            else
            {
                GameManager.Instance.SetSelectedCustomer(null, true);
            }
        }
    }

    public override IEnumerator OnHit()
    {
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, 0));
        // The current state is cast to CustomerState to play its hit animation, and the hit-leave
        // state is set only after the animation finishes.
        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
        GameManager.Instance.SetSelectedCustomer(null, GameManager.Instance.Credits ? false : true);
        // The hit flag is reset last, after the selection has been cleared.
        InputManager.Instance.hitflag = false;
    }
}
