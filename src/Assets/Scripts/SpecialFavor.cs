/*
 * A customer event that ends either through the player's buttons or through a dialogue option
 * chosen after mediation. Each handler turns the canvas buttons off while its dialogue plays.
 * Select and doc then turn the buttons back on. Enter, exit and hit instead record the choice on
 * the timeline, move the customer into an enter, leave or hit-leave state, and clear the selected
 * customer. OptionSelected reads numbered dialogue keys that follow DialogueManager.LastIndex and
 * queues them for display. It writes the next index back, waits for the dialogue UI to close, and
 * uses the kind of the last key found to decide between entering and leaving.
 */
using System.Collections;
using UnityEngine;

public class SpecialFavor : Special
{
    public GameObject deliver;

    public override IEnumerator OnSelect()
    {
        // Input stays locked here; no handler in this class unlocks it again.
        MonoSingleton<InputManager>.Instance.Locked();
        if(Event.ReferenceEvent.Count > 0)
            MonoSingleton<GameManager>.Instance.NextEvent(Event.ReferenceEvent[0]);
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event,CustomerState.Action.COUNT));
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
    }
    
    public override IEnumerator OnEnterClick()
    {
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        AddToTimeLine(CustomerState.Action.IN, m_Event.OnEnter);
        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, CustomerState.Action.IN));        
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
        MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
    }

    public override IEnumerator OnExitClick()
    {
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        AddToTimeLine(CustomerState.Action.OUT, m_Event.OnExit);
        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, CustomerState.Action.OUT));        
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
        MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
    }

    public override IEnumerator OnMediate()
    {
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, CustomerState.Action.MEDIATE));
        if (m_Event.Selector)
        {
            // Starts from the last line index the mediate dialogue reached, so the option lines
            // that follow continue the same numbering.
            ActivateSelector(MonoSingleton<DialogueManager>.Instance.LastIndex,CustomerState.Action.COUNT,false);
        }
    }

    public override IEnumerator OnDoc()
    {
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, CustomerState.Action.DOC));
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnHit()
    {
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, CustomerState.Action.HIT));                
        // Casts the current state to CustomerState; any other state type throws
        // InvalidCastException here.
        yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());        
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());        
        MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
        // A hit is always recorded as BAD, whatever the event's own enter or exit choices are.
        AddToTimeLine(CustomerState.Action.HIT, LevelManager.eChoice.BAD);
        MonoSingleton<InputManager>.Instance.hitflag = false;
    }

    public override IEnumerator OptionSelected(int option)
    {
        // Four candidate keys are built for each dialogue step: two player lines and two customer
        // lines, each ending in _IN or _OUT.
        string[] keys = new string[4];
        // Continues from the line after the last one DialogueManager showed.
        int i = MonoSingleton<DialogueManager>.Instance.LastIndex + 1;

        int pos = -1;
        int LastPos = 0;

        while (true)
        {
            pos = -1;
            // For example, key "EV", step 5 and option 2 give "EV_5_WARREN_CUSTOMER_OPT_2_OUT".
            keys[0] = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER_OPT_" + option + "_OUT";
            keys[1] = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER_OPT_" + option + "_IN";
            keys[2] = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN_OPT_" + option + "_IN";
            keys[3] = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN_OPT_" + option + "_OUT";

            string t = string.Empty;
            // The keys are checked in a fixed order and the first one with text wins, so only one
            // line is queued per step.
            for (int j = 0; j < keys.Length; j++)
            {
                t = MonoSingleton<LanguageManager>.Instance.GetText(keys[j]);
                // GetText marks missing keys with BAD_KEY, which is how an absent line is
                // detected.
                if (!t.Contains(LanguageManager.BAD_KEY))
                {
                    pos = j;
                    break;
                }                
            }            
            
            // The loop ends at the first step with no key at all, so option lines must be numbered
            // without gaps.
            if (pos == -1)
            {
                break;
            }        
            else
            {
                // Positions 0 and 1 are the WARREN_CUSTOMER keys, shown in the player UI;
                // positions 2 and 3 go to the customer UI.
                if (pos < 2)   
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, keys[pos]);
                else 
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, keys[pos]);
            }

            LastPos = pos;

            i++;
        }

        // i now points at the first missing step, so later dialogue starts there.
        MonoSingleton<DialogueManager>.Instance.LastIndex = i;
         
        // Waits frame by frame until the queued lines have been shown.
        while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie)
        {            
            yield return null;
        }
        
        // Keys 0 and 3 end in _OUT, so the customer leaves. If no key was found, LastPos stays 0
        // and the customer also leaves.
        if(LastPos == 0 || LastPos == 3)
        {
            
            AddToTimeLine(CustomerState.Action.OUT, m_Event.OnExit);
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
            
        }else
        {
            AddToTimeLine(CustomerState.Action.IN, m_Event.OnEnter);
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
            MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
        }
        
    }

}
