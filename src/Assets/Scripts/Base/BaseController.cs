using UnityEngine;

public abstract class BaseController : MonoBehaviour
{
    protected StateMachine m_StateMachine;

    public abstract StateMachine GetStateMachine();

    // Runs the current state every frame: patience, taunts and fights advance here
    void Update()
    {
        if (m_StateMachine != null)
        {
            m_StateMachine.Update();
        }
    }
}
