/*
 * Runs a scripted event for a pair of grouped customers, answering each player action (select,
 * enter, exit, doc, mediate, hit, selector option) with keyed dialogue and customer state changes.
 * OnSelect must run first: it captures the selected customer and its partner and splits the
 * event's dialogue key into a base key and a numeric index, which the other handlers turn back
 * into keys through getCoupleDialogueIndex. The onhit flag makes OnSelect do nothing while a hit
 * sequence runs, and OnHit can replace m_Customer with the partner partway through. Stab is a
 * separate cutscene that briefly pairs a stabber with one of the two customers and then ends the
 * day.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpecialMexican : Special
{	
	// Partner is initialized just in case it is a Couple
	private Customer partner;
	
	/// <summary>
	/// Holds the digit parsed from the end of the event's dialogue key, plus one;
	/// getCoupleDialogueIndex may add one more per customer.
	/// </summary>
	private int index;
	
	/// <summary>
	/// Set while OnHit runs and cleared at its end; while it is true OnSelect does nothing, so
	/// buttons and input stay as the hit sequence leaves them.
	/// </summary>
	private bool onhit;
	
	/// <summary>
	/// Holds the event's dialogue key with its last character removed; handlers append
	/// getCoupleDialogueIndex to it.
	/// </summary>
	private string m_DialogueKey = string.Empty;
	
	/// <summary>
	/// Becomes "_OPT_" once a selector has been activated, and is spliced into the option keys
	/// built in OptionSelected.
	/// </summary>
	private string m_ExtrakeyOption = string.Empty;

	public override IEnumerator OnSelect()
	{
		if (!this.onhit)
		{
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
			// m_Customer is refreshed from the current selection on each call, unless a hit is in
			// progress.
			this.m_Customer = MonoSingleton<GameManager>.Instance.SelectedCustomer;
			MonoSingleton<InputManager>.Instance.Locked();


			// When the new selection has no group, partner keeps whatever an earlier call set.
			if( this.m_Customer.NotNullGroup )
			{
				partner = this.m_Customer.Group[0];
			}
			// The key parsing below runs once per event; later selections only decide whether to
			// re-enable the buttons.
			if (!this.Selected)
			{
				this.Selected = true;

				// Only one trailing character is read, so the key must end in a single digit:
				// "X_3" gives index 3 and base key "X_", and after the increment index is 4. A
				// non-digit last character makes Convert.ToInt32 throw a FormatException.
				this.index = Convert.ToInt32(Event.DialogueKey[this.Event.DialogueKey.Length - 1].ToString());
				this.m_DialogueKey = this.m_Event.DialogueKey.Remove(this.m_Event.DialogueKey.Length - 1);
				this.index++;
				// Display first dialogue
				yield return this.m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(this.m_Event.DialogueKey, CustomerState.Action.COUNT));

				// If there is a selector, activate it
				if (this.m_Event.Selector && this.ActivateSelector(DialogueManager.Instance.LastIndex, CustomerState.Action.COUNT, false))
				{
					this.m_ExtrakeyOption = "_OPT_";
				}

				// In these cases the couple's fight is broken and the selected customer is
				// deselected and switched to fighting the player, before the button check below.
				if (Event.EventID == "EVENT_90" || m_Event.NextAction == CustomerState.Action.MEDIATE)
				{
					if( this.m_Customer.NotNullGroup )
						this.m_Customer.Group[0].BreakCoupleFight();
					this.m_Customer.BreakCoupleFight();

					// Awaited, so the right panel is cleared before the selection is dropped and
					// the state changes.
					yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
					MonoSingleton<GameManager>.Instance.SelectedCustomer = null;
					this.m_Customer.Controller.GetStateMachine().ChangeState(this.m_Customer.Controller, new CustomerFightVSPlayer());
				}


				// Show buttons if there is no selector, otherwise wait for the player to pick an option 
				if (!this.m_Event.Selector)
				{
					MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
				}
			}
			// Show buttons as long as there is no selector on screen
			else if (!CanvasManager.Instance.SelectorWindowActive)
			{
				// Unless this is Monster Mash, which must show the buttons after the monster's hit, not after the Selector
				if (this.m_Customer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer || (this.m_Customer.CustomerType == Customer.eCustomerType.COUPLE && !DialogueManager.Instance.IsActiveDialogueUI))
				{
					MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
				}
			}
			yield break;
		}
	}
	
	public override IEnumerator OnEnterClick()
	{
		// Uses the base key plus the customer-specific index, so each member of the couple can
		// have its own IN dialogue.
		yield return this.m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(this.m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.IN));
		// Buttons come back whether or not entry is allowed; on entry the partner, when set, goes
		// in with m_Customer and the selection is cleared.
		if (this.Event.CanEnter)
		{
			this.m_Customer.Controller.GetStateMachine().ChangeState(this.m_Customer.Controller, new CustomerEnterDiscoState());
			if (this.partner != null)
				partner.Controller.GetStateMachine().ChangeState(this.partner.Controller, new CustomerEnterDiscoState());
			MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null);
		}
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
		yield break;
	}
	
	public override IEnumerator OnExitClick()
	{
		//let's see if he likes the exit
		yield return this.m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(this.m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.OUT));

		// If the exit is refused, only the buttons come back.
		if (this.Event.CanExit)
		{
			
			// Taken when the grouped customer is still waiting at the door: that one walks to the
			// player, both are made SINGLE and the grouped one becomes the selection, while
			// m_Customer takes a hit and leaves.
			if (m_Customer.NotNullGroup && (this.m_Customer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor))
			{
				yield return m_Customer.Group[0].StartCoroutine(m_Customer.Group[0].MoveToPlayer());
				m_Customer.CustomerType = Customer.eCustomerType.SINGLE;
				m_Customer.Group[0].CustomerType = Customer.eCustomerType.SINGLE;
				MonoSingleton<GameManager>.Instance.SetSelectedCustomer(m_Customer.Group[0], false);
				// The hit animation comes from m_Customer's current state, which is cast to
				// CustomerState; any other state type throws an InvalidCastException.
				yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)this.m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
				this.m_Customer.Controller.GetStateMachine().ChangeState(this.m_Customer.Controller, new CustomerHitLeaveState());

				// m_Customer is still the original customer here, so the index matches the OUT
				// dialogue above.
				yield return this.m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(this.m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.HIT));
				// SelectedCustomer is the grouped customer chosen above, so that one is sent away
				// here.
				MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().ChangeState(MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller, new CustomerLeaveState());
				// The left canvas change is started without waiting; only the right canvas change
				// is awaited before hitflag is cleared.
				MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
				yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
				MonoSingleton<InputManager>.Instance.hitflag = false;

			}
			else
			{
				// Otherwise both leave together, and the selection is cleared only after
				// ExtraMessageDonnie finishes.
				if (this.partner != null)
					this.partner.Controller.GetStateMachine().ChangeState(this.partner.Controller, new CustomerLeaveState());
				this.m_Customer.Controller.GetStateMachine().ChangeState(this.m_Customer.Controller, new CustomerLeaveState());

				yield return MonoSingleton<GameManager>.Instance.StartCoroutine(ExtraMessageDonnie(CustomerState.Action.OUT));
				MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null);
			}

		}
		else
		{
			MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
		}
		yield break;
	}
	
	public override IEnumerator OnDoc()
	{
		yield return this.m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(this.m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.DOC));
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
		yield break;
	}
	
	public override IEnumerator OnMediate()
	{
		yield return this.m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(this.m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.MEDIATE));
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
		yield break;
	}
	
	public override IEnumerator OnHit()
	{

		// For these three event IDs only m_Customer is knocked out; a different partner is then
		// selected and turned on the player.
		if (this.Event.EventID == "EVENT_90" || this.Event.EventID == "EVENT_112" || this.Event.EventID == "EVENT_117")
		{
			this.onhit = true;
			yield return this.m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(this.m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.HIT));
			
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)this.m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
			this.m_Customer.Controller.GetStateMachine().ChangeState(this.m_Customer.Controller, new CustomerHitLeaveState());

			// The right panel is closed, the partner is selected and set to CustomerFightVSPlayer,
			// then the panel reopens for one customer with the fight animation on.
			if(this.m_Customer != this.partner)
			{
				//FIGHT MEXICAN 
				yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
				MonoSingleton<GameManager>.Instance.SetSelectedCustomer(this.partner, false);

				partner.Controller.GetStateMachine().ChangeState(this.partner.Controller, new CustomerFightVSPlayer());
				yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
				CameraManager.Instance.customerAloneLeftUI.Animator.SetBool("fight", true);

			}
			else
			{
				MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null);
			}
			MonoSingleton<InputManager>.Instance.hitflag = false;
		}
		else
		{
			// Otherwise both are dealt with: m_Customer is hit and leaves, then the partner speaks
			// its own HIT line and leaves too.
			this.onhit = true;
			yield return this.m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(this.m_DialogueKey + getCoupleDialogueIndex(), CustomerState.Action.HIT));
			
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)this.m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
			this.m_Customer.Controller.GetStateMachine().ChangeState(this.m_Customer.Controller, new CustomerHitLeaveState());
			
			yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));

			//Cambiamos al que queda
			this.partner.BreakCoupleFight();
			MonoSingleton<GameManager>.Instance.SetSelectedCustomer(this.partner, false);
			// From here m_Customer is the partner, so getCoupleDialogueIndex answers for the
			// partner's name, and the key can differ from the one used for the first HIT line.
			m_Customer = partner;
			// The event's own key is overwritten so StartDialogue reads the partner's lines, and
			// LastIndex is incremented before being passed so numbering goes on after the last
			// line shown.
			Event.DialogueKey = this.m_DialogueKey + getCoupleDialogueIndex();
			yield return this.partner.StartCoroutine(DialogueManager.Instance.StartDialogue(Event,CustomerState.Action.HIT, LevelManager.eChoice.NULL,++DialogueManager.Instance.LastIndex));

			m_Customer.Controller.GetStateMachine().ChangeState(this.partner.Controller, new CustomerLeaveState());

			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(ExtraMessageDonnie(CustomerState.Action.HIT));

			MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null);
			
			MonoSingleton<InputManager>.Instance.hitflag = false;
		}
		// onhit is cleared only after every step above has finished, which lets OnSelect respond
		// again.
		onhit = false;
		yield break;
	}
	
	public override IEnumerator OptionSelected(int option)
	{
		this.m_OptionSelected = option;
		string[] keys = new string[2];
		// Option lines are numbered from the line after the last one shown.
		int i = DialogueManager.Instance.LastIndex + 1;
		int pos = -1;
		// This looks unnecessary complex, but is too much additional dialogues (4 + 1 per each of 4 options).
		// It should be fine to do like this, they can put as many of those aditional dialogues as they want (let's try to keep them just as end comments, no?)
		string aux = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + "_OUT";
		if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
		{
			aux = "_OUT";
		}
		else
		{
			aux = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + "_OUT";
			if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
			{
				aux = "_OUT";
			}
			else
			{
				aux = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + "_IN";
				if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
				{
					aux = "_IN";
				}
				else
				{
					aux = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + "_IN";
					if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY))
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
		// Each pass looks up line i in two speaker orders, WARREN_CUSTOMER first, so if both exist
		// for one i only the player line is queued. Example: key "EV", i 3, after a selector,
		// option 2 tries "EV_3_WARREN_CUSTOMER_OPT_2" then "EV_3_CUSTOMER_WARREN_OPT_2".
		while (true)
		{
			pos = -1;
			keys[0] = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option;
			keys[1] = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option;
			string text = string.Empty;
			for (int j = 0; j < keys.Length; j++)
			{
				text = LanguageManager.Instance.GetText(keys[j]);
				if (!text.Contains(LanguageManager.BAD_KEY))
				{
					pos = j;
					break;
				}
			}
			// The first index with neither key ends the run, so a gap in the numbering hides any
			// later lines.
			if (pos == -1)
			{
				break;
			}
			// pos 0 shows the line in the player's box, pos 1 in the box for a lone customer on
			// the left.
			if (pos == 0)
			{
				DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, keys[pos]);
			}
			else
			{
				DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, keys[pos]);
			}
			i++;
		}
		// LastIndex ends at the first missing index, not at the last one shown.
		DialogueManager.Instance.LastIndex = i;
		// Lines are only queued above; this waits a frame at a time until
		// IsActiveDialogueUINotDonnie turns false.
		while (DialogueManager.Instance.IsActiveDialogueUINotDonnie)
		{
			yield return null;
		}

		// For this event the choice ends both fights and sends m_Customer against the player
		// before the buttons come back.
		if (Event.EventID == "EVENT_112")
		{
			//Leave to fight
			yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
			MonoSingleton<GameManager>.Instance.SelectedCustomer = null;
			m_Customer.BreakCoupleFight();
			this.partner.BreakCoupleFight();
			this.m_Customer.Controller.GetStateMachine().ChangeState(this.m_Customer.Controller, new CustomerFightVSPlayer());
			yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
		}

		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
		yield break;
	}

	/// <summary>
	/// Returns index for the four listed ScriptableCustomer names and index + 1 for any other; with
	/// index 4, a customer named EVENT_MEX4 reads base key + 4 and any other name reads base key +
	/// 5.
	/// </summary>
	int getCoupleDialogueIndex()
	{
		
		if (m_Customer.Controller.ScriptableCustomer.name == "EVENT_MEX1" || m_Customer.Controller.ScriptableCustomer.name == "EVENT_MEX4" || m_Customer.Controller.ScriptableCustomer.name == "EVENT_MEX6"|| m_Customer.Controller.ScriptableCustomer.name == "EVENT_MEX8")
			return index; 
		else 
			return 1 + index;


	}

	/// <summary>
	/// Reads Group[0] of the selected customer without a check, so that customer must have a group.
	/// </summary>
	public IEnumerator Stab()
	{

		// Polls once per frame; if no stabber appears, this coroutine keeps waiting.
		while (MonoSingleton<GameManager>.Instance.stabberCustomer == null)
		{
			
			yield return null;		//Wait for stabber customer to be instantiated
		}

		Customer mexican = MonoSingleton<GameManager>.Instance.SelectedCustomer;
		Customer mexicanVictim = mexican.Group[0];


		Customer stabber = MonoSingleton<GameManager>.Instance.stabberCustomer;

		//verify Mexican positions
		if (mexicanVictim.transform.position.x < mexican.transform.position.x)
		{
			// When the grouped customer is further left, the roles swap: mexican becomes the one
			// with the smaller x, and victim is read from its Group[0].
			mexican = mexicanVictim;
			mexicanVictim = mexican.Group[0];
		}



		// Both couple links are broken before the victim is linked to the stabber.
		mexican.BreakCoupleFight();
		mexicanVictim.BreakCoupleFight();

		// The victim and stabber are added to each other's Group and typed COUPLE for the stab;
		// the link is broken again after the fade.
		mexicanVictim.Group.Add(stabber);
		stabber.Group.Add(mexicanVictim);
		stabber.CustomerType = Customer.eCustomerType.COUPLE;
		mexicanVictim.CustomerType = Customer.eCustomerType.COUPLE;

		yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));

		// SelectedCustomer is cleared before the sprite swap and set after it; switching back to
		// mexican below uses the same order.
		MonoSingleton<GameManager>.Instance.SelectedCustomer = null;
		MonoSingleton<GameManager>.Instance.changeSpritesCustomerUI(stabber);
		MonoSingleton<GameManager>.Instance.SelectedCustomer = mexicanVictim;

		yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));


		// The triggers fire only after this delay, once the panel has opened for one customer.
		yield return MonoSingleton<LoadManager>.Instance.Delay10;


		CameraManager.Instance.customerAloneLeftUI.Animator.speed = 1;
		CameraManager.Instance.customerAloneLeftUI.Animator.SetTrigger("stabberVictim");
		CameraManager.Instance.customerRightUI.Animator.speed = 1;
		CameraManager.Instance.customerRightUI.Animator.SetTrigger("stabberAttacker");

		AudioManager.Instance.PlayFX(AudioManager.FXSounds.STAB);

		AudioManager.Instance.PlayFX(AudioManager.FXSounds.TORTURE_VOICE_4);
		// The second stab sound plays 0.38 s after the first, and the fade starts 0.72 s after
		// that.
		yield return new WaitForSeconds(0.38f);

		AudioManager.Instance.PlayFX(AudioManager.FXSounds.STAB);

		yield return new WaitForSeconds(0.72f);
		MonoSingleton<CameraManager>.Instance.StartCoroutine(MonoSingleton<CameraManager>.Instance.ActiveFadeStabber());

		stabber.BreakCoupleFight();
		mexicanVictim.BreakCoupleFight();

		yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));

		// The panel is rebuilt around mexican, who is left in the fight pose.
		MonoSingleton<GameManager>.Instance.SelectedCustomer = null;
		MonoSingleton<GameManager>.Instance.changeSpritesCustomerUI(mexican);
		MonoSingleton<GameManager>.Instance.SelectedCustomer = mexican;

		yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
		CameraManager.Instance.customerAloneLeftUI.Animator.SetBool("fight", true);

		// Started without waiting; the steps below run at once.
		MonoSingleton<DialogueManager>.Instance.StartCoroutine(DialogueManager.Instance.WaitBetweenDialogues(0.0f));

		//Stabber leaves
		stabber.Controller.GetStateMachine().ChangeState(stabber.Controller, new CustomerLeaveState());

		//Cuerpo DESAPARECE
		mexicanVictim.gameObject.SetActive(false);

		//END DAY
		LevelManager.Instance.StartedDay = false;
		// The day is marked as not started and the queue is emptied, and EndDay starts only once
		// no dialogue UI is active.
		MonoSingleton<GameManager>.Instance.EmptyQueue(false);

		while (DialogueManager.Instance.IsActiveDialogueUI)
		{
			yield return null;
		}

		MonoSingleton<GameManager>.Instance.StartCoroutine(LevelManager.Instance.EndDay(false));
	}
}
