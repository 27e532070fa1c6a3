/*
 * Holding state for a couple member who has been let in. Entering hides the buttons and the
 * outline, then a coroutine waits for dialogue to end, starts the walk to the door and passes the
 * selection on. Update and every player command do nothing here.
 */
using System.Collections;
using UnityEngine;

public class CustomerWaitDoor : CustomerState 
{
    public CustomerWaitDoor( ) 
    {
    }

    public override void Enter( BaseController controller ) 
    {
        CanvasManager.Instance.SetActiveButtons( false );
        m_Customer = ( controller as CustomerController ).m_Customer;

        m_Customer.Controller.SetOutlineActive( false );

        m_Customer.StartCoroutine( ChangeSelectedCustomer( ) );
    }

    private IEnumerator ChangeSelectedCustomer( )
    {
        while ( DialogueManager.Instance.IsActiveDialogueUINotDonnie ) yield return null;

        m_Customer.StartCoroutine( m_Customer.MoveToDoor( ) );

        if( m_Customer.NotNullGroup )
        {
            // so the second couple member have to select
            if( m_Customer.Group[ 0 ].Controller.GetStateMachine( ).CurrentState is CustomerWaitDoor )
            {
                GameManager.Instance.SetSelectedCustomer( null );
            } else
            {
                GameManager.Instance.SetSelectedCustomer( m_Customer.Group[ 0 ], false );
            }
        }
    }

    public override void Update( ) 
    {
    }

    public override void OnSelect( ) 
    {
    }

    public override void EnterDisco( ) 
    {
    }

    public override void BeatIt( ) 
    {
    }

    public override void Mediate( )
    {
    }

    public override void AskDocumentation( bool dialogue = true )
    {
    }
}
