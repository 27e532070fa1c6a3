/*
 * Plays the epilogue for the ending recorded in LoadManager. It awards the matching trophy and
 * points each paragraph's localizer at that ending. It then types the paragraphs out one character
 * at a time with a typewriter sound. When typing finishes, the continue button fades in while the
 * closed-case label blinks without end. Clicking the button, or pressing confirm once it is shown,
 * loads the credits scene only once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class EpilogueManager : MonoSingleton<EpilogueManager>
{
    private const float TIME_WAIT_PARAGRAPH = 0.7f;
    private const float TIME_WAIT_BLINK = 0.5f;
    public Text[] m_Paragraph;
    public Text m_ClosedCase;
    public Button m_ContinueButton;
    private GetLocalizeText[] m_ParagraphLocalizeText;
    private string[] m_ParagraphText;
    private string m_ClosedCaseText;
    /// <summary>
    /// Set by the first GoToCredits call and never cleared here, so later clicks or confirm presses
    /// do nothing.
    /// </summary>
    private bool m_Cooldown;
    private void Start()
    {
        m_ContinueButton.gameObject.SetActive(false);
        m_ParagraphText = new string[m_Paragraph.Length];
        m_ParagraphLocalizeText = new GetLocalizeText[m_Paragraph.Length];
        // Ending 2 or 9 calls PlayMusic(false) and gives the bad trophy, 5 and 4 or 7 give the
        // medium ones, and any other value gives the good trophy.
        int final = MonoSingleton<LoadManager>.Instance.Final;
        if (final == 2 || final == 9)
        {
            MonoSingleton<AudioManager>.Instance.PlayMusic(false);
            MonoSingleton<TrophyManager>.Instance.GainTrophy(TrophyManager.eTrophy.BAD_FINAL);
        }
        else if (final == 5)
        {
            MonoSingleton<TrophyManager>.Instance.GainTrophy(TrophyManager.eTrophy.MEDIUM_FINAL);
        }
        else if (final == 4 || final == 7)
        {
            MonoSingleton<TrophyManager>.Instance.GainTrophy(TrophyManager.eTrophy.MEDIUM_VIOLENT_FINAL);
        }
        else
        {
            MonoSingleton<TrophyManager>.Instance.GainTrophy(TrophyManager.eTrophy.GOOD_FINAL);
        }
        for (int i = 0; i < m_Paragraph.Length; i++)
        {
            m_ParagraphLocalizeText[i] = m_Paragraph[i].GetComponent<GetLocalizeText>();
            // For ending 5, paragraph 0 gets key EPILOGUE_COMPUTER_5_0; the label's current text
            // is then saved and blanked so the coroutine can retype it.
            m_ParagraphLocalizeText[i].Key = "EPILOGUE_COMPUTER_" + MonoSingleton<LoadManager>.Instance.Final + "_" + i;
            m_ParagraphText[i] = m_Paragraph[i].text;
            m_Paragraph[i].text = string.Empty;
        }
        // Reset only after the loop, because the keys built above read Final.
        MonoSingleton<LoadManager>.Instance.Final = -1;
        m_ClosedCaseText = m_ClosedCase.text;
        m_ClosedCase.text = string.Empty;
        StartCoroutine(ActiveEpilogue());
    }
    private IEnumerator ActiveEpilogue()
    {
        for (int i = 0; i < m_Paragraph.Length; i++)
        {
            for (int j = 0; j < m_ParagraphText[i].Length; j++)
            {
                m_Paragraph[i].text += m_ParagraphText[i][j];
                MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.TYPEWRITER);
                // Each character waits a random 0.08 to 0.12 s, so a 100-character paragraph takes
                // about 8 to 12 s before the 0.7 s paragraph pause.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.08f, 0.12f));
            }
            yield return new WaitForSeconds(TIME_WAIT_PARAGRAPH);
        }
        // The button fade runs alongside the blink loop below.
        StartCoroutine(ActiveButton());
        Color colorAux = m_ClosedCase.color;
        bool active = false;
        m_ClosedCase.text = m_ClosedCaseText;
        // This loop never exits. The first pass shows the label in its original color, and after
        // that it switches to fully transparent and back every 0.5 s.
        while (true)
        {
            if (active)
            {
                active = false;
                m_ClosedCase.color = Color.clear;
            }
            else
            {
                active = true;
                m_ClosedCase.color = colorAux;
            }
            yield return new WaitForSeconds(TIME_WAIT_BLINK);
        }
    }
    private IEnumerator ActiveButton()
    {
        m_ContinueButton.gameObject.SetActive(true);
        // The button stays non-interactable during the fade, so its disabled color is what shows.
        // That color's alpha follows elapsed time and reaches 1 after about one second.
        m_ContinueButton.interactable = false;
        ColorBlock colors = m_ContinueButton.colors;
        ColorBlock colorsAux = m_ContinueButton.colors;
        float time = 0.0f;
        while (time < 1.0f)
        {
            time += Time.deltaTime;
            float alpha = time / 1.0f;
            colorsAux = m_ContinueButton.colors;
            Color colorAux = colorsAux.disabledColor;
            colorAux.a = alpha;
            colorsAux.disabledColor = colorAux;
            m_ContinueButton.colors = colorsAux;
            yield return null;
        }
        // Restores the colors captured before the fade, then allows clicks.
        m_ContinueButton.colors = colors;
        m_ContinueButton.interactable = true;
    }
    public void GoToCredits()
    {
        if (!m_Cooldown)
        {
            m_Cooldown = true;
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);
            MonoSingleton<LevelManager>.Instance.LevelToLoad = 100;
            MonoSingleton<LevelManager>.Instance.LoadValues();
            MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.CREDITS, true);
        }
    }
    private void Update()
    {
        // Only activeSelf is checked here, so confirm works as soon as the button appears, even
        // during its fade.
        if (m_ContinueButton.gameObject.activeSelf)
        {
            if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
            {
                GoToCredits();
            }
        }
    }
}
