using System.Collections;
using UnityEngine;

public class SpecialVIP : Special
{
    public override IEnumerator OnSelect()
    {
        InputManager.Instance.Locked();
        CanvasManager.Instance.SetActiveButtons(false);
        if (!Selected)
        {
            Selected = true;
            yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT));
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnEnterClick()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        AddToTimeLine(CustomerState.Action.IN, m_Event.OnEnter);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.IN));
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
        GameManager.Instance.SetSelectedCustomer(null, true);
    }

    public override IEnumerator OnExitClick()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        AddToTimeLine(CustomerState.Action.OUT, m_Event.OnExit);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.OUT));
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
        GameManager.Instance.SetSelectedCustomer(null, true);
    }

    public override IEnumerator OnMediate()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.MEDIATE));
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnDoc()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.DOC));
        if (m_Event.Doc)
        {
            m_Customer.StartCoroutine(m_Customer.SendDocument());
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnHit()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.HIT));
        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
        GameManager.Instance.SetSelectedCustomer(null, true);
        AddToTimeLine(CustomerState.Action.HIT, m_Event.OnHit);
        InputManager.Instance.hitflag = false;
    }

    public override IEnumerator OptionSelected(int option)
    {
        Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }
}
