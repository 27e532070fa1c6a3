/*
 * Drives a customer who is fighting another customer in the queue; the opponent is Group[0]. Enter
 * decides whether this customer walks to the opponent or only speeds up the fight patience, then
 * records the fight. Selecting the pair starts a repeating taunt coroutine. Mediate rolls once for
 * success and hands off to a coroutine that waits for the dialogue to close and sends the opponent
 * idle. That coroutine then either calms this customer or turns it on the player through
 * CustomerFightVSPlayer.
 */
using System.Collections;
using UnityEngine;

public class CustomerFightVSEnemy : CustomerState
{
    public const float PATIENCIE_SPEED = 2f;
    const float DELAY = 5f;
    private const float MEDIATE_SUCCESS = 50f;

    public IEnumerator BullShitCorotuine;

    public CustomerFightVSEnemy()
    {

    }

    public override void Enter(BaseController controller)
    {
        m_Customer = ((CustomerController)controller).m_Customer;
        m_Customer.CanFight = false;

        // Tutorial customers skip both the approach and the patience update.
        if (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialTutorial))
        {
            // The walk starts when the opponent is in this fight state but has not begun moving,
            // or is troubled. If the opponent is already moving in this state, only the fight
            // patience is sped up, by PATIENCIE_SPEED at this customer's position.
            if ((m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy
                && !((CustomerFightVSEnemy)m_Customer.Group[0].Controller.GetStateMachine().CurrentState).MoveStarted)
                || m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerTroubledState)
            {
                m_Customer.StartCoroutine(MoveToOpponent());
            }
            else if (m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy)
            {
                MonoSingleton<GameManager>.Instance.UpdatePatienceFight(PATIENCIE_SPEED, m_Customer.CurrentPosition);
            }
        }

        // Counted each time Enter runs, tutorial or not.
        MonoSingleton<StatManager>.Instance.SessionStats.SessionQueueFights++;
        m_Customer.Fights.Add(m_Customer.Group[0]);

    }

    IEnumerator LaunchTutorial()
    {
        m_Customer.FightVSQueue();
        MonoSingleton<InputManager>.Instance.Locked();

        while (MonoSingleton<GameManager>.Instance.SelectedCustomer != null)
        {
            yield return null;
        }

        m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(((SpecialTutorial)m_Customer.SpecialAction).Tutorial.DialogueKey, 0, true));
    }

    public override void Update()
    {
    }

    public override void OnSelect()
    {
        // The field doubles as a running flag, so repeated selections do not stack taunt loops.
        // BullShit clears it when it ends normally.
        if (BullShitCorotuine == null)
        {
            m_Customer.StartCoroutine(BullShitCorotuine=BullShit());
        }
    }

    public override void EnterDisco()
    {
        // Started on GameManager rather than on the customer, so this dialogue coroutine is not
        // among the customer's own coroutines.
        MonoSingleton<GameManager>.Instance.StartCoroutine(EnterDiscoCoroutine());
    }

    IEnumerator EnterDiscoCoroutine()
    {
        MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.IN), "-1");
        CoupleDialogue(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_IN_F);
        while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }
    }

    public override void BeatIt()
    {
        MonoSingleton<GameManager>.Instance.StartCoroutine(BeatItCoroutine());
    }

    IEnumerator BeatItCoroutine()
    {
        MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT), "-1");
        CoupleDialogue(LanguageManager.DialoguesKeys.OUT_BULLY);
        while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }
    }

    public override void Mediate()
    {
        // m_Mediate limits this to one attempt per state instance.
        if (!m_Mediate)
        {
            m_Mediate = true;
            if (BullShitCorotuine != null)
            {
                // Stops the taunts but leaves the field set, so OnSelect does not start them again
                // in this state.
                m_Customer.StopCoroutine(BullShitCorotuine);
            }
            MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.MED_FIGHT), "-1");
            // Range with int arguments yields 0 to 99, so values below 50 succeed in 50 of 100
            // rolls.
            float random = UnityEngine.Random.Range(0, 100);
            if (random < MEDIATE_SUCCESS)
            {
                MonoSingleton<StatManager>.Instance.SessionStats.SessionMediateSuccess++;
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                CoupleDialogue(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_MED_S);
                MonoSingleton<GameManager>.Instance.StartCoroutine(QuitEnemyCanvasMediate(true));
            }
            else
            {
                MonoSingleton<StatManager>.Instance.SessionStats.SessionMediateFail++;
                MonoSingleton<InputManager>.Instance.Locked();
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                CoupleDialogue(m_Customer.Bidireccional ? LanguageManager.DialoguesKeys.FIGHTVSPLAYER_MED_F_BIDIRECCIONAL : LanguageManager.DialoguesKeys.FIGHTVSPLAYER_MED_F_MONODIRECCIONAL);
                MonoSingleton<GameManager>.Instance.StartCoroutine(QuitEnemyCanvasMediate(false));
            }
            MonoSingleton<GameManager>.Instance.SetNormalSpeed();
        }
    }

    IEnumerator QuitEnemyCanvasMediate(bool idle)
    {
        // Kept in a local so the same opponent is used throughout, including after the couple is
        // broken.
        Customer enemy = m_Customer.Group[0];

        // Couple switching is blocked until the mediate dialogue has closed. After that the
        // opponent is set to idle and told to leave.
        MonoSingleton<InputManager>.Instance.CanChangeCouple = false;
        while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI)
        {
            yield return null;
        }
        MonoSingleton<InputManager>.Instance.CanChangeCouple = true;

        enemy.Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerIdleState());
        enemy.NextAction = CustomerStateMachine.eAction.TAUNT_LEAVE;

        if (m_Customer.NotNullGroup)
        {
            m_Customer.Group[0].BreakCoupleFight();
        }
        m_Customer.BreakCoupleFight();

        // Success: this customer also goes idle and leaves, and its fight animations and the
        // canvas animations are reset.
        if (idle)
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerIdleState());
            m_Customer.NextAction = CustomerStateMachine.eAction.TAUNT_LEAVE;
            m_Customer.ResetFightAnimations();

            MonoSingleton<CanvasManager>.Instance.ResetCanvasAnimations();
        }
        else
        {
            // Failure: the right canvas is closed and the selection cleared before switching to
            // CustomerFightVSPlayer. Because nobody is then selected, that state's Enter sends the
            // customer toward the player.
            yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));

            MonoSingleton<GameManager>.Instance.SelectedCustomer = null;
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            m_Customer.Controller.Animator.SetBool("fight", true);
        }

        m_Customer.Controller.FlipX(false);
        enemy.Controller.FlipX(false);

        if (idle)
        {
            // On success the selection is cleared and then given back to this customer once the
            // canvas has closed.
            yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));

            MonoSingleton<GameManager>.Instance.SelectedCustomer = null;
            MonoSingleton<GameManager>.Instance.SetSelectedCustomer(m_Customer, false);
        }
    }

    public override void AskDocumentation(bool dialogue = true)
    {
        // With dialogue set to false, nothing happens.
        if (dialogue)
        {
            MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.DOCS), "-1");
            CoupleDialogue(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_DOC);
        }
    }

    IEnumerator BullShit()
    {
        // Starting at DELAY makes the first taunt play as soon as no dialogue is open. After that
        // one plays every DELAY seconds of frame time.
        float time = DELAY;
        // Runs while this state is current, the customer is not hit and this customer or its
        // opponent is selected. A null selection fails the equality checks before Selected is
        // read.
        while (m_Customer.Controller.GetStateMachine().CurrentState == this 
            && !m_Customer.Hit 
            && (MonoSingleton<GameManager>.Instance.SelectedCustomer == m_Customer
            || MonoSingleton<GameManager>.Instance.SelectedCustomer == m_Customer.Group[0]) 
            && MonoSingleton<GameManager>.Instance.SelectedCustomer.Selected)
        {
            time += Time.deltaTime;

            if (!MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI && time>= DELAY)
            {
                time = 0;
                // The argument is true when this customer stands to the right of its opponent.
                LoadDialogue(m_Customer.transform.position.x > m_Customer.Group[0].transform.position.x);
            }

            yield return null;
        }
        // Cleared on a normal exit so a later OnSelect can restart the loop.
        BullShitCorotuine = null;
    }
}
