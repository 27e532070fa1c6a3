/*
 * Runs a paged rules screen for the current level. Start reads LevelManager's current level to
 * choose which pages exist and which ticket, card and persistent rules show. It also sets the
 * localization keys for the day rules, then shows the first page and the page counter. Next and
 * Previous move one shared page index across m_Pages, skip an absent page, keep the counter and
 * buttons in step, and ignore input while BlackFadeManager reports a pause.
 * UploadGetLocalizesTexts gathers the localized texts under this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BasicRules : MonoBehaviour {

	public List<GameObject>		m_Pages;
	public GameObject			m_PreviousButton;
	public GameObject			m_NextButton;
	public Text					m_NumberFoot;

	// CLIPBOARD DESCRIPTIONS
	public Text				m_HeaderRulesDay;
	public List <GetLocalizeText> m_RulesDay;
	public List<GetLocalizeText> m_RulesPersistent;
	public Text[]			m_Date;
	public string			key;

	public GameObject		m_Ticket;
	public GameObject		m_StudentCard;

	public Image		m_Logo;
	public Text			m_Text1;
	public Text			m_Text2;

	public Text TextPause;

	GetLocalizeText[] m_GetLocalizesTextsAux;
	public GetLocalizeText[] GetLocalizesTexts
	{ get { return m_GetLocalizesTextsAux; }}

	int					numPage;
	/// <summary>
	/// The counter's total is this value when both optional first pages exist, and one less
	/// otherwise; page indices run from 0 to numPagesMax - 1.
	/// </summary>
	const int			numPagesMax = 6;
	/// <summary>
	/// Start sets this false on day ID 0, which removes page index 1; firstPage goes false when no
	/// day rule resolves, which removes page index 0.
	/// </summary>
	bool				secondPage = true;
	bool				firstPage = true;

	// Use this for initialization
	void Start () 
	{
		if (TextPause != null)
			TextPause.gameObject.SetActive(false);

		// SE DICE QUE SOLO PODEMOS TENER 6 PÁGINAS

		secondPage = (LevelManager.Instance.CurrentLevel.m_DayID == 0) ? false : true;

		// A ticket value of zero or below hides the ticket; a positive one goes to CanvasManager
		// with the logo and both text fields.
		if (LevelManager.Instance.CurrentLevel.m_Ticket <= 0)
			m_Ticket.SetActive(false);
		else
			CanvasManager.Instance.ActiveTicket(LevelManager.Instance.CurrentLevel.m_Ticket, true, m_Logo, m_Text1, m_Text2);

		if (LevelManager.Instance.CurrentLevel.m_StudentCard == false)
			m_StudentCard.SetActive(false);

		for(int i = 0; i < m_Pages.Count; i++)
			m_Pages[i].SetActive(false);

		// idDay is one-based (day ID 0 gives 1) and drives both the persistent rules to hide and
		// the day-rule keys.
		int idDay = LevelManager.Instance.CurrentLevel.m_DayID + 1;

		ChangeDayClipboard ();
		m_HeaderRulesDay.enabled = true;

		// Each branch hides persistent rules from a fixed index onward, so later entries appear
		// only on later days; m_RulesPersistent needs at least seven entries for these indices.
		if (idDay == 2)
		{
			m_RulesPersistent[3].gameObject.SetActive(false);
			m_RulesPersistent[4].gameObject.SetActive(false);
			m_RulesPersistent[5].gameObject.SetActive(false);
			m_RulesPersistent[6].gameObject.SetActive(false);
		}
		else if (idDay == 3)
		{
			m_RulesPersistent[5].gameObject.SetActive(false);
			m_RulesPersistent[6].gameObject.SetActive(false);
		}
		else if (idDay == 4)
		{
			m_RulesPersistent[6].gameObject.SetActive(false);
		}
		else if (idDay == 26)
		{
			m_RulesPersistent[1].gameObject.SetActive(false);
		}

		// Keys follow prefix, day, underscore, position; for idDay 5, the second entry gets
		// BASIC_RULES_RULE_DAY_5_1.
		string[] keys = new string[m_RulesDay.Count];
		for (int i = 0; i < m_RulesDay.Count; i++)
			keys[i] = "BASIC_RULES_RULE_DAY_" + idDay + "_" + i;

		if (idDay == 15 || 
			idDay == 17 || 
			idDay == 21 || 
			idDay == 23 || 
			idDay == 26 || 
			idDay == 27 || 
			idDay == 28 || 
			idDay == 29 || 
			idDay == 30)
			keys[0] = "BASIC_RULES_RULE_DAY_TICKET";
		else if (idDay == 14 || 
				 idDay == 16 || 
				 idDay == 18 || 
				 idDay == 20)
		{
			// These days overwrite the first three keys, so m_RulesDay must hold at least three
			// entries.
			keys[0] = "BASIC_RULES_RULE_DAY_BAG_1";
			keys[1] = "BASIC_RULES_RULE_DAY_BAG_2";
			keys[2] = "BASIC_RULES_RULE_DAY_BAG_3";
		}

		int badKeys = 0;
		for (int i = 0; i < m_RulesDay.Count; i++)
		{
			m_RulesDay[i].Key = keys[i];
			// Text is read right after Key is set; an entry whose text holds
			// LanguageManager.BAD_KEY is counted and switched to NONE.
			if (m_RulesDay[i].Text.Contains(LanguageManager.BAD_KEY)) {
				badKeys++;
				m_RulesDay[i].Key = "NONE";
			}
		}
		// If every day rule failed to resolve, the day-rule page is dropped and the index starts
		// at 1.
		if (badKeys == m_RulesDay.Count){
			firstPage = false;
			numPage = 1;
		}

		// Foot with the number of the page

		m_PreviousButton.SetActive(false);
		m_Pages[numPage].SetActive(true);

		m_NumberFoot.text = "1 /" + (secondPage && firstPage ? numPagesMax : numPagesMax - 1);
	}

	public void Next()
	{
		if (MonoSingleton<BlackFadeManager>.Instance.Pause == false)
		{
			AudioManager.Instance.PlayFX (AudioManager.FXSounds.BUTTON);
			m_Pages [numPage].SetActive (false);
			// With both pages, the counter shows index + 1 of 6; going from index 2 to 3 shows
			// 4/6.
			if (secondPage && firstPage) {
				numPage++;
				m_NumberFoot.text = (numPage + 1) + "/" + numPagesMax;
			} else if (secondPage && !firstPage) {
				numPage++;
				m_NumberFoot.text = numPage + "/" + (numPagesMax - 1);
			} else if (!secondPage && firstPage) {
				// Without the second page, index 0 jumps straight to 2, and 2/5 is shown because
				// index 2 is the second visible page.
				numPage += numPage == 0 ? 2 : 1;
				m_NumberFoot.text = (numPage) + "/" + (numPagesMax - 1);
			} else
				Debug.LogError ("No hay ni primera página ni segunda en las normas básicas");
			
			m_Pages [numPage].SetActive (true);
			// The next button hides once index 5 is reached, in every mode.
			m_NextButton.SetActive (numPage < (numPagesMax - 1) ? true : false);
			m_PreviousButton.SetActive (true);
		}
	}

	public void Previous()
	{
		if (MonoSingleton<BlackFadeManager>.Instance.Pause == false)
		{
			AudioManager.Instance.PlayFX (AudioManager.FXSounds.BUTTON);
			m_Pages [numPage].SetActive (false);
			
			if (secondPage && firstPage) {
				numPage--;
				m_NumberFoot.text = (numPage + 1) + "/" + numPagesMax;
			} else if (secondPage && !firstPage) {
				numPage--;
				m_NumberFoot.text = numPage + "/" + (numPagesMax - 1);
			} else if (!secondPage && firstPage) {
				// This mirrors Next: index 2 returns to 0, skipping the absent page, and index 0
				// is labelled page 1.
				numPage -= numPage == 2 ? 2 : 1;
				m_NumberFoot.text = (numPage == 0 ? 1 : numPage) + "/" + (numPagesMax - 1);
			} else
				Debug.LogError ("No hay ni primera página ni segunda en las normas básicas");
			
			m_Pages [numPage].SetActive (true);
			if (firstPage)
				m_PreviousButton.SetActive (numPage > 0 ? true : false);
			else
				m_PreviousButton.SetActive (numPage > 1 ? true : false);
			m_NextButton.SetActive (true);
		}
	}

	public void UploadGetLocalizesTexts()
	{
		// All pages are activated first because GetComponentsInChildren with no argument skips
		// inactive objects; afterwards only the current page is shown again.
		for (int i = 0; i < m_Pages.Count; i++)
			m_Pages[i].SetActive(true);

		m_GetLocalizesTextsAux = this.gameObject.GetComponentsInChildren<GetLocalizeText>();

		for (int i = 0; i < m_Pages.Count; i++)
			m_Pages[i].SetActive(false);

		m_Pages[numPage].SetActive(true);
	}

	public void ChangeDayClipboard() {
		if (key != string.Empty)
		{
			// The localized text is split on '$', and its second segment goes to every date field,
			// so the text needs at least one '$'.
			string [] text = MonoSingleton<LanguageManager>.Instance.GetText(key).Split('$');
			for (int i = 0; i < m_Date.Length; i++) 
				m_Date[i].text = text[1];
		}
	}
}
