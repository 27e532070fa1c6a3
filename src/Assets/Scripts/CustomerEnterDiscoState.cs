/*
 * Walks a customer through the club door. Enter hides the action buttons if this customer is the
 * selected one, turns off its outline and resets its emoticon. Unless the credits are running, it
 * also notifies RulesManager and updates the group bookkeeping. It then faces the customer and
 * starts HoldTheDoor. That coroutine walks to the entrance, clears the group emoticon and the
 * special action, opens the door, waits while the door reports CLOSED, walks inside and calls
 * Exit. The other handlers are empty, so the customer ignores input while walking in.
 */
using UnityEngine;
using System.Collections;

public class CustomerEnterDiscoState : CustomerState
{
    public override void Enter(BaseController controller)
    {
        m_Customer = ((CustomerController)controller).m_Customer;

        if(m_Customer == MonoSingleton<GameManager>.Instance.SelectedCustomer)
        {
            MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        }

        m_Customer.Controller.SetOutlineActive(false);
        m_Customer.StartCoroutine(m_Customer.ResetEmoticon());

        if (!MonoSingleton<GameManager>.Instance.Credits)
            MonoSingleton<RulesManager>.Instance.Enter(m_Customer);

        if (!MonoSingleton<GameManager>.Instance.Credits)
            UpdateGroups();

        m_Customer.Controller.FlipX(false);

        m_Customer.StartCoroutine(HoldTheDoor());
    }

    public override void Update()
    {
    }

    IEnumerator HoldTheDoor()
    {
        // Yielding on the nested coroutine makes the door steps wait until the customer has
        // reached the entrance.
        yield return m_Customer.StartCoroutine(m_Customer.MoveToEntrance());

        m_Customer.Emoticon.SetBool("group", false);

        m_Customer.SpecialAction = null;
        MonoSingleton<CameraManager>.Instance.Door.OpenDoor(m_Customer);

        // Polled once per frame; if the door state never leaves CLOSED, the coroutine stays here
        // and Exit is never reached.
        while (MonoSingleton<CameraManager>.Instance.m_DoorState == CameraManager.DoorState.CLOSED )
        {
            yield return null;
        }

        yield return m_Customer.StartCoroutine(m_Customer.MoveToDiscoIn());

        Exit();
    }

    /// <summary>
    /// Runs from Enter, before HoldTheDoor clears SpecialAction. A selected customer that still
    /// carries a special action therefore keeps the selection here.
    /// </summary>
    public void UpdateGroups()
    {
        //If I'm the message changed to mediate or called to security deselect. Is too late for the custom die.
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null && m_Customer == MonoSingleton<GameManager>.Instance.SelectedCustomer && m_Customer.SpecialAction == null)
        {
            MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);   
        }

        // Only GROUP customers feed the group combo; any other type entering ends the current
        // group.
        if (m_Customer.CustomerType == Customer.eCustomerType.GROUP)
        {
            MonoSingleton<GameManager>.Instance.CheckGroupCombo(m_Customer);
        }
        else
        {
            MonoSingleton<GameManager>.Instance.ClearCurrentGroup();
        }
    }

    public override void OnSelect()
    {
    }

    public override void EnterDisco()
    {
    }

    public override void BeatIt()
    {
    }

    public override void Mediate()
    {
    }

    public override void AskDocumentation(bool dialogue = true)
    {
    }
}
