/*
 * When this state is entered, the customer first raises each event that its special action
 * references through GameManager.NextEvent. It then clears its position and group, and
 * ResetCustomer returns it to a blank, inactive state before GameManager takes it back. Update and
 * every input handler are empty, so a deactivated customer ignores selection and player commands.
 */
using UnityEngine;

public class CustomerDeactivateState : CustomerState
{
    public override void Enter(BaseController controller)
    {
        m_Customer = ((CustomerController)controller).m_Customer;

        // SpecialAction is read here, before ResetCustomer nulls it, so the events fire only while
        // the action is still attached.
        if (m_Customer.SpecialAction != null && m_Customer.SpecialAction.Event.ReferenceEvent.Count > 0)
        {
            for (int i = 0; i < m_Customer.SpecialAction.Event.ReferenceEvent.Count; i++)
                MonoSingleton<GameManager>.Instance.NextEvent(m_Customer.SpecialAction.Event.ReferenceEvent[i]);
        }

        m_Customer.CurrentPosition = null;
        m_Customer.Group.Clear();

        ResetCustomer();
    }

    public override void Update()
    {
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

    public void ResetCustomer()
    {
        // The emoticon coroutine is started before the GameObject is switched off further down.
        m_Customer.StartCoroutine(m_Customer.ResetEmoticon());

        m_Customer.Controller.CurrentCustomerRef.ChangeLayer("Customer1");

        if (m_Customer.Group != null)
        {
            m_Customer.Group.Clear();
        }

        m_Customer.SpecialAction = null;
        m_Customer.Controller.ScriptableCustomer = null;

        m_Customer.Armed = false;
        m_Customer.IdArmed = 0;

        m_Customer.IdBag = 0;
        m_Customer.Bag = false;

        // NONE clears the group or special type, so a reused customer cannot carry a previous role
        // into the next spawn.
        m_Customer.CustomerType = Customer.eCustomerType.NONE;

        m_Customer.CanFight = true;
        m_Customer.ResetFightAnimations();

        m_Customer.gameObject.SetActive(false);

        m_Customer.Controller.CurrentCustomerRef.ResetSprites();

        m_Customer.CurrentPosition = null;

        // GameManager is called last, after every field above is cleared, so it receives a fully
        // reset customer.
        MonoSingleton<GameManager>.Instance.ResetCustomer(m_Customer);
    }
}
