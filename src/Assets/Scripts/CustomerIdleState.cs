/*
 * Runs a customer waiting in line. Each frame it drains patience. Once patience drops below zero,
 * the customer leaves, taunts, fights the player or is routed to the player through the fight
 * queue, depending on its flags. A single customer that is low on patience may instead start a
 * fight with a rival. Enter sets up the customer, and for a tutorial special action not yet
 * checked it turns the customer and Group[0] into a fight pair and starts the LaunchTutorial
 * coroutine. The player-action handlers request dialogue and switch states. Locked stops all
 * Update work. After m_FightStarted is set, a ten-second countdown replaces patience.
 */
using System.Collections;

using UnityEngine;

using static DialogueManager;

public class CustomerIdleState : CustomerState
{
    /// <summary>
    /// When true, Update runs neither the patience countdown nor the m_ExtraTime countdown, so the
    /// customer stays in place until it is unlocked through Locked.
    /// </summary>
    private bool m_Locked = false;
    /// <summary>
    /// Seconds of grace once a fight has started. It is a field initialized per instance, and each
    /// ChangeState creates a new state, so every idle entry gets a fresh ten-second window that is
    /// never refilled.
    /// </summary>
    private float m_ExtraTime = 10f;

    public bool Locked { get => m_Locked; set => m_Locked = value; }

    public CustomerIdleState() : base() { }

    public override void Enter(BaseController customer)
    {
        // Every other method here reads m_Customer, so Enter has to run before Update or any
        // player-action handler.
        m_Customer = ((CustomerController)customer).m_Customer;

        if (m_Customer.PreviousFight()) // This customer comes from a previous fight..
        {
            m_Customer.ResetFightAnimations();
        }

        // Called on each entry before any tutorial branch can move the customer to another state.
        m_Customer.UpdatePatienceSpeed();
        if (m_Customer.CustomerType == Customer.eCustomerType.GROUP)
            m_Customer.Emoticon.SetBool("group", true);

        // Only a SpecialTutorial action gets the pairing setup below. A customer with no special
        // action, or with a different kind, takes the else branch and is flipped back to the
        // unflipped orientation. A tutorial customer whose tutorial is already Checked gets
        // neither.
        if (m_Customer.SpecialAction != null && m_Customer.SpecialAction is SpecialTutorial)
        {
            // One-way fight tutorial, run once. Checked is set on both customers, so re-entering
            // idle does not repeat it. Group[0] must also carry a SpecialTutorial, or the cast on
            // its action throws. Both customers become non-bidirectional FIGHT customers.
            if (((SpecialTutorial)m_Customer.SpecialAction).Tutorial.Ttype == SpecialTutorial.TutotrialType.UNI_FIGHT && !((SpecialTutorial)m_Customer.SpecialAction).Checked)
            {
                m_Customer.Group[0].CustomerType = Customer.eCustomerType.FIGHT;
                m_Customer.CustomerType = Customer.eCustomerType.FIGHT;
                m_Customer.Group[0].Bidireccional = false;
                m_Customer.Bidireccional = false;
                ((SpecialTutorial)m_Customer.SpecialAction).Checked = true;
                ((SpecialTutorial)m_Customer.Group[0].SpecialAction).Checked = true;
                // The name id decides the roles. On a match the partner becomes troubled and this
                // customer fights it. Otherwise this customer is troubled and the partner fights.
                if (m_Customer.Controller.ScriptableCustomer.m_NameId == "Steve")
                {
                    m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerTroubledState());
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSEnemy());
                }
                else
                {
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerTroubledState());
                    m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerFightVSEnemy());
                }
                // The coroutine is started on m_Customer rather than on this state object. It
                // receives true for the one-way variant.
                m_Customer.StartCoroutine(LaunchTutorial(true));
            }
            else if (((SpecialTutorial)m_Customer.SpecialAction).Tutorial.Ttype == SpecialTutorial.TutotrialType.BI_FIGHT && !((SpecialTutorial)m_Customer.SpecialAction).Checked)
            {
                m_Customer.Group[0].CustomerType = Customer.eCustomerType.FIGHT;
                m_Customer.CustomerType = Customer.eCustomerType.FIGHT;
                m_Customer.Group[0].Bidireccional = true;
                m_Customer.Bidireccional = true;
                ((SpecialTutorial)m_Customer.SpecialAction).Checked = true;
                ((SpecialTutorial)m_Customer.Group[0].SpecialAction).Checked = true;
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSEnemy());
                m_Customer.StartCoroutine(LaunchTutorial(false));
            }
        }
        else
        {
            m_Customer.Controller.FlipX(false);
        }
    }

    public override void Update()
    {
        // While LevelManager is disabled nothing here runs, so patience and the extra-time
        // countdown both freeze.
        if (LevelManager.Instance.enabled)
        {
            // This is the normal waiting path. When a fight has started but the state is unlocked,
            // the else-if branch further down counts m_ExtraTime instead.
            if (!m_Locked && !m_FightStarted)
            {
                if (m_Customer.CurrentPatience > 0)
                {
                    // A special customer that may not leave loses all patience at once when the
                    // level clock reaches zero. The -1 makes the out-of-patience check below fire
                    // in this same frame.
                    if (m_Customer.SpecialAction != null && !m_Customer.SpecialAction.Event.CanLeave && LevelManager.Instance.CurrentTime <= 0f)
                    {
                        m_Customer.CurrentPatience = -1f;
                    }
                    else
                    {
                        // The drain is deltaTime scaled by the customer's TimeSpeed and the
                        // level's ReduceTimeSpeed. For example, deltaTime 0.02, TimeSpeed 1 and
                        // ReduceTimeSpeed 0.5 remove 0.01 per frame.
                        m_Customer.CurrentPatience -= Time.deltaTime * m_Customer.TimeSpeed * LevelManager.Instance.ReduceTimeSpeed;
                    }
                }

                // Patience of exactly 0 triggers nothing: it must go below zero, and
                // CanChangeState must also allow a transition.
                if (m_Customer.CurrentPatience < 0 && m_Customer.CanChangeState)
                {
                    // A special that cannot leave on its own is sent to the player instead of
                    // leaving. IsInFightQueue is set first so that the routing happens once. A
                    // customer already selected or already Selected by its action is skipped.
                    if (m_Customer.SpecialAction != null && !m_Customer.SpecialAction.Event.CanLeave)
                    {
                        if (GameManager.Instance.SelectedCustomer != m_Customer)
                        {
                            if (!m_Customer.SpecialAction.IsInFightQueue && !m_Customer.SpecialAction.Selected)
                            {
                                m_Customer.SpecialAction.IsInFightQueue = true;

                                // If another customer already holds the selection, this one waits
                                // in GameManager's fight queue. Otherwise its coroutines are
                                // stopped and it walks to the player unless it is a COUPLE. It
                                // then becomes the selected customer.
                                if (GameManager.Instance.SelectedCustomer != null)
                                {
                                    GameManager.Instance.AddFightQueue(m_Customer);
                                }
                                else
                                {
                                    Debug.Log("STOP ALL COROUTINES " + m_Customer);
                                    m_Customer.StopAllCoroutines();
                                    if (m_Customer.CustomerType != Customer.eCustomerType.COUPLE)
                                    {
                                        m_Customer.StartCoroutine(m_Customer.MoveToPlayer());
                                    }
                                    GameManager.Instance.SetSelectedCustomer(m_Customer);
                                }
                            }
                            else if (!m_Customer.SpecialAction.Selected && m_Customer.SpecialAction.IsInFightQueue && !GameManager.Instance.HasCustomerFighter(m_Customer))
                            {
                                // A customer already flagged as queued, but one that GameManager
                                // no longer lists as a fighter, is added to the queue again.
                                Debug.LogWarning("SE METE EN LA LISTA " + m_Customer);
                                GameManager.Instance.AddFightQueue(m_Customer);
                            }
                        }
                    }
                    else
                    {
                        // A TimeSpeed other than 1 makes the customer simply leave, with no taunt
                        // or fight.
                        if (m_Customer.TimeSpeed != 1f)
                        {
                            if (m_Customer.SpecialAction == null || (m_Customer.SpecialAction != null && m_Customer.SpecialAction.Event.CanLeave))
                            {
                                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                            }
                        }
                        else
                        {
                            // A customer the player currently has selected just leaves. A VIP
                            // special is the exception and falls through to NextAction. The return
                            // keeps the switch from also running.
                            if (GameManager.Instance.SelectedCustomer == m_Customer && (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialVIP)))
                            {
                                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                                return;
                            }

                            // NextAction picks the reaction: TAUNT_LEAVE and TAUNT_FIGHT go to
                            // CustomerTauntState and FIGTH_AGAINST_PLAYER goes to
                            // CustomerFightVSPlayer. COUNT does nothing, as does any value not
                            // listed, because the switch has no default.
                            switch (m_Customer.NextAction)
                            {

                                case CustomerStateMachine.eAction.TAUNT_LEAVE:
                                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerTauntState());
                                    break;
                                case CustomerStateMachine.eAction.TAUNT_FIGHT:
                                    if (m_Customer.TimeSpeed != 1f)
                                    {
                                        m_Customer.NextAction = CustomerStateMachine.eAction.TAUNT_LEAVE;
                                        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerTauntState());
                                    }
                                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerTauntState());
                                    break;
                                case CustomerStateMachine.eAction.FIGTH_AGAINST_PLAYER:
                                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
                                    break;
                                case CustomerStateMachine.eAction.COUNT:
                                    break;
                            }
                        }
                    }

                }
                else if (m_Customer.CustomerType == Customer.eCustomerType.SINGLE)
                {
                    // This is reached when the out-of-patience branch was not taken. A single
                    // customer below a quarter of its patience may pick a fight: TotalPatience 40
                    // gives a threshold of 10, so CurrentPatience 9.5 qualifies. It must also be
                    // unselected, able to fight, have no special action and run at TimeSpeed 1,
                    // and the level must allow fights.
                    if ((m_Customer.TotalPatience * 0.25f) > m_Customer.CurrentPatience && GameManager.Instance.SelectedCustomer != m_Customer && m_Customer.CanFight && m_Customer.SpecialAction == null && m_Customer.TimeSpeed == 1f && LevelManager.Instance.CurrentLevel.m_CanFight)
                    {
                        // GetaRival may return nothing. When there is no rival, or the rival
                        // cannot fight, CanFight is set to false, and because the condition above
                        // requires CanFight, the search is not retried every frame.
                        Customer c = GameManager.Instance.GetaRival(m_Customer);
                        if (c && c.CanFight)
                        {
                            if (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialAtrezzo))
                            {
                                // If the rival lists this customer's SubSocialClass among its
                                // enemies, both fight each other bidirectionally and this customer
                                // keeps CanFight. Otherwise the rival is only troubled, and this
                                // customer fights one way and loses CanFight.
                                if (c.Enemies.Contains(m_Customer.SubSocialClass))
                                {
                                    // Each customer is added to the other's Group, which gives
                                    // later code a way to reach the opponent through Group.
                                    c.Group.Add(m_Customer);
                                    m_Customer.Group.Add(c);

                                    c.CustomerType = Customer.eCustomerType.FIGHT;
                                    m_Customer.CustomerType = Customer.eCustomerType.FIGHT;
                                    c.Bidireccional = true;
                                    m_Customer.Bidireccional = true;

                                    c.Controller.GetStateMachine().ChangeState(c.Controller, new CustomerFightVSEnemy());
                                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSEnemy());
                                }
                                else
                                {
                                    c.Group.Add(m_Customer);
                                    m_Customer.Group.Add(c);

                                    c.CustomerType = Customer.eCustomerType.FIGHT;
                                    m_Customer.CustomerType = Customer.eCustomerType.FIGHT;
                                    c.Bidireccional = false;
                                    m_Customer.Bidireccional = false;

                                    c.Controller.GetStateMachine().ChangeState(c.Controller, new CustomerTroubledState());
                                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSEnemy());
                                    m_Customer.CanFight = false;
                                }
                            }
                            else
                            {
                                m_Customer.CanFight = false;
                            }
                        }
                        else
                        {
                            m_Customer.CanFight = false;
                        }
                    }
                }

            }
            else if (!m_Locked)
            {
                // The countdown uses unscaled deltaTime, not TimeSpeed. It sends the customer out
                // once it goes negative, which happens about ten seconds after the fight started.
                m_ExtraTime -= Time.deltaTime;
                if (m_ExtraTime < 0)
                {
                    m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                }
            }
        }
    }

    public override void OnSelect()
    {
        // Only a COUPLE marks Salute here, on both itself and Group[0]. A single customer is not
        // marked by this method, so it can be greeted again on a later selection.
        if (!m_Customer.Salute)
        {
            // Random.Range with ints excludes the maximum, giving 0 to 99, so the check below 85
            // passes 85% of the time. A customer that is both drunk and holding a bribe skips the
            // roll entirely.
            if (Random.Range(0, 100) < 85 || (m_Customer.HasBribery && m_Customer.Drunk))
            {
                if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
                {
                    m_Customer.Salute = true;
                    m_Customer.Group[0].Salute = true;
                }

                if (m_Customer.Drunk)
                {
                    if (m_Customer.HasBribery)
                    {
                        // A drunk customer with a bribe hands over the bribe document instead of
                        // exchanging any greeting lines.
                        CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.DeliverItem(true, Clipboard.Document.BRIBERY, null, false, m_Customer.Bribery));
                    }
                    else
                    {
                        DialogueManager.Instance.RequestDialogueUI(DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.HI_DRUNK));

                        // The reply is a second, independent 85% roll. Both lines therefore appear
                        // about 72% of the time (0.85 × 0.85) when the first roll is needed.
                        if (Random.Range(0, 100) < 85)
                            CoupleDialogue(LanguageManager.DialoguesKeys.HI_DRUNK_ANS);
                    }
                }
                else
                {
                    // A customer returning from a fight gets no greeting at all.
                    if (!m_Customer.PreviousFight())
                    {
                        DialogueManager.Instance.RequestDialogueUI(DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.HI));

                        if (Random.Range(0, 100) < 85)
                            CoupleDialogue(LanguageManager.DialoguesKeys.HI_ANS);
                    }
                }
            }
        }
    }

    public override void EnterDisco()
    {
        // The player's admit line is always requested. The answer and the next state depend on
        // whether the customer is a COUPLE.
        DialogueManager.Instance.RequestDialogueUI(DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.IN));

        if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
        {
            CoupleDialogue(LanguageManager.DialoguesKeys.IN_ANS);

            // For a couple, input is locked and this customer moves to CustomerWaitDoor instead of
            // entering. A single customer answers on its own, input is unlocked and the customer
            // enters.
            InputManager.Instance.Locked();

            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerWaitDoor());
        }
        else
        {
            DialogueManager.Instance.RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.IN_ANS));

            InputManager.Instance.Unlocked();

            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
        }
    }

    public override void BeatIt()
    {
        // An angry SINGLE leaves without dialogue in three cases: it was mediated, the level
        // forbids fights, or it carries an atrezzo special.
        if (m_Customer.Angry && m_Customer.CustomerType == Customer.eCustomerType.SINGLE && (m_Customer.Mediate == true || !LevelManager.Instance.CurrentLevel.m_CanFight || (m_Customer.SpecialAction != null && m_Customer.SpecialAction is SpecialAtrezzo)))
        {
            CanvasManager.Instance.SetActiveButtons(false);
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
        }
        else
        {
            // The first test has failed, so this matches an angry single customer whose fight
            // conditions all hold. It fights the player.
            if (m_Customer.Angry && m_Customer.CustomerType == Customer.eCustomerType.SINGLE && m_Customer.Mediate != true && (LevelManager.Instance.CurrentLevel.m_CanFight) && (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialAtrezzo)))
            {
                DialogueManager.Instance.RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.FIGHTVSPLAYER_OUT_F));
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            }
            else
            {
                // Every other customer leaves. The rejection dialogue plays only for customers
                // without a special action; specials leave silently.
                if (m_Customer.SpecialAction == null)
                {
                    DialogueManager.Instance.RequestDialogueUI(DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT));
                    if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
                    {
                        // If the partner already waits at the door, the answer is a solo line.
                        // Otherwise the couple answers together and the partner is flipped back.
                        if (m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor)
                        {
                            DialogueManager.Instance.RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT_ANS));
                        }
                        else
                        {
                            CoupleDialogue(LanguageManager.DialoguesKeys.OUT_ANS);
                            m_Customer.Group[0].Controller.FlipX(false);
                        }
                    }
                    else
                    {
                        DialogueManager.Instance.RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT_ANS));
                    }
                }
                CanvasManager.Instance.SetActiveButtons(false);
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                InputManager.Instance.Unlocked();
            }
        }
    }

    public override void Mediate()
    {
        // m_Mediate makes the mediation line play at most once per state instance.
        if (!m_Mediate)
        {
            m_Mediate = true;

            DialogueManager.Instance.RequestDialogueUI(DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.MED));
        }
    }

    public override void AskDocumentation(bool dialogue = true)
    {
        // m_AskDoc makes this run once per state instance. Passing dialogue false skips only the
        // player's line; CheckPatience and the document coroutine still run.
        if (!m_AskDoc)
        {
            if (dialogue)
            {
                DialogueManager.Instance.RequestDialogueUI(DialogueActive.PLAYER, LanguageManager.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.DOCS));
            }

            CheckPatience();

            m_AskDoc = true;

            m_Customer.StartCoroutine(m_Customer.SendDocument());
        }
    }
    /// <summary>
    /// Waits until both customers stop moving, then starts the fight: both sides for the two-way
    /// variant, the queue side for one-way. It then locks input, makes one customer clickable,
    /// waits for the selection to clear, and plays the tutorial dialogue.
    /// </summary>
    IEnumerator LaunchTutorial(bool unidireccional)
    {
        while (m_Customer.Group[0].IsMoving || m_Customer.IsMoving)
        {
            yield return null;
        }

        if (!unidireccional)
        {
            m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerFightVSEnemy());
            m_Customer.FightVSEnemy();
        }
        else
        {
            m_Customer.FightVSQueue();
        }

        GameManager.Instance.UpdatePatienceFight(2f, m_Customer.CurrentPosition);
        // Only the customer with the smaller x position is flipped. On a tie, Group[0] is the one
        // flipped.
        if (m_Customer.transform.position.x < m_Customer.Group[0].transform.position.x)
        {
            m_Customer.Controller.FlipX(true);
        }
        else
        {
            m_Customer.Group[0].Controller.FlipX(true);
        }

        InputManager.Instance.Locked();
        // In the two-way variant the partner becomes clickable. In the one-way variant this
        // customer does.
        if (!unidireccional)
        {
            m_Customer.Group[0].SetClickableCustomer(true);
        }
        else
        {
            m_Customer.SetClickableCustomer(true);
        }

        // The loop only waits while some customer is selected. If none is selected when it is
        // reached, it continues at once.
        while (GameManager.Instance.SelectedCustomer != null)
        {
            yield return null;
        }

        // Yielding a started coroutine blocks until it finishes. So the canvas change completes
        // before the tutorial dialogue starts, and the fight arrow appears only after the dialogue
        // ends.
        yield return m_Customer.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));

        yield return m_Customer.StartCoroutine(DialogueManager.Instance.AssistantTutorial(((SpecialTutorial)m_Customer.SpecialAction).Tutorial.DialogueKey, 0, true));

        CanvasManager.Instance.ActiveArrow(CanvasManager.Arrows.FIGHT, true, m_Customer.Emoticon.transform.position);
    }
}
