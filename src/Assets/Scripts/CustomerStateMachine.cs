/// <summary>
/// Defines the customer state and action enums. The current state starts at COUNT, which lies past
/// every real state, and can only be read through a get-only property.
/// </summary>
public class CustomerStateMachine : StateMachine {
    public enum eCustomerState {
        IDLE = 0,
        LEAVE,
        TAUNT,
        TROUBLED,
        FIGHT_AGAINST_PLAYER,
        FIGHT_AGAINST_ENEMY,
        COUNT
    }

    public enum eAction {
        FIGTH_AGAINST_PLAYER = 0,
        TAUNT_LEAVE,
        TAUNT_FIGHT,
        COUNT
    }

    private eCustomerState m_eCurrentState = eCustomerState.COUNT;

    public eCustomerState eCurrentState {
        get { return m_eCurrentState; }
    }
}
