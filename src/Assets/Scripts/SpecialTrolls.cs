/*
 * Handles a troll customer that speeds up the patience timer of nearby customers and answers the
 * player's actions with event dialogue. TrollSomeone picks the first occupied adjacent position,
 * or failing that a position along GameManager's queue. It sets those customers' TimeSpeed to
 * PATIENCIE_SPEED and links them to this troll in m_TrolledCustomer, and IsTrolling reports
 * whether any link remains. Each action goes through Dialogue, which waits for other dialogue to
 * close, then plays the action's lines and applies its result. Links are released when
 * TrollSomeone runs again or when OnSelect turns the troll into a fight against the player.
 */
using System.Collections;
using UnityEngine;

public class SpecialTrolls : Special
{
    // referencia tiempo de paciencia del jugador
    public const float PATIENCIE_SPEED = 4f;
    /// <summary>
    /// Two slots; TrollSomeone fills slot j with the customer at index j of the chosen position,
    /// and a non-null slot is what IsTrolling reports.
    /// </summary>
    private Customer[] m_TrolledCustomer = new Customer[2];
    
    /// <summary>
    /// True while any slot still holds a customer; slots are emptied in OnSelect and TrollSomeone.
    /// </summary>
    public bool IsTrolling()
    {        
        for(int i = 0; i < m_TrolledCustomer.Length; i++)
        {
            if(m_TrolledCustomer[i] != null)
            {
                return true;
            }
        }
        return false;
    }
    public override IEnumerator OnSelect()
    {
        InputManager.Instance.Locked();
        CanvasManager.Instance.SetActiveButtons(false);
        // When Donnie has a MEDIATE action, the COUNT lines play from index 0 with speaker DONNIE,
        // then MEDIATE plays from ++LastIndex, which advances the shared counter first.
        if(Event.DonnieActions.Contains(CustomerState.Action.MEDIATE))
        {
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT,LevelManager.eChoice.NULL,0,"DONNIE", string.Empty));
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event,CustomerState.Action.MEDIATE,LevelManager.eChoice.NULL,(++DialogueManager.Instance.LastIndex),"NO", string.Empty));
        }
        else
        {
            yield return m_Customer.StartCoroutine(Dialogue(CustomerState.Action.COUNT));
        }
        
        // Once the event's next action is MEDIATE, the troll switches to fighting the player and
        // every linked customer is released: TrollingMe is cleared, the emoticon is reset and the
        // slot is emptied.
        if(Event.NextAction == CustomerState.Action.MEDIATE)
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            for(int i = 0; i < m_TrolledCustomer.Length; i++)
            {
                if(m_TrolledCustomer[i] != null)
                {
                    // Eliminamos, volvemos a poner la paciencia nuevamente y dejamos en null para que el gamemanager elimine la referencia
                    m_TrolledCustomer[i].TrollingMe = null;
                    m_TrolledCustomer[i].StartCoroutine(m_TrolledCustomer[i].ResetEmoticon());
                    m_TrolledCustomer[i] = null;
                }
            }
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnEnterClick()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.IN));
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnMediate()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.MEDIATE));
        CanvasManager.Instance.SetActiveButtons(true);
    }        

    public override IEnumerator OnExitClick()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.OUT));
        CanvasManager.Instance.SetActiveButtons(true);
    }
    public override IEnumerator OnDoc()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.DOC));
        CanvasManager.Instance.SetActiveButtons(true);
    }
    public override IEnumerator OnHit()
    {
        yield return GameManager.Instance.StartCoroutine(Dialogue(CustomerState.Action.HIT));
    }
    private IEnumerator Dialogue(CustomerState.Action action)
    {

        // Every action waits here while a non-Donnie dialogue UI is active, so a new action's
        // lines start only after the current ones close.
        while (DialogueManager.Instance.IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }
        switch(action)
        {
            case CustomerState.Action.IN:                
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event,action,LevelManager.eChoice.NULL,0, "NO", string.Empty));
                // The troll enters only when the event allows it; patience speed goes back to 1,
                // and the Donnie message plays before selection is cleared.
                if(Event.CanEnter)
                {                
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                    GameManager.Instance.UpdatePatienceSpeed(1f);
                    yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(action));
                    GameManager.Instance.SetSelectedCustomer(null);
                }
            break;
            case CustomerState.Action.HIT:
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event,action, LevelManager.eChoice.NULL,0, "NO", string.Empty));
                // A hit always plays the hit animation and removes the troll, resets patience
                // speed and clears selection, and hitflag is cleared at the end.
                yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller,new CustomerHitLeaveState());
                GameManager.Instance.UpdatePatienceSpeed(1f);
                GameManager.Instance.SetSelectedCustomer(null);      
                InputManager.Instance.hitflag = false;
            break;  
            case CustomerState.Action.OUT:
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event,action,LevelManager.eChoice.NULL, 0, "NO", string.Empty));
                
                // A troll already fighting the player does not leave on OUT, even if the event
                // allows exit.
                if(Event.CanExit && !(m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
                {
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller,new CustomerLeaveState());      
                    GameManager.Instance.UpdatePatienceSpeed(1f); 
                    GameManager.Instance.SetSelectedCustomer(null, false);
                }                                                     
            break;
   
            case CustomerState.Action.DOC:                                
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, action, LevelManager.eChoice.NULL, 0, "NO", string.Empty));
                // The document is sent only when the event says so, and that coroutine is not
                // waited on.
                if(Event.Doc)
                {
                    m_Customer.StartCoroutine(m_Customer.SendDocument());
                }
            break;
   
            case CustomerState.Action.MEDIATE:
                if(Event.EventID == "EVENT_45") // mike anti bullying, los evento otorgados te hacen sacarlo directamente del juego
                {
                    yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event,action,LevelManager.eChoice.NULL,0, "NO", string.Empty));
                    
                    // The state check makes this run once: the troll turns to fight and the
                    // trailing digit of DialogueKey is bumped, e.g. "_1" becomes "_2", so later
                    // lines read the next key; a key ending in 9 becomes "10".
                    if(!(m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
                    {
                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller,new CustomerFightVSPlayer());   
                        int l = System.Convert.ToInt32(Event.DialogueKey[Event.DialogueKey.Length-1].ToString());
                        string p = Event.DialogueKey.Remove(Event.DialogueKey.Length-1);
                        Event.DialogueKey = p + (l + 1);
                    }
                }
                else
                {
                    // While the troll is already fighting, FightStarted is true only for the
                    // length of the MEDIATE dialogue.
                    if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
                    {
                        ((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).FightStarted = true; 
                    }                
                    yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event,action,LevelManager.eChoice.NULL,0, "NO", string.Empty));
                    if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
                    {
                        ((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).FightStarted = false; 
                    } 
                }                  
            break;
            case CustomerState.Action.COUNT:
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, action,LevelManager.eChoice.NULL, 0,"NO", string.Empty));
            break;
            default:
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, action, LevelManager.eChoice.NULL, 0,"NO", string.Empty));
            break;
        }
    }

    public override IEnumerator OptionSelected(int option)
    {
        UnityEngine.Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }
    public void TrollSomeone()
    {
        // liberamos los referenciados para que puedan ser trolleados de nuevo
        for(int i = 0; i < m_TrolledCustomer.Length; i++)
        {
            // Only links to active customers are released here; an inactive customer stays in its
            // slot.
            if(m_TrolledCustomer[i] != null && m_TrolledCustomer[i].gameObject.activeSelf)
            {
                m_TrolledCustomer[i].TrollingMe = null;
                m_TrolledCustomer[i].StartCoroutine(m_TrolledCustomer[i].ResetEmoticon());
                m_TrolledCustomer[i] = null;
            }
        }

        // SetTroll runs before the position check, so the troll is marked even when it has no
        // position.
        m_Customer.SetTroll();
        
        if(m_Customer.CurrentPosition == null)
        {
            return;
        }
        
        // The first adjacent position with customers wins: they get PATIENCIE_SPEED and a link
        // back to this troll, and the method returns.
        if(m_Customer.CurrentPosition.AdjacentPositions != null)
        {
            for(int i = 0; i < m_Customer.CurrentPosition.AdjacentPositions.Count; i++)
            {
                if(m_Customer.CurrentPosition.AdjacentPositions[i].Customers.Count > 0)
                {
                    for(int j = 0; j < m_Customer.CurrentPosition.AdjacentPositions[i].Customers.Count; j++) 
                    {
                        m_Customer.CurrentPosition.AdjacentPositions[i].Customers[j].TimeSpeed = PATIENCIE_SPEED;
                        m_TrolledCustomer[j] = m_Customer.CurrentPosition.AdjacentPositions[i].Customers[j];
                        m_TrolledCustomer[j].TrollingMe = m_Customer;
                    }
                    return;
                }
            }
        }

        int pos = GameManager.Instance.PositionQueue.IndexOf(m_Customer.CurrentPosition);
        // The queue is searched only when QuantityFreePositions is below Count - 1.
        if(GameManager.Instance.QuantityFreePositions() < GameManager.Instance.PositionQueue.Count -1)
        {
            // Step i looks forward at pos + i while that stays below Count - 1, otherwise back at
            // pos - i while that stays above 0, so the first and last queue slots are never
            // picked. E.g. with Count 6 and pos 4, pos + 1 = 5 is not below 5, so it checks 3,
            // then 2, then 1, and stops at 0.
            for(int i = 1; i < GameManager.Instance.PositionQueue.Count; i++)
            {
                if(pos + i < GameManager.Instance.PositionQueue.Count -1)
                {
                    if(GameManager.Instance.PositionQueue[pos + i].Customers.Count > 0)
                    {                        
                        for(int j = 0; j < GameManager.Instance.PositionQueue[pos + i].Customers.Count; j++)
                        {
                            // As in the adjacent case, the first occupied position found is sped
                            // up and linked, and the search ends.
                            GameManager.Instance.PositionQueue[pos + i].Customers[j].TimeSpeed = PATIENCIE_SPEED;
                            m_TrolledCustomer[j] = GameManager.Instance.PositionQueue[pos + i].Customers[j];
                            m_TrolledCustomer[j].TrollingMe = m_Customer;
                        }
                        return;
                    }
                }
                else if(pos - i > 0)
                {
                    if(GameManager.Instance.PositionQueue[pos - i].Customers.Count > 0)
                    {
                        for(int j = 0; j < GameManager.Instance.PositionQueue[pos - i].Customers.Count; j++)
                        {
                            GameManager.Instance.PositionQueue[pos - i].Customers[j].TimeSpeed = PATIENCIE_SPEED;
                            m_TrolledCustomer[j] = GameManager.Instance.PositionQueue[pos - i].Customers[j];
                            m_TrolledCustomer[j].TrollingMe = m_Customer;
                        }
                        return;
                    }
                }
            }
        }
    }
}
