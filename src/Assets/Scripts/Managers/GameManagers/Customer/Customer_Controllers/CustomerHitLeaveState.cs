/*
 * Removes a customer who has been hit and is leaving. For a special-action customer, the event's
 * ID either picks a game-over outcome in LoadManager or, for three events, adds 50 to the
 * session's fine money; other IDs change nothing. The customer then leaves its group and gives up
 * its position, the remaining customers are relocated and the state exits. After that,
 * RulesManager checks for an error unless the credits are running. Every player action is ignored
 * in this state.
 */
using UnityEngine;


using static CinematicManager;
public class CustomerHitLeaveState : CustomerState
{
    public CustomerHitLeaveState()
    {

    }

    public override void Enter(BaseController controller)
    {
        m_Customer = ((CustomerController)controller).m_Customer;

        m_Customer.Emoticon.SetBool("group", false);

        if (m_Customer.SpecialAction != null)
        {
            switch (m_Customer.SpecialAction.Event.EventID)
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
				        MonoSingleton<LoadManager>.Instance.GameOver = eGameOver.HIT_GOON;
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
                        MonoSingleton<LoadManager>.Instance.GameOver = eGameOver.HIT_DEAL;
						break;
					case "EVENT_24": 
					case "EVENT_44":
					case "EVENT_89":
					case "EVENT_113":
                        MonoSingleton<LoadManager>.Instance.GameOver = eGameOver.HIT_LIZ;
						break;
					case "EVENT_76":
					case "EVENT_93":
					case "EVENT_109":
                        MonoSingleton<LoadManager>.Instance.GameOver = eGameOver.HIT_VINNIE;
						break;
					case "EVENT_39":
					case "EVENT_63":
					case "EVENT_102":
					    MonoSingleton<StatManager>.Instance.SessionStats.SessionFineMoney += 50u;
					    break;
			}
        }

        LeaveGroup();
        // The position is cleared before RelocateCustomers is called, and the error check comes
        // last, after Exit.
        m_Customer.CurrentPosition = null;
        MonoSingleton<GameManager>.Instance.RelocateCustomers();
        Exit();

        if (!MonoSingleton<GameManager>.Instance.Credits)
        {
            MonoSingleton<RulesManager>.Instance.CheckError(null, false, true);
        }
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
