using System.Collections;

/// <summary>
/// Couple event around the "EVENT_LIZ" customer. Dialogue keys are built as m_DialogueKey plus a
/// numeric offset.
/// </summary>
public class SpecialLiz : Special
{
	private const string LIZ = "EVENT_LIZ";

	/// <summary>
	/// Group[0] of the selected customer. It is set only when the group is not null, yet most
	/// actions dereference it.
	/// </summary>
	private Customer partner;

	/// <summary>
	/// The trailing digit of the event key at first selection, e.g. key "K_2" gives index 2 and
	/// m_DialogueKey "K_".
	/// </summary>
	private int index;

	private string m_DialogueKey = string.Empty;

	/// <summary>
	/// Becomes "_OPT_" once the selector opens. It is then inserted into the option keys built in
	/// OptionSelected.
	/// </summary>
	private string m_ExtrakeyOption = string.Empty;

	/// <summary>
	/// True only for EVENT_106. It routes every action to the event's own key instead of the couple
	/// offsets.
	/// </summary>
	private bool isGunfire;

	public override IEnumerator OnSelect()
	{
		m_Customer = MonoSingleton<GameManager>.Instance.SelectedCustomer;
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: false);
		MonoSingleton<InputManager>.Instance.Locked();
		if (m_Customer.NotNullGroup)
		{
			partner = m_Customer.Group[0];
		}
		if (!Selected)
		{
			Selected = true;
			// The key must end in a single digit. On a BAD reference, the event key moves to index
			// + 1 ("K_2" becomes "K_3"). index keeps the original digit, so the offsets in
			// getCoupleDialogueIndex stay relative to it.
			index = System.Convert.ToInt32(Event.DialogueKey[Event.DialogueKey.Length - 1].ToString());
			m_DialogueKey = m_Event.DialogueKey.Remove(m_Event.DialogueKey.Length - 1);
			if (Event.ReferenceEvent.Count > 0)
			{
				LevelManager.eChoice referenceChoice = MonoSingleton<LevelManager>.Instance.GetReferenceChoice(Event.ReferenceEvent);
				if (referenceChoice == LevelManager.eChoice.BAD)
				{
					if (Event.EventID == "EVENT_106")
					{
						Event.Doc = true;
					}
					Event.DialogueKey = m_DialogueKey + (index + 1);
				}
			}
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.COUNT, null, 0));
			if (m_Event.Selector)
			{
				if (ActivateSelector(MonoSingleton<DialogueManager>.Instance.LastIndex, CustomerState.Action.COUNT, extraCustomer: false))
				{
					m_ExtrakeyOption = "_OPT_";
				}
			}
			else
			{
				MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: true);
			}
			if (Event.EventID == "EVENT_106")
			{
				isGunfire = true;
			}
		}
		else
		{
			// While the next action is still COUNT, a reselect returns with buttons off and input
			// locked.
			if (Event.NextAction == CustomerState.Action.COUNT)
			{
				yield break;
			}
			// Buttons return unless the selector window is open. The exception is when the
			// customer is fighting the player.
			if (!MonoSingleton<CanvasManager>.Instance.SelectorWindowActive || MonoSingleton<CanvasManager>.Instance.SelectorWindowActive && m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
			{
				MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: true);
			}
		}
		yield break;
	}

	public override IEnumerator OnEnterClick()
	{
		if (isGunfire)
		{
			AddToTimeLine(CustomerState.Action.IN, LevelManager.eChoice.BAD, string.Empty);
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.IN, null, 0));
		}
		else
		{
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.IN, null, 0));
			if (Event.CanEnter)
			{
				// The first Enter sends the selected customer to wait at the door and moves
				// selection to the partner. The Enter on the second member, with the partner
				// already waiting, brings both inside.
				if (partner.Controller.GetStateMachine().CurrentState is CustomerWaitDoor)
				{
					partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerEnterDiscoState());
					m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
					MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.Deactivate());
					// Input is unlocked and selection cleared only when both have gone in.
					MonoSingleton<InputManager>.Instance.Unlocked();
					MonoSingleton<GameManager>.Instance.SelectedCustomer = null;
				}
				else
				{
					m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerWaitDoor());
					m_Customer.BreakCoupleFight();
					partner.BreakCoupleFight();
					MonoSingleton<GameManager>.Instance.SetSelectedCustomer(partner, unlock: false);
				}
			}
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: true);
		}
		yield break;
	}

	public override IEnumerator OnExitClick()
	{
		if (isGunfire)
		{
			AddToTimeLine(CustomerState.Action.OUT, MonoSingleton<SaveLoadData>.Instance.Liz ? LevelManager.eChoice.GOOD : LevelManager.eChoice.BAD, string.Empty);
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.OUT, null, 0));
		}
		else
		{
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.OUT, null, 0));
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(ExtraMessageDonnie(CustomerState.Action.OUT));
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: true);
		}
		yield break;
	}

	public override IEnumerator OnDoc()
	{
		if (isGunfire)
		{
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.DOC, null, 0));
		}
		else
		{
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.DOC, null, 0));
		}
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: true);
		yield break;
	}

	public override IEnumerator OnMediate()
	{
		if (isGunfire)
		{
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.MEDIATE, null, 0));
		}
		else
		{
			yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.MEDIATE, null, 0));
		}
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: true);
		yield break;
	}

	public override IEnumerator OnHit()
	{
		// CoupleFinish stays false for the whole hit sequence. Every branch runs through to reset
		// it at the end.
		MonoSingleton<GameManager>.Instance.CoupleFinish = false;
		if (Event.EventID == "EVENT_72")
		{
			if (m_Customer.Controller.ScriptableCustomer.name != "EVENT_LIZ")
			{
				// These offsets are absolute digits appended to m_DialogueKey (5, 6, 7, 8), not
				// offsets from index.
				Event.DialogueKey = m_DialogueKey + 8;
				bool ExtraMessage = false;
				if (!(m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
				{
					// Remembers that the partner already spoke, so the follow-up continues the
					// same key at the next line index.
					ExtraMessage = true;
					yield return partner.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(Event.DialogueKey, CustomerState.Action.HIT, null, 0));
				}
				yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
				m_Customer.BreakCoupleFight();
				partner.BreakCoupleFight();
				m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
				// The right canvas is cleared, then reset to one customer, around the selection
				// moving to the partner.
				yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
				Event.NextAction = CustomerState.Action.IN;
				MonoSingleton<GameManager>.Instance.SetSelectedCustomer(partner, unlock: false);
				yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
				MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: false);
				// From here on, actions target the remaining partner.
				m_Customer = partner;
				if (ExtraMessage)
				{
					MonoSingleton<DialogueManager>.Instance.LastIndex++;
					yield return partner.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, MonoSingleton<DialogueManager>.Instance.LastIndex));
				}
				else
				{
					yield return partner.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_DialogueKey + 6, CustomerState.Action.HIT, null, 0));
				}
				partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerEnterDiscoState());
				MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null);
				MonoSingleton<InputManager>.Instance.hitflag = false;
			}
			else
			{
				// Hitting Liz in EVENT_72 records this game-over type, and the partner leaves.
				MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.HIT_LIZ;
				Event.DialogueKey = m_DialogueKey + 7;
				yield return partner.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, 0));
				yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
				m_Customer.BreakCoupleFight();
				partner.BreakCoupleFight();
				m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
				yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
				MonoSingleton<GameManager>.Instance.SetSelectedCustomer(partner, unlock: false);
				yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
				MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: false);
				MonoSingleton<DialogueManager>.Instance.LastIndex++;
				yield return partner.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, MonoSingleton<DialogueManager>.Instance.LastIndex));
				partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerLeaveState());
				yield return MonoSingleton<GameManager>.Instance.StartCoroutine(ExtraMessageDonnie(CustomerState.Action.HIT));
				MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null);
				MonoSingleton<InputManager>.Instance.hitflag = false;
			}
		}
		else if (Event.EventID != "EVENT_106" && m_Customer.Controller.ScriptableCustomer.name == "EVENT_LIZ")
		{
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
			m_Customer.BreakCoupleFight();
			partner.BreakCoupleFight();
			m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
			yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
			MonoSingleton<GameManager>.Instance.SetSelectedCustomer(partner, unlock: false);
			yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(ExtraMessageDonnie(CustomerState.Action.HIT));
			partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerLeaveState());
			MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null);
			MonoSingleton<InputManager>.Instance.hitflag = false;
		}
		else if (isGunfire)
		{
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.HIT, null, 0));
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
			m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(ExtraMessageDonnie(CustomerState.Action.HIT));
			MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.HIT_LIZ;
			// Hitting during the gunfire event ends the day as a game over. EndDay is started on
			// LevelManager and not awaited.
			MonoSingleton<LevelManager>.Instance.StartCoroutine(MonoSingleton<LevelManager>.Instance.EndDay(gameOver: true, fadeBlack: true));
			MonoSingleton<InputManager>.Instance.hitflag = false;
		}
		else
		{
			yield return partner.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.HIT));
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
			m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
			yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
			m_Customer.BreakCoupleFight();
			partner.BreakCoupleFight();
			MonoSingleton<GameManager>.Instance.SetSelectedCustomer(partner, unlock: false);
			yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
			yield return partner.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_DialogueKey + 5, CustomerState.Action.HIT));
			// The partner turns on the player, and the canvas goes red for the fight.
			partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerFightVSPlayer());
			MonoSingleton<CanvasManager>.Instance.ChangeCanvasColor(red: true);
		}
		MonoSingleton<GameManager>.Instance.CoupleFinish = true;
		yield break;
	}

	public override IEnumerator OptionSelected(int option)
	{
		m_OptionSelected = option;
		string[] keys = new string[4];
		// Lines continue from the one after the last shown.
		int index = MonoSingleton<DialogueManager>.Instance.LastIndex + 1;
		int pos = -1;
		string aux = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + "_OUT";
		if (!MonoSingleton<LanguageManager>.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
		{
			aux = "_OUT";
		}
		else
		{
			aux = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + "_OUT";
			if (!MonoSingleton<LanguageManager>.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
			{
				aux = "_OUT";
			}
			else
			{
				aux = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + "_IN";
				if (!MonoSingleton<LanguageManager>.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
				{
					aux = "_IN";
				}
				else
				{
					aux = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + "_IN";
					if (!MonoSingleton<LanguageManager>.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
					{
						aux = "_IN";
					}
					else
					{
						aux = string.Empty;
					}
				}
			}
		}
		// For each index, four speaker variants are probed in order and the first existing key is
		// queued. The loop stops at the first index with none. E.g. with LastIndex 3, if keys
		// exist for 4 and 5, LastIndex ends at 6.
		while (true)
		{
			pos = -1;
			keys[0] = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option;
			keys[1] = m_Event.DialogueKey + "_" + index + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option;
			keys[2] = m_Event.DialogueKey + "_" + index + "_WARREN_CUSTOMER1" + m_ExtrakeyOption + option;
			keys[3] = m_Event.DialogueKey + "_" + index + "_CUSTOMER1_WARREN" + m_ExtrakeyOption + option;
			string text = string.Empty;
			for (int i = 0; i < keys.Length; i++)
			{
				text = MonoSingleton<LanguageManager>.Instance.GetText(keys[i]);
				if (!text.Contains(LanguageManager.BAD_KEY))
				{
					pos = i;
					break;
				}
			}
			if (pos == -1)
			{
				break;
			}
			// Variants 0 and 2 are spoken by the player, 1 by the left customer, and 3 by the
			// right customer.
			if (pos == 0 || pos == 2)
			{
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, keys[pos]);
			}
			else if (pos == 1)
			{
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, keys[pos]);
			}
			else
			{
				MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_RIGHT, keys[pos]);
			}
			index++;
		}
		MonoSingleton<DialogueManager>.Instance.LastIndex = index;
		// The option only takes effect after every queued line has finished.
		while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie)
		{
			yield return null;
		}
		if (option == 1)
		{
			// Option 1 starts a fight with the player. If Liz is selected, the roles swap so her
			// partner becomes m_Customer and fights.
			if (m_Customer.Controller.ScriptableCustomer.name == "EVENT_LIZ")
			{
				m_Customer = partner;
				partner = m_Customer.Group[0];
			}
			yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
			partner.BreakCoupleFight();
			m_Customer.BreakCoupleFight();
			MonoSingleton<GameManager>.Instance.SelectedCustomer = null;
			MonoSingleton<GameManager>.Instance.SetSelectedCustomer(m_Customer, unlock: false);
			m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
			MonoSingleton<CanvasManager>.Instance.ChangeCanvasColor(red: true);
		}
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: true);
		yield break;
	}

	/// <summary>
	/// Index of the couple line for the current speaker. E.g. with index 2 in EVENT_72, Liz of
	/// FIGHT type gives 4, and a non-Liz customer fighting the player gives 3. Outside EVENT_72,
	/// Liz fighting the player gives 2 and anyone else not Liz gives 3.
	/// </summary>
	private int getCoupleDialogueIndex()
	{
		if (Event.EventID == "EVENT_72")
		{
			if (m_Customer.Controller.ScriptableCustomer.name == "EVENT_LIZ")
			{
				if (m_Customer.CustomerType == Customer.eCustomerType.FIGHT)
				{
					return index + 2;
				}
				return index + 1;
			}
			if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
			{
				return index + 1;
			}
			if (m_Customer.CustomerType == Customer.eCustomerType.FIGHT)
			{
				return index + 3;
			}
			return index + 2;
		}
		if (m_Customer.Controller.ScriptableCustomer.name == "EVENT_LIZ")
		{
			if (m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
			{
				return index;
			}
			return index + 2;
		}
		return index + 1;
	}
}
