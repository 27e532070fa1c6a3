using System.Collections;

// A nerd: leaves the queue for NerdsPos, then the VIP's flow
public class SpecialNerd : SpecialVIP
{
    public override IEnumerator OnSelect()
    {
        m_Customer = GameManager.Instance.SelectedCustomer;
        InputManager.Instance.Locked();
        CanvasManager.Instance.SetActiveButtons(false);
        // El nerd sale de la cola y viene a su sitio junto a la puerta
        m_Customer.CurrentPosition = null;
        GameManager.Instance.RelocateCustomers();
        yield return m_Customer.StartCoroutine(m_Customer.MovePosition(GameManager.Instance.NerdsPos.position));
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT));
        CanvasManager.Instance.SetActiveButtons(true);
    }
}
