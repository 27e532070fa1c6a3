/*
 * A special customer whose every button handler runs one shared Dialogue coroutine, selected by
 * action. Dialogue does nothing but wait one frame while a non-Donnie dialogue UI is active. Each
 * OUT click is counted in leaveCont. Below maxLeave, the buttons come back with DOC off. On the
 * third click a savior customer arrives through GameManager, a multi-line dialogue plays, and both
 * this customer and the first group member are sent away. HIT runs that savior sequence at once.
 * Once saviorDone is set, later OUT clicks do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialDrunk : Special
{
    int leaveCont;
    const int maxLeave = 3;
    /// <summary>
    /// Set when the third OUT click starts the savior sequence, so leaveCont stops growing after
    /// that.
    /// </summary>
    bool saviorDone;
    public override IEnumerator OnSelect()
    {
        yield return m_Customer.StartCoroutine(Dialogue(CustomerState.Action.COUNT));
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
        // Every button is enabled first, then DOC is switched off on its own, because the DOC
        // action plays nothing for this customer.
        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
    }

    public override IEnumerator OnEnterClick()
    {
        yield return m_Customer.StartCoroutine(Dialogue(CustomerState.Action.IN));
        // Also runs when Dialogue returned early, so ENTER ends up off even though the IN case
        // never disabled it.
        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.ENTER, false);
    }

    public override IEnumerator OnMediate()
    {
        yield return m_Customer.StartCoroutine(Dialogue(CustomerState.Action.MEDIATE));
    }

    public override IEnumerator OnDoc()
    {
        yield return m_Customer.StartCoroutine(Dialogue(CustomerState.Action.DOC));
    }

    public override IEnumerator OnExitClick()
    {
        yield return m_Customer.StartCoroutine(Dialogue(CustomerState.Action.OUT));
    }

    IEnumerator Dialogue(CustomerState.Action action)
    {
        // Another dialogue is showing, so this action waits one frame and ends without running any
        // case.
        if (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie)
        {
            yield return null;
            yield break;
        }

        switch (action)
        {
            case CustomerState.Action.IN:
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.ENTER, false);
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, action, LevelManager.eChoice.NULL));                
                break;
            case CustomerState.Action.HIT:
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.HIT, false);
                // Waits for GameManager to bring in the event's extra customer before the closing
                // dialogue starts.
                yield return m_Customer.StartCoroutine(SaviorFriend(action,m_Customer.SpecialAction.Event.ExtraCustomer));
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, action));
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                // Expects Group to have at least one member; an empty group fails here after this
                // customer has already been set to leave.
                m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerLeaveState());
                break;
            case CustomerState.Action.OUT:
                if (!saviorDone)
                {
                    leaveCont++;
                    // maxLeave is 3, so the third counted click reaches this branch.
                    if (leaveCont >= maxLeave)
                    {
                        saviorDone = true;
                        // Buttons go off before the dialogue, so nothing can be clicked during the
                        // final sequence.
                        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                    }
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, action, LevelManager.eChoice.NULL,leaveCont));
                    if (leaveCont >= maxLeave)
                    {
                        // Moves the index one step past the refusal line, so the closing
                        // multi-dialogue plays the next line.
                        leaveCont++;
                        yield return m_Customer.StartCoroutine(SaviorFriend(action, m_Customer.SpecialAction.Event.ExtraCustomer));
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, action,null,leaveCont));
                        m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerLeaveState());
                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());                        
                    }
                    else
                    {
                        // Fewer than three refusals, so the player gets the buttons back, again
                        // without DOC.
                        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
                        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
                    }
                    // Input is unlocked after each counted OUT click, on both branches.
                    MonoSingleton<InputManager>.Instance.Unlocked();
                }
                break;
            case CustomerState.Action.MEDIATE:
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, action, LevelManager.eChoice.NULL));
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
                break;
            case CustomerState.Action.DOC:
                // Nothing plays for DOC, so OnDoc returns with no dialogue.
                break;
            case CustomerState.Action.COUNT:
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, action, LevelManager.eChoice.NULL));
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
                break;
        }
    }

    public override IEnumerator OptionSelected(int option)
    {
        Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }

    IEnumerator SaviorFriend(CustomerState.Action action, string customer)
    {        
        // Runs on GameManager's coroutine runner rather than the customer's, and waits until
        // Savior finishes.
        yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<GameManager>.Instance.Savior(customer));
    }

    public override IEnumerator OnHit()
    {
        yield return m_Customer.StartCoroutine(Dialogue(CustomerState.Action.HIT));
    }

}
