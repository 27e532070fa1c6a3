/*
 * Drives a two-customer fight event between the customer named by DEALER and its group partner.
 * OnSelect plays the opening animations and dialogue once and splits Event.DialogueKey into a base
 * and a trailing digit. It also records whether the selected customer is the dealer. Each action
 * coroutine then plays the lines under base plus that digit for the dealer, or base plus digit + 1
 * for the partner. OnHit ends the event: it logs a choice, sends the hit customer off, hands
 * selection to the partner and lets that partner leave before unlocking input.
 */
using System.Collections;

public class SpecialPsychoFight : Special
{
    /// <summary>
    /// Recomputed on every OnSelect from the selected customer's name, so the action keys follow
    /// whichever of the pair is currently selected.
    /// </summary>
    private bool m_Dealer;
    private int m_DealerIndex;
    private string m_DialogueKey;
    /// <summary>
    /// Guards the one-time opening: the animations and the COUNT dialogue run only on the first
    /// OnSelect of this instance.
    /// </summary>
    private bool m_Selected = false;
    private const string DEALER = "EVENT_DEALER";
    private const string PSYCH = "EVENT_PSYCH";
    
    public override IEnumerator OnSelect()
    {
        // Bloqueamos el botón
        InputManager.Instance.Locked();
        // Input is locked and buttons hidden for the opening; OnEnterClick, OnMediate and
        // OnExitClick bring buttons back, and in this class only OnHit unlocks input.
        CanvasManager.Instance.SetActiveButtons(false);        
        m_Customer = GameManager.Instance.SelectedCustomer;
        
        if (!m_Selected)
        {
            m_Selected = true;
            // Only EVENT_36 sets the animator flags: the customer named DEALER gets fight and is
            // flipped, and the other gets troubled.
            if(Event.EventID == "EVENT_36")
            {
                CameraManager.Instance.customerAloneLeftUI.Animator.SetBool("fight",true);
                CameraManager.Instance.customerRightUI.Animator.SetBool("troubled",true);
                if(m_Customer.Controller.ScriptableCustomer.name == DEALER)
                {
                    m_Customer.Controller.FlipX(true);
                    m_Customer.Controller.Animator.SetBool("fight",true);
                    m_Customer.Group[0].Controller.Animator.SetBool("troubled",true);
                }
                else
                {
                    m_Customer.Controller.Animator.SetBool("troubled",true);
                    m_Customer.Group[0].Controller.Animator.SetBool("fight",true);
                    m_Customer.Group[0].Controller.FlipX(true);
                }
            }
            
            // The last character must be a single digit or ToInt32 throws a FormatException; e.g.
            // a key ending in "_2" gives index 2 and a base ending in "_", so the dealer reads
            // base + "2" and the partner base + "3".
            m_DealerIndex = System.Convert.ToInt32(Event.DialogueKey[Event.DialogueKey.Length-1].ToString());       
            m_DialogueKey = Event.DialogueKey.Remove(Event.DialogueKey.Length-1);
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(Event.DialogueKey,CustomerState.Action.COUNT));
        }
        if( m_Customer.Controller.ScriptableCustomer.name == DEALER)
        {
            m_Dealer = true;
        }
        else
        {
            m_Dealer = false;
        }
        // Buttons come back here only when the customer still has a group, and the partner's
        // special action is marked selected as well.
        if(m_Customer.NotNullGroup)
        {
            CanvasManager.Instance.SetActiveButtons(true);
            m_Customer.Group[0].SpecialAction.Selected = true;
        }
        Selected = true;
    }
    public override IEnumerator OnEnterClick()
    {
        if(m_Dealer)
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey+m_DealerIndex,CustomerState.Action.IN));
        }
        else
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey+(m_DealerIndex + 1),CustomerState.Action.IN));
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }
    public override IEnumerator OnMediate()
    {        
        if(m_Dealer)
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey+m_DealerIndex,CustomerState.Action.MEDIATE));
        }
        else
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey+(m_DealerIndex + 1),CustomerState.Action.MEDIATE));
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }  

    public override IEnumerator OnExitClick()
    {
        if(m_Dealer)
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey+m_DealerIndex,CustomerState.Action.OUT));
        }
        else
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey+(m_DealerIndex + 1),CustomerState.Action.OUT));
        }
        
        CanvasManager.Instance.SetActiveButtons(true);
    }
    /// <summary>
    /// Unlike the other actions, this one does not turn the buttons back on.
    /// </summary>
    public override IEnumerator OnDoc()
    {
        if(m_Dealer)
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey+m_DealerIndex,CustomerState.Action.DOC));
        }
        else
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_DialogueKey + (m_DealerIndex + 1),CustomerState.Action.DOC));
        }
    }  
    public override IEnumerator OnHit()
    {
        CanvasManager.Instance.SetActiveButtons(false);        
        string tempKey = string.Empty;
        
        if (m_Dealer)
        {
            // A hit on the dealer is logged as GOOD and a hit on the partner as BAD, both under
            // COUNT.
            AddToTimeLine(CustomerState.Action.COUNT, LevelManager.eChoice.GOOD, string.Empty);
            tempKey = m_DialogueKey + m_DealerIndex;
        }
        else
        {
            AddToTimeLine(CustomerState.Action.COUNT, LevelManager.eChoice.BAD, string.Empty);
            tempKey = m_DialogueKey + (m_DealerIndex + 1);
        }
        
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(tempKey, CustomerState.Action.HIT));
        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
        // Writing the hit side's full key back into the event makes the later StartDialogue(Event,
        // ...) read that side's HIT lines, continuing at LastIndex + 1.
        Event.DialogueKey = tempKey;
        // Re-read after the yields; the partner is taken from Group[0] before the couple link is
        // broken on both sides.
        m_Customer = GameManager.Instance.SelectedCustomer;
        Customer partner = m_Customer.Group[0];

        m_Customer.BreakCoupleFight();
        partner.BreakCoupleFight();
        
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller,new CustomerHitLeaveState());  
        GameManager.Instance.SetSelectedCustomer(partner,false);
         
        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
        
        yield return GameManager.Instance.StartCoroutine( DialogueManager.Instance.StartDialogue(Event,CustomerState.Action.HIT,LevelManager.eChoice.NULL,(DialogueManager.Instance.LastIndex + 1),"NO",string.Empty));
        partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerLeaveState());
        // Started without waiting, so input is unlocked while the canvas is still deactivating.
        CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
        
        InputManager.Instance.Unlocked();    
        InputManager.Instance.hitflag = false;
    }
    public override IEnumerator OptionSelected(int option)
    {
        UnityEngine.Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }
}
