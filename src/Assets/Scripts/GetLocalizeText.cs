/*
 * Puts localized text into the Text component on this object. Every instance goes into a static
 * list so ReLocalizeAll can refresh them after a language change. Awake registers the instance,
 * rewrites some keys to platform variants and localizes once. Setting Key or calling ReLocalize
 * refreshes the text at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GetLocalizeText : MonoBehaviour
{
	#region PUBLIC

	public string m_Key = string.Empty;
	public string Text { get { return this.m_Text.text; } }

	/// <summary>
	/// Assigning a key looks it up at once, without the suffix rewriting that Awake does.
	/// </summary>
	public string Key
	{
		set
		{
			this.m_Key = value;
			ReLocalize();
		}
	}

	#endregion

	/// <summary>
	/// Shared by all instances; destroyed entries are only pruned by ReLocalizeAll.
	/// </summary>
	private static List<GetLocalizeText> AllGetLocalizeText;
	private Text m_Text;
	private bool m_alreadyLocalized = false;

	#region MonoBehaviour Methods

	private void Awake()
	{
		if (AllGetLocalizeText == null) {
			AllGetLocalizeText = new List<GetLocalizeText>();
		}

		AllGetLocalizeText.Add(this);

		m_Text = GetComponent<Text>();

		// Keys in this set get a suffix before lookup. Tutorial keys, BASIC_RULES_PAGE_4_5 and
		// both CHOOSE_MODE keys get _MOBILE, and the other rule pages get _SWITCH. For example,
		// BASIC_RULES_PAGE_2_1 becomes BASIC_RULES_PAGE_2_1_SWITCH.
		if (m_Key == "BASIC_RULES_PAGE_2_1" 
			|| m_Key == "BASIC_RULES_PAGE_2_3"
			|| m_Key == "BASIC_RULES_PAGE_2_4"
			|| m_Key == "BASIC_RULES_PAGE_2_5"
			|| m_Key == "BASIC_RULES_PAGE_2_6"
			|| m_Key == "BASIC_RULES_PAGE_2_7"
			|| m_Key == "BASIC_RULES_PAGE_3_5"
			|| m_Key == "BASIC_RULES_PAGE_3_6"
			|| m_Key == "BASIC_RULES_PAGE_3_7"
			|| m_Key == "BASIC_RULES_PAGE_4_5" 
			|| m_Key == "TUTORIAL_100_2_1_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_0_1_1_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_100_1_1_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_2_1_2_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_9_0_3_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_3_2_2_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_4_0_2_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_8_1_1_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_5_0_1_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_5_0_2_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_2_0_5_DONNIE_WARREN" 
			|| m_Key == "TUTORIAL_3_0_3_DONNIE_WARREN" 
			|| m_Key == "CHOOSE_MODE_MANUAL" 
			|| m_Key == "CHOOSE_MODE_AUTOMATIC") {

			if (m_Key == "TUTORIAL_3_2_2_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_4_0_2_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_8_1_1_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_5_0_1_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_5_0_2_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_2_0_5_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_100_2_1_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_0_1_1_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_9_0_3_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_3_0_3_DONNIE_WARREN") { // Special text for the mobile messages
				m_Key += "_MOBILE";
			} else if (m_Key == "BASIC_RULES_PAGE_4_5"
				|| m_Key == "TUTORIAL_100_1_1_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_2_1_2_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_3_2_2_DONNIE_WARREN" 
				|| m_Key == "TUTORIAL_4_0_2_DONNIE_WARREN" 
				|| m_Key == "CHOOSE_MODE_MANUAL" 
				|| m_Key == "CHOOSE_MODE_AUTOMATIC") {
				m_Key += "_MOBILE";
			} else {
				m_Key += "_SWITCH";
			}
		}

		Localize();
	}

	public void Localize()
	{
		// The lookup runs only once per instance; later calls do nothing.
		if (! m_alreadyLocalized) {
			m_alreadyLocalized = true;
			m_Text.text = MonoSingleton<LanguageManager>.Instance.GetText(m_Key);
		}
	}

	public void ReLocalize()
	{
		// Fetches the Text itself in case Key is set before Awake has run.
		if (m_Text == null) {
			m_Text = GetComponent<Text>();
		}

		m_Text.text = MonoSingleton<LanguageManager>.Instance.GetText(m_Key);
	}

	public static void ReLocalizeAll()
	{
		for (int i = 0; i < AllGetLocalizeText.Count; ++i) {
			// Destroyed components compare equal to null in Unity, so they are removed, and the
			// index steps back so the next entry is not skipped.
			if (AllGetLocalizeText[i] == null) {
				AllGetLocalizeText.RemoveAt(i);
				i--;
			} else {
				AllGetLocalizeText[i].ReLocalize();
			}
		}
	}

	#endregion
}
