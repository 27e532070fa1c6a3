/*
 * Runs a couple fighting in the queue as a special event, with m_Customer as one fighter and
 * Group[0] as the partner. Each player action first plays the event's multiple dialogue for that
 * action. Then both fighters are moved into enter, leave, hit-leave or fight-against-Warren
 * states, and the selection is cleared once they go. The fight starts only on the first selection.
 * Entering or leaving is refused while the customer is in CustomerFightVSPlayer, and in that case
 * the buttons are simply re-enabled.
 */
using System.Collections;

public class SpecialFight : Special
{
    public override IEnumerator OnSelect()
    {
        // Bloqueamos el botón
        InputManager.Instance.Locked();
        CanvasManager.Instance.SetActiveButtons(false);
        // m_Customer is assigned here from the current selection, and every later handler of this
        // class reads it.
        m_Customer = GameManager.Instance.SelectedCustomer;

        // Selected makes the fight animations and the opening dialogue happen only on the first
        // selection; later selections just give the buttons back.
        if (!Selected)
        {
            Selected = true;
            // La pareja se está pegando en la cola
            m_Customer.FightVSEnemy();
            CameraManager.Instance.customerAloneLeftUI.Animator.SetBool("fight", true);
            CameraManager.Instance.customerRightUI.Animator.SetBool("fight", true);
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(Event.DialogueKey, CustomerState.Action.COUNT));
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnEnterClick()
    {
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(Event.DialogueKey, CustomerState.Action.IN));
        // Entry needs both the event's permission and a customer who is not fighting Warren;
        // otherwise the couple stays and the buttons return.
        if (Event.CanEnter && !(m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
        {
            AddToTimeLine(CustomerState.Action.IN, Event.OnEnter);
            m_Customer.ResetFightAnimations();
            // Both members change state, the partner first, so the whole couple enters together.
            m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerEnterDiscoState());
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
            GameManager.Instance.SetSelectedCustomer(null, true);
        }
        else
        {
            CanvasManager.Instance.SetActiveButtons(true);
        }
    }

    public override IEnumerator OnExitClick()
    {
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(Event.DialogueKey, CustomerState.Action.OUT));
        if (Event.CanExit && !(m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
        {
            AddToTimeLine(CustomerState.Action.OUT, Event.OnExit);
            m_Customer.ResetFightAnimations();
            // CustomerLeaveState se lleva también a la pareja
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            GameManager.Instance.SetSelectedCustomer(null, true);
        }
        else
        {
            CanvasManager.Instance.SetActiveButtons(true);
        }
    }

    public override IEnumerator OnMediate()
    {
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(Event.DialogueKey, CustomerState.Action.MEDIATE));
        // MedLeave decides the outcome of mediation: true sends the couple away, false turns both
        // of them on Warren.
        if (Event.MedLeave)
        {
            m_Customer.ResetFightAnimations();
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            GameManager.Instance.SetSelectedCustomer(null, true);
        }
        else
        {
            // No se calman: los dos van a por Warren
            if (!(m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
            {
                m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerFightVSPlayer());
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            }
            CanvasManager.Instance.SetActiveButtons(true);
        }
    }

    public override IEnumerator OnDoc()
    {
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(Event.DialogueKey, CustomerState.Action.DOC));
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnHit()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        AddToTimeLine(CustomerState.Action.HIT, Event.OnHit);
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(Event.DialogueKey, CustomerState.Action.HIT));
        // The blow's animation finishes before the couple is split up; the cast expects the
        // current state to be a CustomerState.
        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
        // The partner is read from Group[0] before the fight is broken, so both can still be
        // released and sent off separately.
        Customer partner = m_Customer.Group[0];

        m_Customer.BreakCoupleFight();
        partner.BreakCoupleFight();

        // El golpeado se va dolorido y el otro sale corriendo
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
        partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerLeaveState());
        GameManager.Instance.SetSelectedCustomer(null, true);
        // hitflag is cleared only after both fighters have been given their leaving states.
        InputManager.Instance.hitflag = false;
    }

    public override IEnumerator OptionSelected(int option)
    {
        UnityEngine.Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }
}
