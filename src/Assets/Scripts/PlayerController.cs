/*
 * Player controller that builds its state machine in Awake and forwards a hit to the currently
 * selected customer's active state.
 */
using UnityEngine;

public class PlayerController : BaseController
{
    private Player m_Player;

    public Player PlayerRef
    {
        get { return m_Player; }
    }

    public override StateMachine GetStateMachine()
    {
        return m_StateMachine;
    }

    void Awake()
    {
        // Created in Awake so GetStateMachine already returns it when other scripts' Start methods
        // run.
        m_StateMachine = new PlayerStateMachine();
        m_Player = GetComponent<Player>();
    }

    /// <summary>
    /// Calls Hit on the selected customer's current state, whatever that state is.
    /// </summary>
    public void HitByCostumer()
    {
        MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState.Hit();
    }
}
