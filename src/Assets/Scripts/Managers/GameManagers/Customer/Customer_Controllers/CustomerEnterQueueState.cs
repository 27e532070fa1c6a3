/*
 * Places a customer who is entering the queue at one of two spawn points and starts its walk to
 * its initial position. The other state callbacks are empty, so player actions have no effect
 * while the customer walks in.
 */
using UnityEngine;

public class CustomerEnterQueueState : CustomerState
{
    const float TIME = 10f;
    public CustomerEnterQueueState( )
    {
    }
    public override void Enter(BaseController controller)
    {
        m_Customer = ((CustomerController)controller).m_Customer;
        // Late arrivals spawn at the second point: with a day time of 300, that is any time past
        // 285. So do special-event customers whose event is not queued.
        if ((MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayTime * 0.95f) < MonoSingleton<LevelManager>.Instance.CurrentTime
            || (m_Customer.SpecialAction != null
            && !m_Customer.SpecialAction.Event.Queue))
        {
            m_Customer.transform.position = MonoSingleton<GameManager>.Instance.Spawn2Exit3.position;
        }
        else
        {
            m_Customer.transform.position = MonoSingleton<GameManager>.Instance.Spawn1Exit1.position;
        }

        if (m_Customer.CurrentPosition == null)
        {
            Debug.Log("NULL Position EnterQueueState");
        }

        if (m_Customer.SpecialAction != null && m_Customer.SpecialAction is SpecialTutorial)
        {
            if (((SpecialTutorial)m_Customer.SpecialAction).Tutorial.Ttype == SpecialTutorial.TutotrialType.UNI_FIGHT
                || ((SpecialTutorial)m_Customer.SpecialAction).Tutorial.Ttype == SpecialTutorial.TutotrialType.BI_FIGHT)
            {
                // Fight tutorials turn off clicking on the queue.
                MonoSingleton<GameManager>.Instance.ClickableQueue(false, false);
            }
        }

        m_Customer.StartCoroutine(m_Customer.MoveToInitialPosition());

        MonoSingleton<AudioManager>.Instance.ReloadPeopleVolume();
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
}
