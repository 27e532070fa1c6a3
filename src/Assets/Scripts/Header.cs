/*
 * Types a three-line heading of hour, date and place, one character at a time with a typewriter
 * sound. SetActive shows or hides the header. For a non-empty key, it also records the key for the
 * in-game rules and types the localized title, split on '$'.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Header : MonoBehaviour
{
	#region PUBLIC

	public Text HourText;
	public Text DateText;
	public Text PlaceText;
	public const float TIMER_BETWEEN_CHARACTERS = 0.12f;
	const float DELAY_SOUND_RETURN_CARRIAGE = 0.45f;
	const float END_DELAY = 1.5f;

	#endregion

	private string m_Hour = string.Empty;
	private string m_Date = string.Empty;
	private string m_Place = string.Empty;




	public IEnumerator SetText(string title)
	{
		this.HourText.text = string.Empty;
		this.DateText.text = string.Empty;
		this.PlaceText.text = string.Empty;

		string[] titleSplit = title.Split('$');

		this.m_Hour = titleSplit[0];
		this.m_Date = titleSplit[1];

		// During a game over the place line is replaced by GAME_OVER_PLACE, so the title then
		// needs only two parts.
		if (MonoSingleton<LoadManager>.Instance.GameOver != CinematicManager.eGameOver.NONE) {
			this.m_Place = MonoSingleton<LanguageManager>.Instance.GetText("GAME_OVER_PLACE");
		} else {
			this.m_Place = titleSplit[2];
		}

		yield return base.StartCoroutine(this.AppearText());
	}

	/// <summary>
	/// Hour and date advance every 0.12 s and the place every 0.08 to 0.12 s. There is 0.45 s
	/// between lines and 1.5 s at the end, so a 5-character hour takes 0.6 s.
	/// </summary>
	private IEnumerator AppearText()
	{
		int index = 0;
		while (index != this.m_Hour.Length) {
			this.CompleteText(this.HourText, ref this.m_Hour, ref index);
			yield return new WaitForSeconds(TIMER_BETWEEN_CHARACTERS);
		}

		yield return new WaitForSeconds(DELAY_SOUND_RETURN_CARRIAGE);

		index = 0;
		while (index != this.m_Date.Length) {
			this.CompleteText(this.DateText, ref this.m_Date, ref index);
			yield return new WaitForSeconds(TIMER_BETWEEN_CHARACTERS);
		}

		yield return new WaitForSeconds(DELAY_SOUND_RETURN_CARRIAGE);

		index = 0;
		while (index != this.m_Place.Length) {
			this.CompleteText(this.PlaceText, ref this.m_Place, ref index);
			yield return new WaitForSeconds(Random.Range(0.08f, TIMER_BETWEEN_CHARACTERS));
		}

		yield return new WaitForSeconds(END_DELAY);
	}

	private void CompleteText(Text title, ref string text, ref int index)
	{
		MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.TYPEWRITER);
		title.text += text[index++];
	}

	public IEnumerator SetActive(bool active, string key = "")
	{
		string title = MonoSingleton<LanguageManager>.Instance.GetText(key);

		// The object is activated before SetText starts, since Unity cannot run a coroutine on an
		// inactive object.
		this.gameObject.SetActive(active);

		if (key != string.Empty) {
			if (MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.INGAME) {
				MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.key = key;
			}

			if (active) {
				yield return base.StartCoroutine(this.SetText(title));
			}
		}
	}
}
