/*
 * Tracks a controller's current, previous and next state, forwards each per-frame Update to the
 * current state, and switches states by calling Enter on the new one. Initialise must run before
 * Update has any effect. The outgoing state gets no call when the state changes. The boolean
 * properties sort the current or previous state by its concrete customer state type, so callers
 * can ask whether a customer is fighting, busy or settled.
 */
using UnityEngine;

public abstract class StateMachine
{
    #region " Variables "

    // Current Machine State
    IState m_CurrentState;

    // Previous Machine State
    IState m_PreviousState;

    // Next Machine State
    IState m_NextState;

    // UniqueKey to identify it
    public uint ID = 0;

    #endregion

    #region " Propertys "

    public IState CurrentState
    {
        get { return m_CurrentState; }
        set { m_CurrentState = value; }
    }

    public IState PreviousState
    {
        get { return m_PreviousState; }
    }

    public IState NextState
    {
        get { return m_NextState; }
        set { m_NextState = value; }
    }

    #endregion

    #region " Constructors "

    /// <summary>
    /// Protected, so only subclasses can be created.
    /// </summary>
    protected StateMachine( ) { }

    #endregion

    #region " Methods "

    /// <summary>
    /// A null firstState leaves the machine empty, and Update then does nothing until ChangeState
    /// supplies a state.
    /// </summary>
    public void Initialise( BaseController controller, IState firstState )
    {
        m_CurrentState = firstState;

        if( m_CurrentState != null )
        {
            m_CurrentState.Enter( controller );
        }
    }

    /// <summary>
    /// Only the current state is cleared. PreviousState and NextState keep their old values.
    /// </summary>
    public void Release( )
    {
        m_CurrentState = null;
    }

    public void Update( )
    {
        if( m_CurrentState != null )
        {
            m_CurrentState.Update( );
        }
    }

    /// <summary>
    /// A null newState is ignored and nothing changes. Otherwise the old current state becomes
    /// PreviousState, and NextState and CurrentState both point at the new state before its Enter
    /// runs.
    /// </summary>
    public void ChangeState( BaseController controller, IState newState )
    {
        if( newState != null )
        {
            m_PreviousState = m_CurrentState;
            NextState = newState;
            m_CurrentState = newState;

            m_CurrentState.Enter( controller );
        }
    }

    #endregion
    // Estados que no es menester molestar 
    public bool IsInStableState
    {
        // A null current state counts as stable, because every `is` test is false.
        get { return !( m_CurrentState is CustomerEnterDiscoState ) && !( m_CurrentState is CustomerLeaveState ) && !( m_CurrentState is CustomerHitLeaveState ) && !(m_CurrentState is CustomerDeactivateState) && !(m_CurrentState is CustomerEnterQueueState) && !(m_CurrentState is CustomerWaitDoor); 
        }
    }
    public bool IsInActiveState
    {
        // A null current state gives false here.
        get { return m_CurrentState is CustomerFightVSEnemy || m_CurrentState is CustomerTroubledState || m_CurrentState is CustomerTauntState  || m_CurrentState is CustomerFightVSPlayer || m_CurrentState is CustomerIdleState;}
    }

    public bool WasFight
    {
        // Same three fight types as IsFighting, but tested on the state that was left most
        // recently.
        get { return m_PreviousState is CustomerFightVSEnemy || m_PreviousState is CustomerTroubledState || m_PreviousState is CustomerFightVSPlayer; }
    }

    public bool IsFighting
    {
        get { return m_CurrentState is CustomerFightVSEnemy || m_CurrentState is CustomerTroubledState || m_CurrentState is CustomerFightVSPlayer; }
    }

    public bool IsQueueFight
    {
        // The fight subset without CustomerFightVSPlayer.
        get { return m_CurrentState is CustomerFightVSEnemy || m_CurrentState is CustomerTroubledState; }
    }

}
