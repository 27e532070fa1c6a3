/*
 * Handles a customer who picks a fight with the player. While this customer is selected, Update
 * counts down a fury timer scaled by the player's Gym stat; when it runs out the player is hit
 * once. The enter, beat-it, mediate and documentation actions each try to defuse the customer
 * through a random roll or a one-time flag. Failed or spent attempts shorten the timer by one
 * second. A taunt coroutine repeats dialogue until the customer leaves this state, is deselected
 * or is hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CustomerFightVSPlayer : CustomerState
{
    const int PERCENTAGE_LEAVE = 30;
    const int PERCENTAGE_ENTER = 70;
    const int PERCENTAGE_MEDIATE = 70;
    const int DECREASE = 1;
    const float BULLSHIT_DELAY = 5f;

    /// <summary>
    /// Seconds left before the customer hits the player. Enter rescales it once, and failed actions
    /// reduce it by DECREASE.
    /// </summary>
    private float m_FuryTime = 10f;

    public CustomerFightVSPlayer()
    {
    }

    public override void Enter(BaseController controller)
    {
        m_Customer = ((CustomerController)controller).m_Customer;
        // Gym acts as a percentage: with Gym 50 the timer becomes 10 × 50 × 0.01 = 5 seconds.
        m_FuryTime = m_FuryTime * MonoSingleton<GameManager>.Instance.PlayerController.PlayerRef.Gym * 0.01f;
        m_Customer.SetFight();

        // If nobody or this customer is selected, input is locked and the customer walks to the
        // player and faces them. Otherwise the customer joins the fight queue, unless its special
        // action is a SpecialFight.
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer == null || MonoSingleton<GameManager>.Instance.SelectedCustomer == m_Customer)
        {
            MonoSingleton<InputManager>.Instance.Locked();
           
            if (m_Customer.SpecialAction == null)
            {
                // Special-action customers keep their running coroutines.
                m_Customer.StopAllCoroutines();
            }
            m_Customer.StartCoroutine(m_Customer.MoveToPlayer());

            FacePlayer();
        }
        else if (MonoSingleton<GameManager>.Instance.SelectedCustomer != m_Customer)
        {
            if (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialFight))
            {
                MonoSingleton<GameManager>.Instance.AddFightQueue(m_Customer);
            }
        }
    }

    private void FacePlayer()
    {
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer == null)
        {
            // Claims the selection only when it is free.
            MonoSingleton<GameManager>.Instance.SetSelectedCustomer(m_Customer, false);
        }
        MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("fight", true);
        MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.FlipX(false, true);
        m_Customer.Controller.FlipX(false);
        if (m_Customer.SpecialAction == null)
        {
            // Special-action customers get no repeating taunts.
            m_Customer.StartCoroutine(BullShit());
        }
        m_Customer.Controller.Animator.SetBool("fight", true);
    }

    public override void Update()
    {
        // The timer runs only while this customer is selected and no hit has happened. Tutorial
        // customers never count down.
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer == m_Customer && !m_FightStarted)
        {
            if (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialTutorial))
            {
                // The decrement is scaled by the level's ReduceTimeSpeed.
                m_FuryTime -= Time.deltaTime * MonoSingleton<LevelManager>.Instance.ReduceTimeSpeed;

                // LevelManager.EnoughTime must also agree. Setting m_FightStarted makes the hit
                // happen only once and blocks the other actions afterwards.
                if (m_FuryTime < 0 && MonoSingleton<LevelManager>.Instance.EnoughTime())
                {
                    MonoSingleton<GameManager>.Instance.PlayerController.HitByCostumer();
                    MonoSingleton<StatManager>.Instance.SessionStats.SessionHitByPeople++;
                    m_FightStarted = true;
                }
            }
        }
    }

    public override void OnSelect()
    {
        MonoSingleton<InputManager>.Instance.Locked();

        // A customer arriving from a fight with another customer gets no opening taunt here.
        if (!(m_Customer.Controller.GetStateMachine().PreviousState is CustomerFightVSEnemy))
        {
            MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER), "-1");
        }

        MonoSingleton<CanvasManager>.Instance.ChangeCanvasColor(true);
    }

    public override void EnterDisco()
    {
        // The ENTER button is switched off before the roll, so the player gets one try unless
        // something turns it back on.
        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.ENTER, false);
        if (!m_FightStarted)
        {
            MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.IN), "-1");
            bool probability = false;
            // Only LOW social class customers can accept. Range(0, 100) gives 0 to 99, so 70 of
            // 100 rolls pass; other classes always refuse.
            if(m_Customer.SocialClass== Customer.eSocialClass.LOW && UnityEngine.Random.Range(0, 100)<PERCENTAGE_ENTER)
            {
                probability = true;
            }
            if (probability)
            {
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_IN_S), "-1");
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                // Accepting moves the customer on to CustomerEnterDiscoState.
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
            }
            else
            {
                m_FuryTime -= DECREASE;
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_IN_F), "-1");
            }
        }
    }

    public override void BeatIt()
    {
        // m_BeatIt allows one attempt per state instance, and only before the fight starts.
        if (!m_BeatIt && !m_FightStarted)
        {
            m_BeatIt = true;
            bool probability = false;
            // Again LOW class only: a 30 in 100 chance that the customer leaves through
            // CustomerLeaveState.
            if (m_Customer.SocialClass == Customer.eSocialClass.LOW && UnityEngine.Random.Range(0, 100) < PERCENTAGE_LEAVE)
            {
                probability = true;
            }
            if (probability)
            {
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_OUT_S), "-1");
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
            }
            else
            {
                m_FuryTime -= DECREASE;
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_OUT_F), "-1");
            }
        }

    }

    public override void Mediate()
    {
        // The MEDIATE button is turned off on every press, even when the guard below blocks the
        // attempt.
        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
        if (!m_Mediate && !m_FightStarted)
        {
            MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_MED), "-1");
            float random = Random.Range(0, 100);
            // Any social class can be calmed, with a 70 in 100 chance, unless m_MediateFail is
            // set.
            if (random < PERCENTAGE_MEDIATE && !m_MediateFail)
            {
                // On success the customer is marked as mediated and the fight look of customer and
                // canvas is reset. The other action buttons come back, and the customer returns to
                // idle with the fight couple broken.
                m_Customer.Mediate = true;
                m_Customer.ResetFightAnimations();

                MonoSingleton<CanvasManager>.Instance.ResetCanvasAnimations();
                MonoSingleton<CanvasManager>.Instance.ChangeCanvasColor(false);
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.ENTER, true);
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, true);

                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_MED_S), "-1");
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerIdleState());
                m_Customer.BreakCoupleFight();
                MonoSingleton<StatManager>.Instance.SessionStats.SessionMediateSuccess++;
                MonoSingleton<InputManager>.Instance.Locked();
            }
            else
            {
                // On failure the customer stays in this state and the timer is one second shorter.
                m_Customer.Mediate = false;
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_MED_F), "-1");
                MonoSingleton<StatManager>.Instance.SessionStats.SessionMediateFail++;
                m_FuryTime -= DECREASE;

            }
            
        }
    }

    public override void AskDocumentation(bool dialogue = true)
    {
        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
        // Asking for documents works once and only costs fury time; it never defuses the fight.
        if (!m_FightStarted && !m_AskDoc)
        {
            MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.DOCS), "-1");

            m_AskDoc = true;
            m_FuryTime -= DECREASE;
            MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_DOC), "-1");

        }
    }


    IEnumerator BullShit()
    {
        // Loops while this state is current and the customer is selected and not hit. A set getHit
        // or hit animator flag also ends it.
        while (m_Customer.Controller.GetStateMachine().CurrentState == this
            && MonoSingleton<GameManager>.Instance.SelectedCustomer == m_Customer
            && !m_Customer.Hit)
        {
            if (m_Customer.Controller.Animator.GetBool("getHit")
                || m_Customer.Controller.Animator.GetBool("hit"))
            {
                break;
            }
            MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER), "-1");

            // Waits BULLSHIT_DELAY seconds through GameManager's level-time wait before the next
            // taunt.
            yield return m_Customer.StartCoroutine(MonoSingleton<GameManager>.Instance.LevelTimeWaitForSeconds(BULLSHIT_DELAY));
        }
        
    }
}
