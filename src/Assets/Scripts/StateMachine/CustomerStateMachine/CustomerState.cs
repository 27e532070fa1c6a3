/*
 * Shared base for the customer states: it holds the per-state flags and the player-facing
 * reactions every state reuses, such as document and inspection remarks, hit exchanges, approach
 * movement and insult dialogue. Derived states fill in the abstract lifecycle and input methods,
 * while the public helpers here are driven from outside through the current state. Hits run as
 * coroutines that share the CanvasManager hitAnimationActive flag, so only one hit animation plays
 * at a time. The flags and movement fields are instance state that ResetStateFlags clears back to
 * defaults.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class CustomerState : IState
{
	protected const float MIN_TIME = 10f;

	protected const float PUNCHES_DELAY = 1f;

	protected const float SPEED = 2f;

	protected const int SALUTE = 85;

	protected const int SALUTE_ANS = 85;

	/// <summary>
	/// Set to true once MoveToOpponent begins and cleared only by ResetStateFlags.
	/// </summary>
	public bool MoveStarted;

	protected Vector3 m_InitialMovementPos;

	protected Vector3 m_FinalMovementPos;

	/// <summary>
	/// Movement progress values; ResetStateFlags puts both back to zero.
	/// </summary>
	protected float m_MoveCompleted;

	protected float m_MoveRate;

	protected Customer m_Customer;

	protected bool m_Mediate;

	protected bool m_MediateFail;

	protected bool m_BeatIt;

	/// <summary>
	/// Raised when a hit exchange begins in HitFeedback and lowered once the hit customer has been
	/// sent to CustomerHitLeaveState.
	/// </summary>
	protected bool m_FightStarted;

	protected bool m_AskDoc;

	/// <summary>
	/// Written from outside on a partner's freshly installed state when a couple fight turns on the
	/// player.
	/// </summary>
	public bool MediateFail
	{
		get
		{
			return m_MediateFail;
		}
		set
		{
			m_MediateFail = value;
		}
	}

	public bool FightStarted
	{
		set
		{
			m_FightStarted = value;
		}
	}

	public bool AskDoc
	{
		set
		{
			m_AskDoc = value;
		}
	}

	public abstract void Enter(BaseController customer);

	public abstract void Update();

	public abstract void OnSelect();

	public abstract void EnterDisco();

	public abstract void BeatIt();

	public abstract void Mediate();

	public abstract void AskDocumentation(bool dialogue = true);

	public void CheckDocumentation(InputManager.DocumentCheck kindCheck, bool? isCorrect)
	{
		if (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialTutorial))
		{
			switch (kindCheck)
			{
			case InputManager.DocumentCheck.ID_DATA:
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.THOUGHT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey((isCorrect == true) ? LanguageManager.DialoguesKeys.CHECK_GOOD_AGE : LanguageManager.DialoguesKeys.CHECK_BAD_AGE));
				break;
			case InputManager.DocumentCheck.ID_PICTURE:
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.THOUGHT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey((isCorrect == true) ? LanguageManager.DialoguesKeys.CHECK_GOOD_PHOTO : LanguageManager.DialoguesKeys.CHECK_BAD_PHOTO));
				break;
			case InputManager.DocumentCheck.ID_FAKE:
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.THOUGHT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.CHECK_BAD_ID));
				break;
			}
		}
	}

	/// <summary>
	/// The amount is passed as the dialogue argument, so 250 is shown as the text "250".
	/// </summary>
	public void CheckMoney(uint money)
	{
		MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.THOUGHT, "MONEY_BRIBERY", money.ToString());
	}

	public void InspectCustomer(InputManager.KindInspection kindInspection)
	{
		if (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialTutorial))
		{
			switch (kindInspection)
			{
			case InputManager.KindInspection.DRUNK:
				break;
			case InputManager.KindInspection.BAG:
				break;
			case InputManager.KindInspection.ID_DATA:
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.CHECK_BAD_ID));
				break;
			case InputManager.KindInspection.ID:
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.CHECK_BAD_ID));
				break;
			}
		}
	}

	/// <summary>
	/// Raises each of the three patience meters to a floor of 10 and leaves higher values alone;
	/// for example 4.2 becomes 10 and 15 stays 15.
	/// </summary>
	public void CheckPatience()
	{
		if (m_Customer.CurrentPatience < 10f)
		{
			m_Customer.CurrentPatience = 10f;
		}
		if (m_Customer.CurrentTauntPatience < 10f)
		{
			m_Customer.CurrentTauntPatience = 10f;
		}
		if (m_Customer.CurrentTroubledPatience < 10f)
		{
			m_Customer.CurrentTroubledPatience = 10f;
		}
	}

	public void Exit()
	{
		m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerDeactivateState());
	}

	/// <summary>
	/// Player strikes the customer. The flag check stops a new feedback coroutine from starting
	/// while another hit animation is playing.
	/// </summary>
	public void GetHit()
	{
		if (!MonoSingleton<CanvasManager>.Instance.hitAnimationActive)
		{
			m_Customer.StartCoroutine(HitFeedback(true));
		}
	}

	/// <summary>
	/// Customer strikes the player; the same single-animation guard as GetHit applies.
	/// </summary>
	public void Hit()
	{
		if (!MonoSingleton<CanvasManager>.Instance.hitAnimationActive)
		{
			m_Customer.StartCoroutine(HitFeedback(false));
		}
	}

	/// <summary>
	/// Runs a whole hit exchange. Input buttons are disabled and pending dialogue is flushed first,
	/// so the hit does not overlap open speech. playerAttack is true when the player is the one
	/// hitting.
	/// </summary>
	protected IEnumerator HitFeedback(bool playerAttack)
	{
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
		MonoSingleton<DialogueManager>.Instance.DialogueUIRequestDonnie.Clear();
		yield return MonoSingleton<DialogueManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());
		// The first two clauses together match any non-null SpecialAction whose Event.Hit is set.
		// The third matches tutorial customers except for one event ID. In these cases the special
		// action's own OnHit replaces the normal fight handling.
		if ((m_Customer.SpecialAction != null && !(m_Customer.SpecialAction is SpecialAtrezzo) && m_Customer.SpecialAction.Event.Hit) || (m_Customer.SpecialAction != null && m_Customer.SpecialAction is SpecialAtrezzo && m_Customer.SpecialAction.Event.Hit) || (m_Customer.SpecialAction != null && m_Customer.SpecialAction is SpecialTutorial && m_Customer.SpecialAction.Event.EventID != "EVENT_119"))
		{
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(m_Customer.SpecialAction.OnHit());
			MonoSingleton<StatManager>.Instance.SessionStats.SessionHitPeople += 1u;
		}
		else
		{
			// From here on, the normal fight path marks this state as fighting.
			m_FightStarted = true;
			if (playerAttack)
			{
				MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
				if (!MonoSingleton<GameManager>.Instance.Credits)
				{
					// Rule bookkeeping is skipped while the credits are running.
					MonoSingleton<RulesManager>.Instance.HitCustomer(m_Customer);
				}
				// A special action other than SpecialAtrezzo still takes over after the player's
				// hit is recorded.
				if (m_Customer.SpecialAction != null && !(m_Customer.SpecialAction is SpecialAtrezzo))
				{
					yield return MonoSingleton<GameManager>.Instance.StartCoroutine(m_Customer.SpecialAction.OnHit());
					MonoSingleton<StatManager>.Instance.SessionStats.SessionHitPeople += 1u;
				}
				else
				{
					yield return MonoSingleton<GameManager>.Instance.StartCoroutine(AnimationGetHit());
					if (m_Customer.NotNullGroup)
					{
						// If the customer was fighting a partner or was in the troubled state, the
						// partner is put back to idle at normal time speed, the pair is split, and
						// the right canvas drops to a single customer. temp holds the partner
						// taken before the split, so selection still targets that same partner.
						if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy || m_Customer.Controller.GetStateMachine().CurrentState is CustomerTroubledState)
						{
							Customer temp = m_Customer.Group[0];
							m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerIdleState());
							m_Customer.Group[0].TimeSpeed = 1f;
							m_Customer.Group[0].BreakCoupleFight();
							m_Customer.BreakCoupleFight();
							yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
							MonoSingleton<GameManager>.Instance.SetSelectedCustomer(temp);
						}
						else if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
						{
							// In a couple, a PUNK, ROCKER or GUIDO partner turns on the player.
							// The new state must be installed before CurrentState is cast and
							// flagged MediateFail. Any other partner simply leaves and the
							// selection is cleared.
							Customer customer = m_Customer.Group[0];
							customer.BreakCoupleFight();
							if (customer.SubSocialClass == Customer.eSubSocialClass.PUNK || customer.SubSocialClass == Customer.eSubSocialClass.ROCKER || customer.SubSocialClass == Customer.eSubSocialClass.GUIDO)
							{
								customer.Controller.GetStateMachine().ChangeState(customer.Controller, new CustomerFightVSPlayer());
								MonoSingleton<GameManager>.Instance.Removefight(customer);
								m_Customer.BreakCoupleFight();
								MonoSingleton<GameManager>.Instance.SetSelectedCustomer(customer);
								((CustomerState)customer.Controller.GetStateMachine().CurrentState).MediateFail = true;
							}
							else
							{
								customer.Controller.GetStateMachine().ChangeState(customer.Controller, new CustomerLeaveState());
								m_Customer.BreakCoupleFight();
								MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
							}
						}
						else
						{
							MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
						}
						// Outside GROUP customers, any remaining pair link is broken on both
						// sides, and the partner is touched only if it is still active and linked.
						if (m_Customer.CustomerType != Customer.eCustomerType.GROUP && m_Customer.NotNullGroup)
						{
							if (m_Customer.Group[0].IsActive && m_Customer.Group[0].NotNullGroup)
							{
								m_Customer.Group[0].BreakCoupleFight();
							}
							m_Customer.BreakCoupleFight();
						}
					}
					else
					{
						MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
					}
					// The hit customer always ends this path in CustomerHitLeaveState.
					m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
					m_FightStarted = false;
				}
				// Game speed and the input hit flag are restored on every player-attack path,
				// including the special-action one.
				MonoSingleton<GameManager>.Instance.SetNormalSpeed();
				MonoSingleton<InputManager>.Instance.hitflag = false;
			}
			else
			{
				// success is true only when the player's GymRandom is false; it decides whether a
				// FAT customer's punch ends the day.
				bool success = !MonoSingleton<GameManager>.Instance.PlayerController.PlayerRef.GymRandom;
				if (m_Customer.Armed)
				{
					// An armed customer's hit always ends the day with the armed game-over type.
					yield return MonoSingleton<GameManager>.Instance.StartCoroutine(AnimationHit(false));
					MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.GET_HIT_ARMED;
					MonoSingleton<LevelManager>.Instance.StartCoroutine(MonoSingleton<LevelManager>.Instance.EndDay(true, true));
				}
				else
				{
					if (!MonoSingleton<GameManager>.Instance.Credits)
					{
						MonoSingleton<RulesManager>.Instance.HitByCustomer(m_Customer);
					}
					// A FAT customer with success set knocks the player out and ends the day. Any
					// other unarmed hit is a low hit: after one second of level time the player
					// hits back through GetHit, which starts a second HitFeedback with
					// playerAttack true.
					if (success && m_Customer.Constitution == Customer.eConstitution.FAT)
					{
						yield return MonoSingleton<GameManager>.Instance.StartCoroutine(AnimationHit(false));
						MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.GET_HIT;
						MonoSingleton<LevelManager>.Instance.StartCoroutine(MonoSingleton<LevelManager>.Instance.EndDay(true, true));
						MonoSingleton<InputManager>.Instance.hitflag = false;
					}
					else
					{
						yield return MonoSingleton<GameManager>.Instance.StartCoroutine(AnimationHit(true));
						yield return m_Customer.StartCoroutine(MonoSingleton<GameManager>.Instance.LevelTimeWaitForSeconds(1f));
						GetHit();
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays the player-punches-customer animation and claims the shared hit flag for its full
	/// duration. m_Customer.Hit stays true over the same span.
	/// </summary>
	public IEnumerator AnimationGetHit()
	{
		if (!MonoSingleton<CanvasManager>.Instance.hitAnimationActive)
		{
			MonoSingleton<CanvasManager>.Instance.hitAnimationActive = true;
			m_Customer.Hit = true;
			CustomerUI customer = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI;
			// In a fight or couple, the customer on the left (for example x 1 against a partner at
			// x 3) uses the flipped left UI. The same slot is used when the partner is waiting at
			// the door. Otherwise the right-hand UI shows the impact.
			if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy || m_Customer.Controller.GetStateMachine().CurrentState is CustomerTroubledState || m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
			{
				if (m_Customer.transform.position.x < m_Customer.Group[0].transform.position.x || m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor)
				{
					customer.FlipX(false, true);
				}
				else
				{
					customer = MonoSingleton<CameraManager>.Instance.customerRightUI;
				}
			}
			m_Customer.ResetFightAnimations();
			MonoSingleton<CanvasManager>.Instance.ResetCanvasAnimations();
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
			// The punch waits until no dialogue UI is open, then runs on scaled time: 0.15 s to
			// the punch sound, 0.15 s plus the customer animator's initialization, then 0.15 s
			// more before the flag is released.
			while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI)
			{
				yield return null;
			}
			MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("hit", true);
			yield return new WaitForSeconds(0.15f);
			MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.PUNCH_1);
			yield return new WaitForSeconds(0.15f);
			while (!customer.Animator.isInitialized)
			{
				yield return null;
			}
			customer.Animator.SetBool("getHit", true);
			yield return new WaitForSeconds(0.15f);
			m_Customer.Hit = false;
			MonoSingleton<CanvasManager>.Instance.hitAnimationActive = false;
		}
	}

	/// <summary>
	/// Plays the customer-punches-player animation on level time. lowHit selects a survivable low
	/// hit; otherwise a strong hit is played and the game-over type is recorded first.
	/// </summary>
	public IEnumerator AnimationHit(bool lowHit)
	{
		if (!MonoSingleton<CanvasManager>.Instance.hitAnimationActive)
		{
			MonoSingleton<CanvasManager>.Instance.hitAnimationActive = true;
			CustomerUI customer = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI;
			if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy || m_Customer.Controller.GetStateMachine().CurrentState is CustomerTroubledState || m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
			{
				if (m_Customer.transform.position.x < m_Customer.Group[0].transform.position.x)
				{
					customer.FlipX(false, true);
				}
				else
				{
					customer = MonoSingleton<CameraManager>.Instance.customerRightUI;
				}
			}
			// The customer canvas camera is raised to depth 2 for the animation and reset to 0 at
			// the end.
			MonoSingleton<CameraManager>.Instance.m_CanvasCameraCustomer.depth = 2f;
			while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI)
			{
				yield return null;
			}
			// With IdArmed 11 the customer plays the shoot trigger and later the SHOOT sound, with
			// a 0.4 s lead. Any other customer uses the hit bool with a 0.17 s lead, then waits
			// 0.08 s and 0.25 s.
			if (m_Customer.Armed && m_Customer.IdArmed == 11)
			{
				customer.Animator.SetTrigger("shoot");
				yield return m_Customer.StartCoroutine(MonoSingleton<GameManager>.Instance.LevelTimeWaitForSeconds(0.4f));
			}
			else
			{
				customer.Animator.SetBool("hit", true);
				yield return m_Customer.StartCoroutine(MonoSingleton<GameManager>.Instance.LevelTimeWaitForSeconds(0.17f));
			}
			// This waits for a single frame, not until the animator reports initialized.
			if (!MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.isInitialized)
			{
				yield return null;
			}
			if (lowHit)
			{
				MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("getHitLow", true);
			}
			else
			{
				if (m_Customer.Armed)
				{
					MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.GET_HIT_ARMED;
				}
				else
				{
					MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.GET_HIT;
				}
				MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("getHitStrong", true);
			}
			yield return m_Customer.StartCoroutine(MonoSingleton<GameManager>.Instance.LevelTimeWaitForSeconds(0.08f));
			if (m_Customer.Armed && m_Customer.IdArmed == 11)
			{
				MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.SHOOT);
			}
			else
			{
				MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.PUNCH_1);
			}
			yield return m_Customer.StartCoroutine(MonoSingleton<GameManager>.Instance.LevelTimeWaitForSeconds(0.25f));
			MonoSingleton<CameraManager>.Instance.m_CanvasCameraCustomer.depth = 0f;
			MonoSingleton<CanvasManager>.Instance.hitAnimationActive = false;
		}
	}

	/// <summary>
	/// Walks this customer next to Group[0] and starts the fight pose. It needs a non-empty group,
	/// because the partner's position is read right after the wait loop.
	/// </summary>
	protected IEnumerator MoveToOpponent()
	{
		if (!m_Customer.Controller.Animator.isInitialized)
		{
			yield return null;
		}
		MoveStarted = true;
		// Waits until the partner's controller has its ScriptableCustomer assigned.
		while (m_Customer.NotNullGroup && m_Customer.Group[0].Controller.ScriptableCustomer == null)
		{
			yield return null;
		}
		float distance = m_Customer.DistanceOffSet();
		Vector3 InitialMovementPos = m_Customer.transform.position;
		Vector3 FinalMovementPos = m_Customer.Group[0].transform.position;
		// If either customer is at its target spot, the input cursor moves to the partner's index
		// in PositionQueue. IndexOf returns -1 when the position is absent, which the range check
		// rejects.
		if (m_Customer.TargetInCurrentPosition() || m_Customer.Group[0].TargetInCurrentPosition())
		{
			int queueValue = MonoSingleton<GameManager>.Instance.PositionQueue.IndexOf(m_Customer.Group[0].CurrentPosition);
			if (queueValue < MonoSingleton<GameManager>.Instance.PositionQueue.Count && queueValue >= 0)
			{
				MonoSingleton<InputManager>.Instance.CurrentPosition = queueValue;
			}
		}
		m_Customer.CurrentPosition = m_Customer.Group[0].CurrentPosition;
		// Any movement already running is stopped so that two MovePosition coroutines never drive
		// the same customer.
		if (m_Customer.CurrentMovement != null)
		{
			m_Customer.StopCoroutine(m_Customer.CurrentMovement);
		}
		// The stopping point is offset toward the side the customer comes from. For example,
		// starting at x 5 with the partner at x 2 and an offset of 1, the customer stops at x 3.
		if (InitialMovementPos.x > FinalMovementPos.x)
		{
			FinalMovementPos = new Vector3(FinalMovementPos.x + distance, FinalMovementPos.y, FinalMovementPos.z);
		}
		else
		{
			FinalMovementPos = new Vector3(FinalMovementPos.x - distance, FinalMovementPos.y, FinalMovementPos.z);
		}
		yield return m_Customer.StartCoroutine(m_Customer.CurrentMovement = m_Customer.MovePosition(FinalMovementPos, InitialMovementPos.x < FinalMovementPos.x));
		// A partner already in CustomerFightVSEnemy gets FightVSEnemy; otherwise FightVSQueue.
		// Both are then flipped to face each other.
		if (m_Customer.NotNullGroup)
		{
			if (m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy)
			{
				m_Customer.FightVSEnemy();
			}
			else
			{
				m_Customer.FightVSQueue();
			}
			if (m_Customer.transform.position.x > m_Customer.Group[0].transform.position.x)
			{
				m_Customer.Group[0].Controller.FlipX(true);
				m_Customer.Controller.FlipX(false);
			}
			else
			{
				m_Customer.Group[0].Controller.FlipX(false);
				m_Customer.Controller.FlipX(true);
			}
		}
		if (m_Customer.NotNullGroup)
		{
			m_Customer.CurrentPosition = m_Customer.Group[0].CurrentPosition;
		}
		// The fight patience update uses 3.5 for one-sided fights and 2 when Bidireccional is set.
		MonoSingleton<GameManager>.Instance.UpdatePatienceFight((!m_Customer.Bidireccional) ? 3.5f : 2f, m_Customer.CurrentPosition);
		if (!m_Customer.Controller.Animator.isInitialized)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Places a line in the left bubble when this customer stands left of its partner, or has none,
	/// and in the right bubble otherwise.
	/// </summary>
	protected void CoupleDialogue(LanguageManager.DialoguesKeys diag)
	{
		if (m_Customer.NotNullGroup)
		{
			if (m_Customer.transform.position.x < m_Customer.Group[0].transform.position.x)
			{
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(diag));
			}
			else
			{
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_RIGHT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(diag));
			}
		}
		else
		{
			MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(diag));
		}
	}

	/// <summary>
	/// Picks an insult key from this customer's sub-class, gender and, for ROCKER, GUIDO and PUNK,
	/// the partner's sub-class. For example, a male ROCKER facing a GUIDO gets ROCKER_GUIDO.
	/// Combinations with no matching branch keep COUNT.
	/// </summary>
	public void LoadDialogue(bool right)
	{
		LanguageManager.DialoguesKeys diag = LanguageManager.DialoguesKeys.COUNT;
		if (m_Customer.SubSocialClass == Customer.eSubSocialClass.ROCKER)
		{
			if (m_Customer.Group[0].SubSocialClass == Customer.eSubSocialClass.GUIDO)
			{
				if (m_Customer.Gender == Customer.eGender.MALE)
				{
					diag = LanguageManager.DialoguesKeys.ROCKER_GUIDO;
				}
				else
				{
					diag = LanguageManager.DialoguesKeys.ROCKER_F_GUIDO_F;
				}
			}
			else if (m_Customer.Gender == Customer.eGender.MALE)
			{
				diag = LanguageManager.DialoguesKeys.ROCKER_HIGH;
			}
			else
			{
				diag = LanguageManager.DialoguesKeys.ROCKER_F_HIGH_F;
			}
		}
		else if (m_Customer.SubSocialClass == Customer.eSubSocialClass.GUIDO)
		{
			if (m_Customer.Group[0].SubSocialClass == Customer.eSubSocialClass.ROCKER)
			{
				if (m_Customer.Gender == Customer.eGender.MALE)
				{
					diag = LanguageManager.DialoguesKeys.GUIDO_ROCKER;
				}
				else
				{
					diag = LanguageManager.DialoguesKeys.GUIDO_F_ROCKER_F;
				}
			}
			else if (m_Customer.Group[0].SubSocialClass == Customer.eSubSocialClass.PUNK)
			{
				if (m_Customer.Gender == Customer.eGender.MALE)
				{
					diag = LanguageManager.DialoguesKeys.GUIDO_PUNK;
				}
				else
				{
					diag = LanguageManager.DialoguesKeys.GUIDO_F_PUNK_F;
				}
			}
			else if (m_Customer.Group[0].SubSocialClass == Customer.eSubSocialClass.EMO)
			{
				if (m_Customer.Gender == Customer.eGender.MALE)
				{
					diag = LanguageManager.DialoguesKeys.GUIDO_EMO;
				}
				else
				{
					diag = LanguageManager.DialoguesKeys.GUIDO_F_EMO_F;
				}
			}
		}
		else if (m_Customer.SubSocialClass == Customer.eSubSocialClass.PREPPY)
		{
			if (m_Customer.Gender == Customer.eGender.MALE)
			{
				diag = LanguageManager.DialoguesKeys.PREPPY_LOW;
			}
			else
			{
				diag = LanguageManager.DialoguesKeys.PREPPY_F_LOW_F;
			}
		}
		else if (m_Customer.SubSocialClass == Customer.eSubSocialClass.YUPPIE)
		{
			diag = LanguageManager.DialoguesKeys.YUPPIE_LOW;
		}
		else if (m_Customer.SubSocialClass == Customer.eSubSocialClass.PUNK)
		{
			if (m_Customer.Group[0].SubSocialClass == Customer.eSubSocialClass.GUIDO)
			{
				if (m_Customer.Gender == Customer.eGender.MALE)
				{
					diag = LanguageManager.DialoguesKeys.PUNK_GUIDO;
				}
				else
				{
					diag = LanguageManager.DialoguesKeys.PUNK_F_GUIDO_F;
				}
			}
			else if (m_Customer.Gender == Customer.eGender.MALE)
			{
				diag = LanguageManager.DialoguesKeys.PUNK_HIGH;
			}
			else
			{
				diag = LanguageManager.DialoguesKeys.PUNK_F_HIGH_F;
			}
		}
		// right true puts the insult in CUSTOMER_ALONE_LEFT and false in CUSTOMER_RIGHT. In a
		// one-sided fight, the BULLIED reply goes to the other slot.
		MonoSingleton<DialogueManager>.Instance.RequestDialogueUI((!right) ? DialogueManager.DialogueActive.CUSTOMER_RIGHT : DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(diag));
		if (!m_Customer.Bidireccional)
		{
			MonoSingleton<DialogueManager>.Instance.RequestDialogueUI((!right) ? DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT : DialogueManager.DialogueActive.CUSTOMER_RIGHT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.BULLIED));
		}
	}

	/// <summary>
	/// Clears every per-state flag and the move progress values. Movement positions and the
	/// customer reference keep their values.
	/// </summary>
	public void ResetStateFlags()
	{
		MoveStarted = false;
		m_MoveCompleted = 0f;
		m_MoveRate = 0f;
		m_Mediate = false;
		m_BeatIt = false;
		m_FightStarted = false;
		m_AskDoc = false;
		m_MediateFail = false;
	}

	/// <summary>
	/// For GROUP customers that are not SpecialBachelor, each member whose state machine is stable
	/// has its own group list cleared and is sent to leave. Members in unstable states are left as
	/// they are. This customer's group list is cleared in every case.
	/// </summary>
	protected void LeaveGroup()
	{
		if (m_Customer.CustomerType == Customer.eCustomerType.GROUP && (m_Customer.SpecialAction == null || !(m_Customer.SpecialAction is SpecialBachelor)))
		{
			for (int i = 0; i < m_Customer.Group.Count; i++)
			{
				if (m_Customer.Group[i].Controller.GetStateMachine().IsInStableState)
				{
					m_Customer.Group[i].Group.Clear();
					m_Customer.Group[i].Controller.GetStateMachine().ChangeState(m_Customer.Group[i].Controller, new CustomerLeaveState());
				}
			}
		}
		m_Customer.Group.Clear();
	}

	/// <summary>
	/// Serializable pairing of a state name with action values.
	/// </summary>
	[Serializable]
	public class StateAction
	{
		public string State = string.Empty;

		/// <summary>
		/// Five slots, matching the five Action entries ahead of COUNT.
		/// </summary>
		public int[] ActionValue = new int[5];
	}

	public enum Action
	{
		IN,
		OUT,
		HIT,
		MEDIATE,
		DOC,
		COUNT
	}
}
