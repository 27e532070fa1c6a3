/*
 * Customer state for being picked on by the partner in Group[0], who is expected to be in
 * CustomerFightVSEnemy. Entering records the partner in Fights and blocks further fights. Update
 * drains patience at a fixed rate and, once it runs out with neither member selected, splits the
 * pair: the partner goes idle and this customer leaves. EnterDisco and BeatIt run coroutines that
 * wait for dialogue, close the right canvas, break the pair, and then select the partner.
 */
using System.Collections;
using UnityEngine;

public class CustomerTroubledState : CustomerState 
{
    /// <summary>
    /// Patience units drained per second. Example: 7 units last 2 seconds.
    /// </summary>
    public const    float   PATIENCIE_SPEED = 3.5f;

    public CustomerTroubledState( ) 
    {
    }

    public override void Enter( BaseController controller ) 
    {
        m_Customer = ( controller as CustomerController ).m_Customer;
        m_Customer.CanFight = false;
        m_Customer.Fights.Add( m_Customer.Group[ 0 ] );
    }
    public override void OnSelect( ) 
    {
    }

    public override void Update( )
    {
        if( m_Customer.SpecialAction == null )
        {
            // Unlike the taunt drain, this ignores TimeSpeed. It stops entirely while a special
            // action is set.
            m_Customer.CurrentTroubledPatience -= Time.deltaTime * PATIENCIE_SPEED;

            if( GameManager.Instance.SelectedCustomer != m_Customer )
            {
                // If NotNullGroup is false, nothing happens here, even when patience is below
                // zero.
                if( m_Customer.NotNullGroup && GameManager.Instance.SelectedCustomer != m_Customer.Group[ 0 ] )
                {
                    if( m_Customer.CurrentTroubledPatience < 0 )
                    {
                        m_Customer.ResetFightAnimations( );

                        Customer customer = m_Customer.Group[ 0 ];

                        // Both sides break the fight before either changes state.
                        customer.BreakCoupleFight( );
                        m_Customer.BreakCoupleFight( );

                        customer.Controller.GetStateMachine( ).ChangeState( customer.Controller, new CustomerIdleState( ) );
                        m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
                    }
                }
            }
        }
    }

    public override void EnterDisco( ) 
    {
        // Runs on GameManager, so the coroutine is not tied to this customer's GameObject.
        GameManager.Instance.StartCoroutine( EnterDiscoCoroutine() );
    }

    private IEnumerator EnterDiscoCoroutine( )
    {
        // The partner must be in CustomerFightVSEnemy. Otherwise the `as` cast yields null, and
        // the property read throws.
        Customer enemy = m_Customer.Group[ 0 ];

        // stop a possible coroutine
        if( ( enemy.Controller.GetStateMachine( ).CurrentState as CustomerFightVSEnemy ).BullShitCorotuine != null )
            enemy.StopCoroutine( ( enemy.Controller.GetStateMachine( ).CurrentState as CustomerFightVSEnemy).BullShitCorotuine );

        DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.IN ) );

        m_Customer.ResetFightAnimations( );

        CanvasManager.Instance.ResetCanvasAnimations();

        while ( DialogueManager.Instance.IsActiveDialogueUINotDonnie ) yield return null;

        // Runs only once IsActiveDialogueUINotDonnie is false.
        GameManager.Instance.SelectedCustomer = null;

        // Resumes only after the right canvas has finished changing to NONE.
        yield return GameManager.Instance.StartCoroutine( CanvasManager.Instance.ChangeRightState( CanvasManager.RightCanvasState.NONE ) );

        enemy.BreakCoupleFight( );
        m_Customer.BreakCoupleFight( );

        m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerEnterDiscoState( ) );
        // This customer goes in, while the partner turns on the player and becomes selected at
        // normal speed.
        enemy.Controller.GetStateMachine( ).ChangeState( enemy.Controller, new CustomerFightVSPlayer( ) );

        CoupleDialogue( LanguageManager.DialoguesKeys.ENTER_BULLIED );

        GameManager.Instance.SetNormalSpeed();
        GameManager.Instance.SetSelectedCustomer( enemy, false );
    }

    public override void BeatIt( ) 
    {
        GameManager.Instance.StartCoroutine( BeatItCoroutine(  ) );
    }

    /// <summary>
    /// Same sequence as entering, except this customer leaves and the partner goes idle.
    /// </summary>
    private IEnumerator BeatItCoroutine( )
    {
        CanvasManager.Instance.SetActiveButtons( false );
        Customer enemy = m_Customer.Group[ 0 ];

        if( m_Customer.SpecialAction == null )
        {
            DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.OUT ) );
        }

        CoupleDialogue( LanguageManager.DialoguesKeys.OUT_BULLIED );

        if( ( enemy.Controller.GetStateMachine( ).CurrentState as CustomerFightVSEnemy ).BullShitCorotuine != null )
            enemy.StopCoroutine( ( enemy.Controller.GetStateMachine( ).CurrentState as CustomerFightVSEnemy ).BullShitCorotuine );

        while ( DialogueManager.Instance.IsActiveDialogueUINotDonnie ) yield return null;

        m_Customer.ResetFightAnimations( );

        CanvasManager.Instance.ResetCanvasAnimations();

        GameManager.Instance.SelectedCustomer = null;

        yield return GameManager.Instance.StartCoroutine( CanvasManager.Instance.ChangeRightState( CanvasManager.RightCanvasState.NONE ) );

        enemy.BreakCoupleFight( );
        m_Customer.BreakCoupleFight( );

        m_Customer.Controller.GetStateMachine( ).ChangeState( m_Customer.Controller, new CustomerLeaveState( ) );
        enemy.Controller.GetStateMachine( ).ChangeState( enemy.Controller, new CustomerIdleState( ) );

        // Resets the partner to 1.0, the exact value the taunt state's FIGTH_AGAINST_PLAYER branch
        // requires before a fight.
        enemy.TimeSpeed = 1.0f ;

        GameManager.Instance.SetSelectedCustomer( enemy , false);
    }

    public override void Mediate( )
    {
        // The flag lets the line play only once per state instance.
        if( !m_Mediate ) 
        {
            m_Mediate = true;
            DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.FIGHTVSPLAYER_MED ) );

            CoupleDialogue( LanguageManager.DialoguesKeys.MED_BULLIED );
        }
    }

    /// <summary>
    /// Only plays dialogue: no document is sent, and unlike the taunt state it has no once-only
    /// guard.
    /// </summary>
    public override void AskDocumentation( bool dialogue = true )
    {
        if( dialogue )
        {
            DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.DOCS ) );

            // si custom esta a la derecha
            if( m_Customer.transform.position.x > m_Customer.Group[ 0 ].transform.position.x )
            {
                // The reply uses the left slot when this customer stands to the right of the
                // partner. When the x positions are equal, it uses the right slot.
                DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.FIGHTVSPLAYER_DOC ) );
            } else
            {
                DialogueManager.Instance.RequestDialogueUI( DialogueManager.DialogueActive.CUSTOMER_RIGHT, LanguageManager.Instance.GetDialogueKey( LanguageManager.DialoguesKeys.FIGHTVSPLAYER_DOC ) );
            }
        }
    }
}
