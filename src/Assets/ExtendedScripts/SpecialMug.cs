using System.Collections;

// The mugging (EVENT_124/125): the favor's flow; GameManager.MugAppear reads the choice it records
public class SpecialMug : SpecialFavor
{
    // No choice on Mediate: the event's lines, then the buttons again
    public override IEnumerator OnMediate()
    {
        yield return m_Customer.StartCoroutine(base.OnMediate());
        CanvasManager.Instance.SetActiveButtons(true);
    }
}
