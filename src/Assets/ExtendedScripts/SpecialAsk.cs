/*
 * Handles an event where the customer's opening dialogue can decide entry or exit on its own, or
 * leave the choice to the player. Enter and exit each play their dialogue first, then move the
 * customer, and the exit and hit paths move every group member, before unlocking input.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SpecialAsk : Special
{
    public override IEnumerator OnSelect()
    {
        // The opening dialogue is played from index 0 with no action (COUNT), and only after it
        // finishes is the event's NextAction applied.
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT, LevelManager.eChoice.NULL, 0));
        switch (m_Event.NextAction)
        {
            case CustomerState.Action.IN:
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                break;
            case CustomerState.Action.OUT:
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                break;
            default:
                // With no automatic action, only the remaining buttons stay usable, because
                // mediate and doc are switched off again right after enabling all.
                CanvasManager.Instance.SetActiveButtons(true); // let warren choose next action.
                CanvasManager.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
                CanvasManager.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
                break;
        }
    }

    public override IEnumerator OnEnterClick()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.IN, LevelManager.eChoice.NULL, 0));
        if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
        {
            // For a couple, the first group member is only sent in as well when the customer's
            // SpecialAction event names an extra customer.
            if (m_Customer.SpecialAction != null && m_Customer.SpecialAction.Event.ExtraCustomer != string.Empty)
            {
                m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerEnterDiscoState());
            }
        }
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
        InputManager.Instance.Unlocked();
    }

    public override IEnumerator OnExitClick()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.OUT, LevelManager.eChoice.NULL, 0));
        // Group members are sent away before the customer itself.
        if (m_Customer.NotNullGroup)
        {
            for (int i = 0; i < m_Customer.Group.Count; i++)
            {
                m_Customer.Group[i].Controller.GetStateMachine().ChangeState(m_Customer.Group[i].Controller, new CustomerLeaveState());
            }
        }
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
        InputManager.Instance.Unlocked();
    }

    public override IEnumerator OnDoc()
    {
        Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }

    public override IEnumerator OnMediate()
    {
        Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }

    public override IEnumerator OptionSelected(int option)
    {
        Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }

    /// <summary>
    /// Only group members get the leave state here; the hit customer's own state and input lock are
    /// not touched.
    /// </summary>
    public override IEnumerator OnHit()
    {
        if (m_Customer.NotNullGroup)
        {
            for (int i = 0; i < m_Customer.Group.Count; i++)
            {
                m_Customer.Group[i].Controller.GetStateMachine().ChangeState(m_Customer.Group[i].Controller, new CustomerLeaveState());
            }
        }
        yield return null;
    }
}
