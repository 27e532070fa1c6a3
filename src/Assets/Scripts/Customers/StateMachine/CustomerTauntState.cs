/*
 * Customer state for taunting the player. Entering it spreads the taunt to a couple partner or to
 * the whole group. Update drains taunt patience, and when patience runs out NextAction chooses
 * between leaving and fighting the player. The player's commands produce dialogue and state
 * changes, some of them random.
 */
using UnityEngine;

public class CustomerTauntState : CustomerState 
{

    public CustomerTauntState( ) 
    {
    }

    public override void Enter( BaseController controller ) 
    {
        // The controller must be a CustomerController; any other type makes the `as` cast yield
        // null, and the field read then throws.
        m_Customer = ( controller as CustomerController ).m_Customer;

        m_Customer.SetTaunt();
        // ChangeState sets the current state before calling Enter. So when the partner's Enter
        // runs, this customer already counts as taunting, and the spread stops after one hop
        // instead of bouncing back and forth.
        if( m_Customer.CustomerType == Customer.eCustomerType.COUPLE && !( m_Customer.Group[ 0 ].Controller.GetStateMachine().CurrentState is CustomerTauntState) && !( m_Customer.Group[ 0 ].Controller.GetStateMachine( ).CurrentState is CustomerWaitDoor ) )
        {
            m_Customer.Group[ 0 ].Controller.GetStateMachine( ).ChangeState( m_Customer.Group[ 0 ].Controller, new CustomerTauntState( ) );
        } else if( m_Customer.CustomerType == Customer.eCustomerType.GROUP )
        {
            // Every member that is not already taunting is switched. The same check keeps the
            // members' Enter calls from switching each other again.
            for( int i = 0; i < m_Customer.Group.Count; i++ )
            {
                if( !(m_Customer.Group[i].Controller.GetStateMachine().CurrentState is CustomerTauntState ))
                {
                    m_Customer.Group[ i ].Controller.GetStateMachine( ).ChangeState( m_Customer.Group[ i ].Controller, new CustomerTauntState( ) );
                }
            }
        }
    }

	public override void Update( )
    {
        // Drain is deltaTime × TimeSpeed × ReduceTimeSpeed per frame. Example: with both factors
        // at 1, a patience of 5 runs out after about 5 seconds; with TimeSpeed at 2 it runs out in
        // about 2.5.
        m_Customer.CurrentTauntPatience -= Time.deltaTime * m_Customer.TimeSpeed * LevelManager.Instance.ReduceTimeSpeed;

        if( m_Customer.CurrentTauntPatience < 0 )
        {
            // Acts when nothing is selected, when the selected customer's NotNullGroup is false,
            // or when this customer is not the selected one's Group[0]. Otherwise it falls to the
            // door-waiting branch below.
            if ( GameManager.Instance.SelectedCustomer == null || !GameManager.Instance.SelectedCustomer.NotNullGroup || m_Customer != GameManager.Instance.SelectedCustomer.Group[ 0 ] )
            {
                // A NextAction other than these three cases does nothing, and the check repeats
                // every frame while patience keeps falling.
                switch( m_Customer.NextAction )
                {
                    case CustomerStateMachine.eAction.TAUNT_LEAVE:
                        m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
                        break;

                    case CustomerStateMachine.eAction.TAUNT_FIGHT:
                        // avoiding create fights at the same time with fight vs player
                        if( !LevelManager.Instance.CurrentLevel.m_CanFight || ( m_Customer.SpecialAction != null && m_Customer.SpecialAction is SpecialAtrezzo ) )
                        {
                            // Leaves instead of fighting when the level forbids fights or the
                            // special action is a SpecialAtrezzo.
                            m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
                        } else if( GameManager.Instance.CanFightAgainstPlayer )
                        {
                            // Fights only if GameManager allows a fight against the player;
                            // otherwise it leaves.
                            m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerFightVSPlayer( ) );
                        } else
                        {
                            m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
                        }
                        break;

                    case CustomerStateMachine.eAction.FIGTH_AGAINST_PLAYER:
                        // Adds a further condition: TimeSpeed must be exactly 1.0. A customer who
                        // has been sped up or slowed down leaves instead.
                        if( m_Customer.TimeSpeed != 1.0f || !LevelManager.Instance.CurrentLevel.m_CanFight || ( m_Customer.SpecialAction != null && m_Customer.SpecialAction is SpecialAtrezzo ) )
                        {
                            m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
                        } else
                        {
                            if( GameManager.Instance.CanFightAgainstPlayer )
                            {
                                m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerFightVSPlayer( ) );
                            } else
                            {
                                m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
                            }
                        }
                        break;
                }
            }
            // for couples waiting in door
            else if( m_Customer.CurrentTauntPatience < -10.0f )
            {
                // Waits until patience is 10 units below zero. It then leaves only if there is no
                // special action or that action's Event allows leaving, and it clears the
                // selection.
                if( m_Customer.SpecialAction == null || m_Customer.SpecialAction.Event.CanLeave )
                {
                    m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
                    GameManager.Instance.SetSelectedCustomer( null );
                }
            }
        }
    }

    /// <summary>
    /// A drunk customer holding a bribe hands the bribe over. Otherwise Random.Range(0, 100) yields
    /// 0–99, so the taunt line plays in 85 of 100 selections.
    /// </summary>
    public override void OnSelect( ) 
    {
        if( m_Customer.Drunk && m_Customer.HasBribery )
        {
            // return a drunk solution
            CanvasManager.Instance.StartCoroutine( CanvasManager.Instance.DeliverItem( true, Clipboard.Document.BRIBERY, null, false, m_Customer.Bribery ) );
        } else if( Random.Range(0, 100) < 85 )
        {
            if( m_Customer.CustomerType == Customer.eCustomerType.COUPLE )
            {
                // Both couple members are marked with Salute.
                m_Customer.Salute = true;
                m_Customer.Group[0].Salute = true;
            }
            // Group[0] is read only for couples, because of the short-circuit. Singles, and the
            // couple member standing further left, speak from the left slot; the other couple
            // member speaks from the right.
            if(  m_Customer.CustomerType != Customer.eCustomerType.COUPLE || m_Customer.transform.position.x < m_Customer.Group[0].transform.position.x  )
            {
                DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.TAUNT ) );
            } else
            {
                DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.CUSTOMER_RIGHT, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.TAUNT ) );
            }

            // This is an independent second roll. Outside the bribe case the player answers about
            // 0.85 × 0.85 ≈ 72% of the time.
            if( Random.Range(0, 100) < 85 )
            {
                DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.TAUNT_ANS ) );
            }
        }
    }

    public override void EnterDisco( ) 
    {
        DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.IN ) );

        CoupleDialogue( LanguageManager.DialoguesKeys.IN_ANS );

        if( m_Customer.CustomerType == Customer.eCustomerType.COUPLE )
        {
            // A couple member moves to CustomerWaitDoor rather than entering directly. That state
            // then hands the selection to the partner.
            m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerWaitDoor( ) );
        } else
        {
            m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerEnterDiscoState( ) );
        }
    }

    public override void BeatIt( ) 
    {
        // Couples always leave. The spoken lines are skipped when a special action is set.
        if( m_Customer.CustomerType == Customer.eCustomerType.COUPLE )
        {
            if( m_Customer.SpecialAction == null )
            {
                DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.OUT ) );

                // If the partner is not yet waiting at the door, both answer and the partner's
                // sprite is flipped. Otherwise this customer answers alone from the left.
                if( !(m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor ))
                {
                    CoupleDialogue( LanguageManager.DialoguesKeys.OUT_ANS );
                    m_Customer.Group[0].Controller.FlipX(false);
                } else
                {
                    DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.OUT_ANS ) );
                }
            }

            CanvasManager.Instance.SetActiveButtons( false );
            m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
        } else
        {
            // A fight starts only when all three hold: the customer is angry, the level allows
            // fights, and the special action is not a SpecialAtrezzo. Every other case leaves.
            if( m_Customer.Angry && LevelManager.Instance.CurrentLevel.m_CanFight && ( m_Customer.SpecialAction == null || !( m_Customer.SpecialAction is SpecialAtrezzo ) ) )
            {
                m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerFightVSPlayer( ) );
                m_Customer.Controller.Animator.SetBool( "fight", true );

                // The left UI portrait's animator is set to the same fight flag as the customer's
                // animator.
                CameraManager.Instance.customerAloneLeftUI.Animator.SetBool( "fight" , true);

            } else
            {
                if( m_Customer.SpecialAction == null )
                {
                    DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.OUT ) );
                    DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.OUT_ANS ) );
                }

                CanvasManager.Instance.SetActiveButtons( false );
                m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
            }
        }
    }

    public override void Mediate( )
    {
        // The flag lets the line play only once per state instance.
        if( !m_Mediate ) 
        {
            m_Mediate = true;
            DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.MED ) );
        }
    }

    public override void AskDocumentation( bool dialogue = true )
    {
        // Runs once per state instance, and never after a fight has started.
        if( !m_FightStarted && !m_AskDoc )
        {
            if( dialogue )
            {
                DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.DOCS ) );
            }

            // CheckPatience runs before the document request starts.
            CheckPatience();

            m_Customer.StartCoroutine( m_Customer.SendDocument( ) );

            m_AskDoc = true;
        }
    }
}
