using System.Collections;

// A VIP: comes by car to VIPPos, never leaves on patience; the favor's flow, and his ID when the event gives it
public class SpecialVIP : SpecialFavor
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

    // No choice on Mediate: the event's lines, then the buttons again
    public override IEnumerator OnMediate()
    {
        yield return m_Customer.StartCoroutine(base.OnMediate());
        CanvasManager.Instance.SetActiveButtons(true);
    }
}
