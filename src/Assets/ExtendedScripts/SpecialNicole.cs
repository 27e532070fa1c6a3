using System.Collections;

// A visitor with dialogue and a choice: the favor's flow, with the event's own keys and choices
public class SpecialNicole : SpecialFavor
{
    // No choice on Mediate: the event's lines, then the buttons again
    public override IEnumerator OnMediate()
    {
        yield return m_Customer.StartCoroutine(base.OnMediate());
        CanvasManager.Instance.SetActiveButtons(true);
    }
}
