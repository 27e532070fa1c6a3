/*
 * Takes a customer out of the line. Enter may record a game-over outcome or a fine for certain
 * special events, and sends a couple's partner out too. It then counts the departure or sets a
 * taunt, detaches the group and starts the walk to the exit. Every other handler is empty, so
 * player actions on a leaving customer do nothing.
 */
using UnityEngine;

public class CustomerLeaveState : CustomerState
{
    public CustomerLeaveState() : base() { }

    public override void Enter(BaseController controller)
    {
        m_Customer = ((CustomerController)controller).m_Customer;

        m_Customer.Controller.SetOutlineActive(false);

        // Outcomes are assigned only while no game over is set, so the first qualifying special to
        // leave decides it.
        if (m_Customer.SpecialAction != null && LoadManager.Instance.GameOver == CinematicManager.eGameOver.NONE)
        {
            string specialEvent = m_Customer.SpecialAction.Event.EventID;
            // Each listed event ID maps to one game-over outcome, except the last group, which
            // adds to the session fine money. Unlisted IDs change nothing here.
            switch (specialEvent)
            {
                case "EVENT_21":
                case "EVENT_22":
                case "EVENT_42":
                case "EVENT_43":
                case "EVENT_51":
                case "EVENT_54":
                case "EVENT_62":
                case "EVENT_95":
                case "EVENT_99":
                case "EVENT_111":
                case "EVENT_114":
                case "EVENT_115":
                    LoadManager.Instance.GameOver = CinematicManager.eGameOver.NOT_ENTER_GOON;
                    break;
                case "EVENT_46":
                case "EVENT_47":
                case "EVENT_49":
                case "EVENT_50":
                case "EVENT_58":
                case "EVENT_60":
                case "EVENT_71":
                case "EVENT_77":
                case "EVENT_128":
                    LoadManager.Instance.GameOver = CinematicManager.eGameOver.NOT_ENTER_DEAL;
                    break;
                case "EVENT_24":
                case "EVENT_44":
                case "EVENT_89":
                case "EVENT_113":
                    LoadManager.Instance.GameOver = CinematicManager.eGameOver.NOT_ENTER_LIZ;
                    break;
                case "EVENT_76":
                case "EVENT_93":
                case "EVENT_109":
                    LoadManager.Instance.GameOver = CinematicManager.eGameOver.NOT_ENTER_VINNIE;
                    break;
                case "EVENT_13":
                case "EVENT_39":
                case "EVENT_63":
                case "EVENT_102":
                case "EVENT_171":
                case "EVENT_172":
                case "EVENT_173":
                case "EVENT_174":
                case "EVENT_175":
                case "EVENT_176":
                case "EVENT_178":
                case "EVENT_179":
                case "EVENT_180":
                case "EVENT_181":
                case "EVENT_182":
                case "EVENT_183":
                case "EVENT_184":
                    // The fine is added every time a customer with one of these events leaves.
                    StatManager.Instance.SessionStats.SessionFineMoney += 50u;
                    break;
            }

            if (specialEvent == "EVENT_38")
            {
                m_Customer.SpecialAction.AddToTimeLine(CustomerState.Action.OUT, m_Customer.SpecialAction.Event.OnExit, string.Empty);
            }
        }

        // Leaving a couple takes the partner along unless the partner is already in
        // CustomerLeaveState. This happens only for customers with no special action or a fight
        // special.
        if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE && m_Customer.NotNullGroup && !(m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerLeaveState))
        {
            if (m_Customer.SpecialAction == null || m_Customer.SpecialAction is SpecialFight)
            {
                m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerLeaveState());
            }
        }

        // A customer without a special action that leaves after the day has started is counted as
        // a left person. Otherwise SetTaunt runs, unless the customer asset is EVENT_JAIL or the
        // event's next action is already OUT.
        if (m_Customer.SpecialAction == null && LevelManager.Instance.StartedDay)
        {
            StatManager.Instance.SessionStats.SessionLeftPeople++;
        }
        else
        {
            if (m_Customer.Controller.ScriptableCustomer == null || m_Customer.Controller.ScriptableCustomer.name != "EVENT_JAIL")
            {
                if (m_Customer.SpecialAction == null || m_Customer.SpecialAction.Event.NextAction != CustomerState.Action.OUT)
                {
                    m_Customer.SetTaunt();
                }
            }
        }

        LeaveGroup();

        // Unity cannot start a coroutine on an inactive GameObject, so the exit walk starts only
        // when the customer is active.
        if (m_Customer.gameObject.activeSelf)
        {
            m_Customer.StartCoroutine(m_Customer.MoveToExit());
        }

        AudioManager.Instance.ReloadPeopleVolume();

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
