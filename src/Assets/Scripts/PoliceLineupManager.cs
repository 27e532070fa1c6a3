/*
 * Runs a police lineup scene. Suspects walk in from start markers, then a scripted exchange
 * between WARREN and COP plays, read from localization keys built from a line counter and a branch
 * suffix. It includes a yes/no selector and a click-to-pick-a-suspect step, and ends by loading
 * the SUMMARY scene. Start hides all UI and places suspects at their start markers, and the public
 * EnterGuiltys coroutine walks them in and opens the dialogue. Lines chain through NextDialogue,
 * GetText, NewDialogue, FadeDialogue and QuitDialogue, back to NextDialogue, coordinated by shared
 * flags and m_NumText. Update handles pause, hover and click on suspects via a 2D point raycast,
 * and skip input, throttled by a 0.2 s real-time cooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using System;
using System.Collections;
using System.Collections.Generic;

public class PoliceLineupManager : MonoSingleton<PoliceLineupManager>
{

    //======INGAME=========//
    private const int NUM_MEXICAN = 3;
    /// <summary>
    /// Base walking time in seconds; it is also the wait after the last suspect starts walking.
    /// </summary>
    public const float TIME = 5f;
    public const float TIME_START = 0.5f;

    public GameObject[] m_Guiltys;
    public GameObject[] m_PosIni;

    public ScriptableObjectCustomer[] m_Scriptables;
    /// <summary>
    /// Indexed by the chosen suspect number in SelectGuilty, so entries must follow the lineup
    /// order. The chosen path is stored as the timeline event name.
    /// </summary>
    private string[] ScriptableObjectPath = {
        "Customers/MALE/SKINNY/GUIDO/MEDIUM/Customer_1",
        "Customers/SPECIAL/EVENT_18",
        "Customers/MALE/SKINNY/ROCKER/OLD/Customer_0",
        "Customers/SPECIAL/EVENT_MEX1",
        "Customers/MALE/NORMAL/PREPPY/YOUNG/Customer_2",
    };

    public Material m_Default;
    public Material m_Outline;

    // Textos
    public Image[] m_ImagesDialogue;
    public Text[] m_TextDialogue;
    public Button[] m_Buttonselector;

    /// <summary>
    /// Holds the positions the suspects were placed at in the scene; these become their walk-in
    /// targets.
    /// </summary>
    private Vector3[] m_PosFin;
    private Animator[] m_AnimatorGuiltys;
    private PositionsCustomerRef[] m_PosCusRef;
    /// <summary>
    /// The suspect currently outlined under the mouse, or null if none is.
    /// </summary>
    private PositionsCustomerRef m_OverGuilty = null;

    // Pausa
    public Canvas m_CanvasPause;
    private bool m_Cooldown = false;

    // Dialogos
    private bool m_CanSelect = false;
    private bool m_Wait = false;
    private bool m_DialogueActive = false;
    private bool m_QuitDialogueActive = false;
    /// <summary>
    /// This is false while a line is being typed, so auto-advance and skipping wait until typing
    /// ends.
    /// </summary>
    private bool m_TextCanDisappear = true;
    /// <summary>
    /// Gates the SKIP_DIALOGUES input; it is cleared while a choice or a suspect pick is pending.
    /// </summary>
    private bool m_TextCanAppear = false;
    private string m_NextText = null;
    /// <summary>
    /// The line number inside each key. ActiveSelector resets it to 0, and QuitDialogue,
    /// SelectGuilty and WaitBetweenDialogues advance it.
    /// </summary>
    private int m_NumText = 0;
    /// <summary>
    /// Counts how often the yes/no selector has been shown, compared against NUM_ITERATIONS.
    /// </summary>
    private int m_Iteration = 0;

    // Seleccionador
    public GameObject m_Selector;
    public Image[] m_ImageSelector;
    public Text[] m_TextSelector;
    private bool m_SelectionFinish = false;
    private bool m_SelectionActive = false;

    private bool m_Pause = false;

    // Esperar banel negro si es pirmer día
    public bool Pause
    {
        get
        {
            return m_Pause;
        }
    }
    private bool m_FinishBlackFade = false;
    /// <summary>
    /// Update ignores all lineup input until this has been set to true.
    /// </summary>
    public bool FinishBlackFade
    {
        set
        {
            m_FinishBlackFade = value;
        }
    }

    /*Final*/
    public SpriteRenderer[] m_PadButtonGuilty;
    public GameObject m_SkipButton;
    private bool m_SelectionYes = false;
    /// <summary>
    /// Time.time before which the hover sound will not play again.
    /// </summary>
    private float m_TimeSoundOverCustomer = 0f;
    private const float TIME_WAIT_SOUND_OVER_CUSTOMER = 0.7f;

    /// <summary>
    /// The values index m_ImagesDialogue and m_TextDialogue, and their names form the speaker part
    /// of each key. COUNT bounds the speaker search.
    /// </summary>
    public enum characters
    {
        WARREN = 0,
        COP,
        COUNT,
    }

    private bool m_FadeActive = false;
    private bool m_FadeSalectorActive = false;
    /// <summary>
    /// This is false while a line is typing. A NextDialogue call in that state sets it true, which
    /// makes FadeDialogue finish the fade and show the whole text at once.
    /// </summary>
    private bool m_SecondClick = true;
    private int m_TargetDialogue = -1;
    /// <summary>
    /// The branch suffix appended to every key; Selection sets it to "_OPT_n".
    /// </summary>
    private string m_Path = string.Empty;
    private const string POLICE_LINEUP = "POLICE_LINEUP";

    void Start()
    {
        m_SkipButton.SetActive(false);
        MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.CINEMATIC_POLICE_LINEUP);
        MonoSingleton<AudioManager>.Instance.PlayMusic(false);

        // Textos
        Color colorAux;
        for (int i = 0; i < m_TextSelector.Length; ++i)
        {
            colorAux = m_TextSelector[i].color;
            colorAux.a = 0f;
            m_TextSelector[i].color = colorAux;
        }
        for (int i = 0; i < m_ImageSelector.Length; ++i)
        {
            colorAux = m_ImageSelector[i].color;
            colorAux.a = 0f;
            m_ImageSelector[i].color = colorAux;
        }

        for (int i = 0; i < m_Buttonselector.Length; ++i)
        {
            m_Buttonselector[i].interactable = false;
        }

        m_Selector.SetActive(false);

        for (int i = 0; i < m_ImagesDialogue.Length; ++i)
        {
            colorAux = m_ImagesDialogue[i].color;
            colorAux.a = 0f;
            m_ImagesDialogue[i].color = colorAux;
        }

        for (int i = 0; i < m_TextDialogue.Length; ++i)
        {
            colorAux = m_TextDialogue[i].color;
            colorAux.a = 0f;
            m_TextDialogue[i].color = colorAux;
        }

        m_AnimatorGuiltys = new Animator[m_Guiltys.Length];
        m_PosFin = new Vector3[m_Guiltys.Length];
        m_PosCusRef = new PositionsCustomerRef[m_Guiltys.Length];

        // Each suspect needs an Animator and a PositionsCustomerRef in its children. m_PosIni and
        // m_Scriptables must have at least as many entries as m_Guiltys.
        for (int i = 0; i < m_Guiltys.Length; ++i)
        {
            m_PosFin[i] = m_Guiltys[i].transform.position;
            m_Guiltys[i].transform.position = m_PosIni[i].transform.position;

            m_AnimatorGuiltys[i] = m_Guiltys[i].GetComponentInChildren<Animator>();
            m_AnimatorGuiltys[i].SetBool("ini", true);
            // A random speed per suspect keeps their animations out of step.
            m_AnimatorGuiltys[i].speed = Random.Range(0.8f, 1.2f);

            // Sprire el ref sprites para permitir ponerles outline
            m_PosCusRef[i] = m_Guiltys[i].GetComponentInChildren<PositionsCustomerRef>();
            m_PosCusRef[i].LoadSpriteInPoliceLineup(i, m_Scriptables[i]);
        }
    }

    private void Update()
    {
        // While the pause canvas is shown, ESC or CANCEL resumes and CONFIRM leaves to the main
        // menu. This check runs before the cooldown test and still works at timeScale 0, because
        // Update and the real-time WaitCooldown keep running.
        if (m_CanvasPause.gameObject.activeSelf)
        {
            if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.ESC) ||
                MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL))
            {
                StartCoroutine(WaitCooldown());
                ChangePauseState();
            }
            else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
            {
                StartCoroutine(WaitCooldown());
                ReturnToMainMenu();
            }
        }

        if (!m_Cooldown)
        {
            if (m_FinishBlackFade && !MonoSingleton<BlackFadeManager>.Instance.Pause)
            {
                // Hovering and clicking on suspects work only while picking is enabled. Otherwise
                // any outline left over from a hover is removed.
                if (m_CanSelect && !m_Pause && m_FinishBlackFade && !MonoSingleton<BlackFadeManager>.Instance.Pause)
                {
                    SelectFeedBack();
                    // Sekección del criminal
                    if (Input.GetMouseButton(0))
                    {
                        if (!m_Cooldown)
                        {
                            StartCoroutine(WaitCooldown());
                            // A raycast with distance 0 acts as a point test, so it hits only a
                            // customer-layer collider under the cursor.
                            Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                            int mask = 1 << LayerMask.NameToLayer(CanvasManager.CUSTOMER_LAYER);
                            RaycastHit2D hit = Physics2D.Raycast(position, position, 0f, mask);
                            if (hit.collider != null)
                            {
                                PositionsCustomerRef posRef = hit.transform.gameObject.GetComponent<PositionsCustomerRef>();
                                // The hit object must carry PositionsCustomerRef; its m_NumGuilty
                                // becomes the selection index.
                                SelectGuilty(posRef.m_NumGuilty);
                            }
                        }
                    }
                }
                else if(m_OverGuilty)
                {
                    SetOutlineActive(false, m_OverGuilty);
                    m_OverGuilty = null;
                }

                if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.ESC))
                {
                    StartCoroutine(WaitCooldown());
                    ChangePauseState();
                }
                else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.SKIP_DIALOGUES) && !m_Pause && m_TextCanAppear)
                {
                    StartCoroutine(WaitCooldown());
                    NextDialogue();
                }
            }
        }
    }

    // Animaciones iniciales
    public IEnumerator EnterGuiltys()
    {
        MonoSingleton<AudioManager>.Instance.PlayEnvironment(AudioManager.Environment.OFFICE);

        for (int i = 0; i < m_AnimatorGuiltys.Length; ++i)
        {
            m_AnimatorGuiltys[i].SetBool("walk", true);
        }

        // Each suspect starts moving 0.5 s after the previous one. For example, with five suspects
        // the last one starts at 2.5 s and takes 4.6 s, arriving at 7.1 s, before the 5 s wait
        // below ends at 8 s.
        yield return new WaitForSeconds(TIME_START);

        for (int i = 0; i < m_Guiltys.Length; ++i)
        {
            StartCoroutine(MoveTo(i));

            yield return new WaitForSeconds(TIME_START);

            if (i == 0 || i == 4)
            {
                MonoSingleton<AudioManager>.Instance.PlayStepsWarehouse(i);
            }
        }

        yield return new WaitForSeconds(TIME);

        m_TextCanAppear = true;
        m_SkipButton.SetActive(true);

        NextDialogue();
    }

    // Movimiento suave de entrada
    private IEnumerator MoveTo(int guilty)
    {
        // Later suspects walk slightly faster; for example, suspect 2 takes 5 - 0.2 = 4.8 s.
        // Vector3.Lerp clamps its factor, so the final frame lands exactly on the target.
        float time = (TIME - 0.1f * guilty);
        float totalTime = 0f;
        while ((totalTime) / time < 1f)
        {
            totalTime += Time.deltaTime;
            m_Guiltys[guilty].transform.position = Vector3.Lerp(m_PosIni[guilty].transform.position, m_PosFin[guilty], (totalTime) / time);

            yield return null;
        }
        m_AnimatorGuiltys[guilty].SetBool("walk", false);

        if (guilty == 0)
        {
            MonoSingleton<AudioManager>.Instance.StopStepsWarehouse(1);
        }
        else if (guilty == 1)
        {
            MonoSingleton<AudioManager>.Instance.StopStepsWarehouse(-1);
        }




        // Starts an endless random idle loop for this suspect once it has arrived.
        StartCoroutine(ExtraIdle(guilty));
    }

    /// <summary>
    /// Builds keys of the form "POLICE_LINEUP_&lt;n&gt;_&lt;SPEAKER&gt;&lt;path&gt;", for example
    /// "POLICE_LINEUP_3_WARREN", then "POLICE_LINEUP_3_COP". With isOption 2 and m_Path "_OPT_1",
    /// the path becomes "_OPT_1_OPT_2", and isOption 0 adds only "_OPT". The first speaker with a
    /// real text wins and is stored in m_TargetDialogue. If no key matches and picking is off, the
    /// first time opens the selector and the next time loads SUMMARY. In those cases BAD_KEY is
    /// returned.
    /// </summary>
    private string GetText(int isOption = -1)
    {
        string text = LanguageManager.BAD_KEY;
        const char c = '_';

        string keyNum = POLICE_LINEUP + c + m_NumText + c;
        string path = m_Path;
        if (isOption != -1)
        {
            path = path + c + "OPT";
            path += (isOption > 0 ? "" + c + isOption : "");
        }

        for (int c_char = 0; c_char < (int)characters.COUNT; ++c_char)
        {
            string key = keyNum + (characters)c_char + path;
            string keyText = MonoSingleton<LanguageManager>.Instance.GetText(key);
            // The selection marker is checked before the bad-key test, so a marker line turns on
            // suspect picking instead of being shown.
            if (keyText.Contains(ACTIVE_SELECTION_KEY))
            {
                m_TextCanAppear = false;
                m_CanSelect = true;
                break;
            }
            else if (!keyText.Contains(LanguageManager.BAD_KEY))
            {
                text = keyText;
                m_TargetDialogue = c_char;
                break;
            }
        }

        if (text.Contains(LanguageManager.BAD_KEY) && !m_CanSelect)
        {
            if (m_Iteration < NUM_ITERATIONS)
            {
                StartCoroutine(ActiveSelector());
                ++m_Iteration;
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.StopEnvironment();
                MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.SUMMARY);
            }
            m_TextCanAppear = false;
            m_SkipButton.SetActive(false);
        }

        return text;
    }

    private const int NUM_ITERATIONS = 1;
    private const string ACTIVE_SELECTION_KEY = "ACTIVE_SELECTION";
    /// <summary>
    /// Acts only when no line is typing, no delay is running, and either the skip button is visible
    /// or a "yes" was chosen. Otherwise it only sets m_SecondClick, which completes a typing line
    /// at once. When no line is shown it fetches the next one, and a text containing "TIME_DELAY_"
    /// becomes a 1 s pause. When a line is shown, it fades that line out.
    /// </summary>
    public void NextDialogue()
    {
        if (m_SecondClick && !m_Wait && (m_SkipButton.activeSelf || m_SelectionYes))
        {
            if (!m_DialogueActive)
            {
                string text = GetText();
                if (text.Contains("TIME_DELAY_"))
                {
                    m_Wait = true;
                    StartCoroutine(WaitBetweenDialogues(1f));
                }
                else
                {
                    // A missing text is not stored, so m_NextText keeps the previous line.
                    if (text != LanguageManager.BAD_KEY)
                    {
                        m_NextText = text;
                    }

                    // A bubble opens only when GetText found a speaker.
                    if (m_TargetDialogue != -1)
                    {
                        m_SecondClick = false;
                        StartCoroutine(NewDialogue(m_NumText));
                    }
                }
            }
            else if (!m_QuitDialogueActive)
            {
                StartCoroutine(QuitDialogue());
            }
        }
        else
        {
            m_SecondClick = true;
        }
    }

    /// <summary>
    /// After the delay it clears the line state, moves past the delay line and asks for the next
    /// line.
    /// </summary>
    public IEnumerator WaitBetweenDialogues(float time)
    {
        yield return new WaitForSeconds(time);
        m_Wait = false;
        ++m_NumText;
        m_DialogueActive = false;
        m_QuitDialogueActive = false;
        m_TargetDialogue = -1;
        NextDialogue();
    }

    /// <summary>
    /// num is the counter value when the line opened. In text mode 0, outside a selection, the line
    /// stays up for 0.05 s per character plus 1 s (for example, 40 characters give 3 s). It then
    /// closes only if the counter has not moved in the meantime.
    /// </summary>
    private IEnumerator NewDialogue(int num)
    {
        m_DialogueActive = true;
        Image imgDialogue = m_ImagesDialogue[m_TargetDialogue];
        Text txtDialogue = m_TextDialogue[m_TargetDialogue];
        txtDialogue.text = m_NextText;
        DialogueManager.ResizeImage(txtDialogue, imgDialogue);

        yield return StartCoroutine(FadeDialogue(true, imgDialogue, txtDialogue, m_TargetDialogue));

        if (MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex == 0 && !m_SelectionActive)
        {
            yield return new WaitForSeconds(0.05f * txtDialogue.text.Length + 1f);
            if (m_NumText == num)
            {
                while (!m_TextCanDisappear)
                {
                    yield return null;
                }
                StartCoroutine(QuitDialogue());
            }
        }
    }

    /// <summary>
    /// Does nothing while a line is typing or the selector is open. The counter is advanced before
    /// the fade-out, so a waiting NewDialogue no longer auto-closes this line. Calling NextDialogue
    /// at the end chains on to the next line.
    /// </summary>
    private IEnumerator QuitDialogue()
    {
        if (m_TextCanDisappear && !m_SelectionActive)
        {
            m_QuitDialogueActive = true;
            ++m_NumText;
            if (m_TargetDialogue != -1)
            {
                Image imgDialogue = m_ImagesDialogue[m_TargetDialogue];
                Text txtDialogue = m_TextDialogue[m_TargetDialogue];

                yield return StartCoroutine(FadeDialogue(false, imgDialogue, txtDialogue));
            }
            m_DialogueActive = false;
            m_QuitDialogueActive = false;
            m_TargetDialogue = -1;
            NextDialogue();
        }
    }

    

    public void SkipDialogues()
    {
        if (m_FinishBlackFade && !m_Pause && !MonoSingleton<BlackFadeManager>.Instance.Pause)
        {
            StartCoroutine(SkipDialoguesCoroutine());
        }
    }

    /// <summary>
    /// Hiding the skip button makes the NextDialogue call at the end of QuitDialogue stop the
    /// chain, unless a "yes" was chosen. The coroutine waits for typing and any close in progress
    /// to end, then closes the current line. The first skip jumps to the selector question and the
    /// second loads SUMMARY.
    /// </summary>
    private IEnumerator SkipDialoguesCoroutine()
    {
        m_SkipButton.SetActive(false);
        m_SecondClick = true;

        while (!m_TextCanDisappear || m_QuitDialogueActive)
        {
            yield return null;
        }
        yield return StartCoroutine(QuitDialogue());

        if (m_Iteration < NUM_ITERATIONS)
        {
            StartCoroutine(ActiveSelector());
            ++m_Iteration;
            // ActiveSelector has already looked up the question text synchronously, so a found
            // speaker opens the question bubble here.
            if (m_TargetDialogue != -1)
            {
                m_SecondClick = false;
                StartCoroutine(NewDialogue(m_NumText));
            }
        }
        else
        {
            MonoSingleton<AudioManager>.Instance.StopEnvironment();
            MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.SUMMARY);
        }

        m_TextCanAppear = false;
    }

    /// <summary>
    /// Skipped while the pointer is over UI. Outlines change only when the suspect under the mouse
    /// changes, and they are cleared when nothing is hit.
    /// </summary>
    public void SelectFeedBack()
    {
        bool noSelection = true;

        // Ingame mouse selection
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            Vector2 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            int mask = 1 << LayerMask.NameToLayer(CanvasManager.CUSTOMER_LAYER);
            RaycastHit2D hit = Physics2D.Raycast(position, position, 0f, mask);
            if (hit.collider != null)
            {
                PositionsCustomerRef posRef = hit.transform.gameObject.GetComponent<PositionsCustomerRef>();
                if (posRef == null)
                {
                    Debug.Log("NULO");
                }
                noSelection = false;

                if (m_OverGuilty != posRef)
                {
                    if (m_OverGuilty)
                    {
                        SetOutlineActive(false, m_OverGuilty);
                    }
                    if (posRef)
                    {
                        SetOutlineActive(true, posRef);
                    }
                    m_OverGuilty = posRef;
                }
            }

            if (noSelection && m_OverGuilty)
            {
                SetOutlineActive(false, m_OverGuilty);
                m_OverGuilty = null;
            }
        }
    }

    // Modifica la imagen con outline o la normal dependiendo del froce y el cus
    public void SetOutlineActive(bool active, PositionsCustomerRef posCusRef)
    {

        if (active)
        {
            // Comparing the first renderer's material avoids replaying the sound on an already
            // outlined suspect. The sound is also throttled to once per 0.7 s.
            if (posCusRef != null && posCusRef.Renderer[0].material != m_Outline)
            {
                if (Time.time > m_TimeSoundOverCustomer)
                {
                    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.OVER_CUSTOMER);
                    m_TimeSoundOverCustomer = Time.time + TIME_WAIT_SOUND_OVER_CUSTOMER;
                }

                for (int i = 0; i < posCusRef.Renderer.Length; ++i)
                {
                    posCusRef.Renderer[i].material = m_Outline;
                }
            }
        }
        else if (posCusRef != null && posCusRef.Renderer != null)
        {
            for (int i = 0; i < posCusRef.Renderer.Length; ++i)
            {
                posCusRef.Renderer[i].material = m_Default;
            }
        }
    }

    /// <summary>
    /// Clears five pad sprites, so m_PadButtonGuilty needs at least five entries, and selection
    /// must be a valid ScriptableObjectPath index. Every pick records a timeline event named after
    /// that suspect's path. The counter then moves past the marker line, picking stops, and the
    /// dialogue resumes.
    /// </summary>
    public void SelectGuilty(int selection)
    {
        m_PadButtonGuilty[0].sprite = null;
        m_PadButtonGuilty[1].sprite = null;
        m_PadButtonGuilty[2].sprite = null;
        m_PadButtonGuilty[3].sprite = null;
        m_PadButtonGuilty[4].sprite = null;
        if (selection == NUM_MEXICAN)
        {
            MonoSingleton<TrophyManager>.Instance.GainTrophy(TrophyManager.eTrophy.BASTARD);

            TimeLine timeline = new TimeLine();
            timeline.EventName = "REVENGE";
            timeline.Choice = LevelManager.eChoice.GOOD;
            timeline.Action = CustomerState.Action.COUNT;
            MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(timeline);
        }

        TimeLine tl = new TimeLine();
        tl.EventName = ScriptableObjectPath[selection];
        tl.Action = CustomerState.Action.MEDIATE;
        tl.Choice = LevelManager.eChoice.BAD;
        MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(tl);
        ++m_NumText;
        m_CanSelect = false;
        m_SelectionYes = false;
        m_SkipButton.SetActive(true);
        m_TextCanAppear = true;
        NextDialogue();
    }

    /// <summary>
    /// The counter is reset to 0 and m_QuitDialogueActive is set, so NextDialogue cannot close the
    /// question early. It loads the question text and the two answer labels. Forcing a canvas
    /// update gives the labels their new sizes first. Both backgrounds get the wider label's width
    /// plus 200; for example, widths 180 and 240 give 440. Each gets its own label height plus 50.
    /// The selector fades in only once the question has finished typing.
    /// </summary>
    private IEnumerator ActiveSelector()
    {
        m_SelectionActive = true;
        m_QuitDialogueActive = true;
        m_SecondClick = false;
        m_NumText = 0;
        m_NextText = GetText(0);
        float maxSize = 0f;
        Vector2 rectAux = new Vector2();

        m_Selector.SetActive(true);
        m_TextSelector[0].text = GetText(1);
        m_TextSelector[1].text = GetText(2);
        Canvas.ForceUpdateCanvases();
        maxSize = m_TextSelector[0].rectTransform.rect.width;
        if (m_TextSelector[1].rectTransform.rect.width > maxSize)
        {
            maxSize = m_TextSelector[1].rectTransform.rect.width;
        }
        rectAux.x = maxSize + 200f;
        rectAux.y = m_TextSelector[0].rectTransform.rect.height + 50f;
        m_ImageSelector[0].rectTransform.sizeDelta = rectAux;
        rectAux.y = m_TextSelector[1].rectTransform.rect.height + 50f;
        m_ImageSelector[1].rectTransform.sizeDelta = rectAux;

        while (!m_SecondClick)
        {
            yield return null;
        }
        StartCoroutine(FadeSelector(true));
    }
    /// <summary>
    /// Choosing sets m_Path, and QuitDialogue then advances the counter from 0 to 1, so the next
    /// keys look like "POLICE_LINEUP_1_COP_OPT_2". m_SelectionFinish blocks a second press until
    /// FadeSelector's fade-out resets it. Clearing m_SelectionActive first lets QuitDialogue run.
    /// </summary>
    public void Selection(int selection)
    {
        if (!m_SelectionFinish && !MonoSingleton<BlackFadeManager>.Instance.Pause)
        {
            m_SelectionActive = false;
            m_SelectionFinish = true;
            m_TextCanAppear = true;
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);
            m_Path = "_OPT_" + selection;

            if (selection == 2)// NO
            {
                m_SkipButton.SetActive(true);
                MonoSingleton<TrophyManager>.Instance.GainTrophy(TrophyManager.eTrophy.HONEST);
            }
            else
            {
                // A "yes" keeps NextDialogue working even though the skip button stays hidden.
                m_SelectionYes = true;
            }

            StartCoroutine(FadeSelector(false));
            StartCoroutine(QuitDialogue());
        }
    }

    // Animar los dialogos
    private IEnumerator FadeDialogue(bool fadeIn, Image image, Text text, int m_TargetDialogue = -1)
    {
        while(m_FadeActive)
        {
            yield return null;
        }
        m_FadeActive = true;

        string textAux = string.Empty;
        if (fadeIn)
        {
            m_TextCanDisappear = false;
            textAux = text.text;
            text.text = string.Empty;
        }

        float time = 0f;
        float alpha = 0f;
        while (time < 0.2f)
        {
            time += Time.deltaTime;
            if (m_SecondClick && fadeIn)
            {
                time = 0.2f;
            }

            alpha = fadeIn ? time / 0.2f : 1 - time / 0.2f;
            Color colorAux = image.color;
            colorAux.a = alpha;
            image.color = colorAux;
            colorAux = text.color;
            colorAux.a = alpha;
            text.color = colorAux;
            yield return null;
        }

        // Voz de quien habla texto
        AudioManager.Conversation voice = AudioManager.Conversation.WARREN;
        switch (m_TargetDialogue)
        {
            case (int)characters.WARREN:
                voice = AudioManager.Conversation.WARREN;
                break;
            case (int)characters.COP:
                voice = AudioManager.Conversation.MALE_2;
                break;
        }

        if (fadeIn && m_TargetDialogue == -1)
        {
            Debug.LogError("Character not defined");
        }

        if (fadeIn)
        {
            for (int i = 0; i < textAux.Length; ++i)
            {
                if (!m_SecondClick)
                {
                    text.text += textAux[i];
                    char aux = textAux[i];
                    //Reproducir sonido en un numero aleatorio de los que hay
                    if (aux != ' ' && aux != '.' && aux != ',' && aux != '\n' && aux != ':' &&
                        aux != ';' && aux != '?' && aux != '¿' && aux != '!' && aux != '¡' &&
                        aux != '\'' && aux != '"')
                    {
                        MonoSingleton<AudioManager>.Instance.PlayConversation(voice);
                    }
                }
                else
                {
                    text.text = textAux;
                    break;
                }
                yield return new WaitForSeconds(0.01f);
            }
            // Marks typing as complete, which lets ActiveSelector proceed and lets the line be
            // closed.
            m_SecondClick = true;
            m_TextCanDisappear = true;
        }
        m_FadeActive = false;
    }

    // Animar el seleccionador
    private IEnumerator FadeSelector(bool fadeIn)
    {
        while(m_FadeSalectorActive)
        {
            yield return null;
        }
        m_FadeSalectorActive = true;

        float time = 0f;
        float alpha = 0f;
        while (time < 0.2f)
        {
            time += Time.deltaTime;
            alpha = fadeIn ? time / 0.2f : 1 - time / 0.2f;
            Color colorAux;
            for (int i = 0; i < m_TextSelector.Length; ++i)
            {
                colorAux = m_TextSelector[i].color;
                colorAux.a = alpha;
                m_TextSelector[i].color = colorAux;
            }
            for (int i = 0; i < m_ImageSelector.Length; ++i)
            {
                colorAux = m_ImageSelector[i].color;
                colorAux.a = alpha;
                m_ImageSelector[i].color = colorAux;
            }
            yield return null;
        }

        if (!fadeIn)
        {
            m_SelectionFinish = false;
            m_Selector.SetActive(false);
            for (int i = 0; i < m_Buttonselector.Length; ++i)
            {
                m_Buttonselector[i].interactable = false;
            }
        }
        else
        {
            for (int i = 0; i < m_Buttonselector.Length; ++i)
            {
                m_Buttonselector[i].interactable = true;
            }
        }
        m_FadeSalectorActive = false;
    }

    // Ramdon de extra idle
    private IEnumerator ExtraIdle(int guilty)
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(4f, 10f));
            // Every 4 to 10 s this sets a value from 1 to 3, because the integer Random.Range
            // excludes its maximum. The loop ends only when the object is gone.
            m_AnimatorGuiltys[guilty].SetInteger("extraIdle", Random.Range(1, 4));
        }
    }

    // Time check 
    private IEnumerator WaitCooldown()
    {
        // There is no guard here: each call sets the flag and clears it 0.2 real seconds later,
        // even while time is paused.
        m_Cooldown = true;
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 0.2f)
        {
            yield return null;
        }
        m_Cooldown = false;
    }

    public void ChangePauseState()
    {
        // Time scale 0 also freezes WaitForSeconds and the deltaTime-driven fades and walks until
        // the game resumes.
        if (m_Pause)
        {
            Time.timeScale = 1f;
            m_CanvasPause.gameObject.SetActive(false);
            m_Pause = false;
        }
        else if (!m_Pause)
        {
            Time.timeScale = 0f;
            m_CanvasPause.gameObject.SetActive(true);
            m_Pause = true;
        }
    }

    public void ReturnToMainMenu()
    {
        MonoSingleton<AudioManager>.Instance.StopStepsWarehouse(-1);
        MonoSingleton<AudioManager>.Instance.StopEnvironment();
        MonoSingleton<LevelManager>.Instance.GoToMainMenu();
    }
}
