/// <summary>
/// A StateMachine subclass whose constructor and Start method both have empty bodies.
/// </summary>
public class PlayerStateMachine : StateMachine
{
    public PlayerStateMachine()
    {
    }

    void Start()
    {
        
    }
}
