using System.Collections;
using UnityEngine;

/// <summary>
/// The customer walks to the player and speaks one counted line. Done marks that the sequence
/// finished.
/// </summary>
public class SpecialLeave : Special
{
	public bool Done;

	public IEnumerator OnSelectRunning;

	public override IEnumerator OnSelect()
	{
		Debug.LogError("LIZ1111111111" + m_Customer);
		MonoSingleton<CanvasManager>.Instance.SetActiveButtons(active: false);
		if (m_Customer == null)
		{
			Debug.LogError("LIZ  m_Customer == null");
		}
		// The walk must finish before the customer is flipped and old dialogues are cleared.
		yield return m_Customer.StartCoroutine(m_Customer.MoveToPlayer());
		m_Customer.Controller.FlipX(flip: false);
		if (MonoSingleton<GameManager>.Instance.SelectedCustomer == null)
		{
			Debug.LogError("LIZ  GameManager.Instance.SelectedCustomer == null");
		}
		if (!MonoSingleton<InputManager>.Instance.IsLock)
		{
			Debug.LogError("LIZ  InputManager.Instance.IsLock == false");
		}
		yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());
		Debug.LogError("LIZ33333333333333");
		if (Event.EventID == "EVENT_28")
		{
			// The extra key suffix for this event comes from the option chosen in its first
			// reference event.
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT, LevelManager.eChoice.NULL, 0, "NO", "_OPT_" + MonoSingleton<GameManager>.Instance.GetOptReference(Event.ReferenceEvent[0])));
		}
		else if (Event.EventID == "EVENT_129" || Event.EventID == "EVENT_130")
		{
			LevelManager.eChoice referenceChoice = MonoSingleton<LevelManager>.Instance.GetReferenceChoice(Event.ReferenceEvent);
			// On a BAD reference choice, or NULL for EVENT_130, the key's last digit is advanced,
			// e.g. "KEY_3" becomes "KEY_4". Only one trailing digit is parsed, so "KEY_9" becomes
			// "KEY_10". A non-digit ending makes Convert throw FormatException.
			if (referenceChoice == LevelManager.eChoice.BAD || (Event.EventID == "EVENT_130" && referenceChoice == LevelManager.eChoice.NULL))
			{
				string dialogueKey = m_Event.DialogueKey;
				int num = System.Convert.ToInt32(Event.DialogueKey[Event.DialogueKey.Length - 1].ToString());
				dialogueKey = dialogueKey.Remove(dialogueKey.Length - 1);
				Event.DialogueKey = dialogueKey + (num + 1);
			}
			yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT, LevelManager.eChoice.NULL, 0, "NO", string.Empty));
		}
		// Done is set only after every awaited step has completed.
		Done = true;
		yield break;
	}

	public override IEnumerator OnEnterClick()
	{
		Debug.Log("NO ESTA IMPLEMENTADO TODAVIA SpecialLeave");
		yield return null;
	}

	public override IEnumerator OnExitClick()
	{
		Debug.Log("NO ESTA IMPLEMENTADO TODAVIA SpecialLeave");
		yield return null;
	}

	public override IEnumerator OnDoc()
	{
		Debug.Log("NO ESTA IMPLEMENTADO TODAVIA SpecialLeave");
		yield return null;
	}

	public override IEnumerator OnMediate()
	{
		Debug.Log("NO ESTA IMPLEMENTADO TODAVIA SpecialLeave");
		yield return null;
	}

	public override IEnumerator OptionSelected(int option)
	{
		Debug.Log("NO ESTA IMPLEMENTADO TODAVIA SpecialLeave");
		yield return null;
	}

	public override IEnumerator OnHit()
	{
		Debug.Log("NO ESTA IMPLEMENTADO TODAVIA SpecialLeave");
		yield return null;
	}
}
