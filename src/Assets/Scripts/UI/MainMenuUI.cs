/*
 * Runs the main menu scene: the play/continue, load, options and exit buttons, the options panel,
 * the saved-game grid panel, the exit and corrupt-data popups, and debug fields that jump to a
 * chosen day. Start signs in to Play Games, builds the resolution list, copies the saved options
 * into working fields and lays out the panels. Option edits go into the *Changed fields first;
 * language and volume are previewed at once, and only ApplyChanges writes them into SaveLoadData's
 * options and saves them, while Cancel and Return put the saved values back. Panels switch through
 * the MoveMenu coroutine, which holds inputLock while the menu animator plays. Most button
 * handlers share m_Cooldown, which WaitCooldown holds for 0.2 s (0.7 s with a fade) so repeated
 * clicks are dropped.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

/// <summary>
/// Needs MonoSingleton instances of SaveLoadData, AudioManager, LanguageManager, LevelManager,
/// LoadManager, StatManager and InputHandlerManager, and a SavedGame already loaded, since Start
/// reads its options straight away.
/// </summary>
public class MainMenuUI : MonoBehaviour
{
    /// <summary>
    /// Localization keys given to MenuButtons[0]: CONTINUE when a non-empty save exists, NEW_GAME
    /// otherwise.
    /// </summary>
    private const string CONTINUE_KEY = "CONTINUE";
    private const string NEW_GAME_KEY = "NEW_GAME";
    /// <summary>
    /// Number of text modes that changeTextsMode cycles through; the index wraps within 0..1.
    /// </summary>
    public const int NUM_MODES_TEXTS = 2;
    /// <summary>
    /// MoveMenu sets the "up" bool on this animator and waits for its "Up" or "Down" state before
    /// hiding canvases.
    /// </summary>
    public Animator m_MainMenuAnimator;
    /// <summary>
    /// Gets "quit" as the opposite of "up" in MoveMenu.
    /// </summary>
    public Animator m_BubbleAnimator;

    // Debug ------------------------
    public GameObject m_PrefabSelectorEvent;
    /// <summary>
    /// Parent transform of the debug rows that changeNumEvents creates.
    /// </summary>
    public Transform m_DebugSelectorDay;
    /// <summary>
    /// Rebuilt on each changeNumEvents call; LoadLevelCoroutine turns each row into a timeline
    /// event.
    /// </summary>
    private List<ContainerDataMainMenu> m_ContainersData = new List<ContainerDataMainMenu>();
    /// <summary>
    /// Parsed with Int32.Parse, so any text that is not a whole number throws a FormatException.
    /// </summary>
    public InputField m_NumEvents;
    /// <summary>
    /// One-based day typed by the user; changeDay stores it minus one in m_Day.
    /// </summary>
    public InputField m_DayField;
    // ---------------------------------

    public GameObject m_MainMenuCanvas;
    /// <summary>
    /// Index 0 is the play/continue button, index 1 is shown only when a saved game exists, and
    /// indexes 2 and 3 are shifted once by CheckSavedGame.
    /// </summary>
    public Button[] MenuButtons;

    /// <summary>
    /// Set back to 0 by Return; Start and Return use it to pick the button whose colour or position
    /// is reset.
    /// </summary>
    int m_CurrentMainMenuIndex = 0;
    /// <summary>
    /// Set to 4 or 3 by CheckSavedGame, depending on whether button 1 is shown.
    /// </summary>
    int m_TotalMainMenuButtons = 0;

    public GameObject m_OptionsMenuCanvas;
    /// <summary>
    /// Options rows map to these texts out of order: row 0 (language) uses OptionsText[3], rows 1
    /// to 3 use OptionsText[0] to [2].
    /// </summary>
    public Text[] OptionsText;
    /// <summary>
    /// Options rows 4, 5 and 6 highlight OptionsButtons[0], [1] and [2].
    /// </summary>
    public Button[] OptionsButtons;
    int m_TotalOptionsButtons = 7;
    /// <summary>
    /// Selected options row, 0 to 6, read by SelectButton and ChangeOptionFeedback; Return resets
    /// it to 0.
    /// </summary>
    int m_CurrentOptionIndex = 0;

    /// <summary>
    /// Holds the SavedGameSceneManager component that Start caches.
    /// </summary>
    public GameObject m_LoadGameCavnas; 

    /// <summary>
    /// Row of the selected save slot, used as the first index of SavedGames[row][col].
    /// </summary>
    int m_CurrentPosY = 0;
    /// <summary>
    /// Column of the selected save slot, the second index of SavedGames.
    /// </summary>
    int m_CurrentPosX = 0;

    /// <summary>
    /// Lets CheckSavedGame shift buttons 2 and 3 only once; it runs again each time MoveMenu
    /// returns to the main menu, and the shifts are relative.
    /// </summary>
    bool m_FirstTime = true;

    public GameObject ModeSelector;
    public GetLocalizeText KeyAutomatic;
    public GetLocalizeText KeyManual;

    /// <summary>
    /// Popup shown by CorruptDataPopUp; while it is open, a confirm in SelectButton closes it
    /// instead of clicking a button.
    /// </summary>
    public GameObject CorruptData; 

    SavedGameSceneManager m_SavedGameSceneManager;

    int m_Day = 0;

    /// <summary>
    /// Working language index; the switches here treat 0 as SPA, 1 ENG, 2 FRE and 3 GER.
    /// </summary>
    public int m_LanguageChanged;
    /// <summary>
    /// Language saved when the options panel opened. COUNT means nothing has been captured yet, so
    /// Cancel skips the language revert.
    /// </summary>
    LanguageManager.Language tempLanguage = LanguageManager.Language.COUNT;

    public Text m_Language;

    /// <summary>
    /// Index into m_Resolutions that changeResolution cycles; ApplyChanges does not read it.
    /// </summary>
    int m_ResolutionChanged;
    public Text m_Resolution;

    /// <summary>
    /// Mirrors m_ToggleWindowed; ApplyChanges does not read it.
    /// </summary>
    bool m_IsWindowedChanged; 
    /// <summary>
    /// Makes the first ActiveDeactiveWindowed call silent.
    /// </summary>
    bool m_FlagFirstTimeWindowed = true;
    public Toggle m_ToggleWindowed;

    /// <summary>
    /// Index into QualitySettings.names that changeQuality cycles; ApplyChanges does not read it.
    /// </summary>
    int m_LevelOfQualityChanged;
    /// <summary>
    /// Working text mode that ApplyChanges copies into the saved options when it differs.
    /// </summary>
    int m_TextModeIndexChanged;

    /// <summary>
    /// Working music volume taken from the slider; ApplyChanges copies it into the saved options.
    /// </summary>
    float m_MusicVolumeChanged;
    public Slider m_SliderMusicVolume;

    /// <summary>
    /// Working FX volume taken from the slider; ApplyChanges copies it into the saved options.
    /// </summary>
    float m_FXVolumeChanged;
    /// <summary>
    /// Makes the first changeVolumeFX call silent.
    /// </summary>
    bool m_FirstTimechangeVolumeFX = true; 
    public Slider m_SliderVolumeFX;


    /// <summary>
    /// Distinct entries of Screen.resolutions, in reverse order.
    /// </summary>
    private Resolution[] m_Resolutions;

    public GetLocalizeText QualityText;
    public GetLocalizeText TextsModeText;

    public RectTransform m_PlayGamePosition;

    /// <summary>
    /// Shared click lock set by WaitCooldown; the handlers that check it do nothing while it is
    /// true.
    /// </summary>
    bool m_Cooldown = false;
    /// <summary>
    /// Set and cleared only by WaitCooldown2.
    /// </summary>
    bool m_Cooldown2 = false;

    public RectTransform ArrowSelector;
    public RectTransform ArrowLeft;
    public RectTransform ArrowRight;
    public RectTransform DeleteArrow;
    private const float X_OFFSET_ARROW_MAIN = 250.0f;
    /// <summary>
    /// Options arrows are placed at -300 and +300 on the x axis by ChangeOptionFeedback.
    /// </summary>
    private const float X_OFFSET_ARROW_OPTIONS = 300.0f;
    /// <summary>
    /// DeleteArrow sits 50 units above the selected save slot in world y.
    /// </summary>
    private const float OFFSET_DELETE = 50f;

    public GameObject ExitQuestion;

    public RectTransform DefaultValuesSize;

    /// <summary>
    /// Makes ChangeMode load the level only once; nothing here sets it back to false.
    /// </summary>
    bool m_ChangeModeLoad = false;
    /// <summary>
    /// Held true by MoveMenu from the moment a panel starts to move until the animator reaches its
    /// target state.
    /// </summary>
    private bool inputLock = false;

    /// <summary>
    /// Order matters: the sign-in runs first, then the pending corruption popup is handled, options
    /// are read, and CheckSavedGame moves button 0 before the arrow is lined up with it.
    /// </summary>
    private void Start()
    {
        // Builds a Play Games client configuration with default settings.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.
            Builder().
            Build();

        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

        // The result of Activate is only logged.
        if (GooglePlayGames.PlayGamesPlatform.Activate() != null)
        {
            Debug.Log("NOT NULL");
        }
        else
        {
            Debug.Log("NULL");
        }

        // The sign-in result is handed to SignInCallback, which only logs it.
        GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);

        // The popup flag is cleared after showing, so the next time this scene starts it does not
        // appear again.
        if (MonoSingleton<SaveLoadData>.Instance.CorruptionPopUp)
        {
            CorruptDataPopUp(true);
            MonoSingleton<SaveLoadData>.Instance.CorruptionPopUp = false;
        }
        
        MonoSingleton<StatManager>.Instance.Release();

        // Resolutions already in the list are skipped, so each distinct value appears once.
        List<Resolution> possibleResolutions = new List<Resolution>();

        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            if (!possibleResolutions.Contains(Screen.resolutions[i]))
            {
                possibleResolutions.Add(Screen.resolutions[i]);
            }
        }
        // Fills the array in reverse: a list [A, B, C] becomes [C, B, A], so the last entry of
        // Screen.resolutions comes first.
        m_Resolutions = new Resolution[possibleResolutions.Count];
        for (int i = 0; i < possibleResolutions.Count; i++)
        {
            m_Resolutions[i] = possibleResolutions[possibleResolutions.Count - 1 - i];
        }

        // Reads SavedGame.Options; tempLanguage stays COUNT here, so a Cancel before the options
        // panel is opened leaves the language alone.
        SetInitialValues();

        m_MainMenuCanvas.SetActive(true);
        m_OptionsMenuCanvas.SetActive(false);
        m_LoadGameCavnas.SetActive(false);

        MonoSingleton<AudioManager>.Instance.PlayMusic(false);

        // Must run before the arrow is positioned, because it moves MenuButtons[0], whose y the
        // arrow copies.
        CheckSavedGame();

        m_SavedGameSceneManager = m_LoadGameCavnas.GetComponent<SavedGameSceneManager>();

        // Aligns the arrow vertically with the current main button (index 0), then hides it.
        ArrowSelector.anchoredPosition3D = new Vector3(0, MenuButtons[m_CurrentMainMenuIndex].GetComponent<RectTransform>().anchoredPosition3D.y, 0);
        ArrowSelector.gameObject.SetActive(false);

        DeleteArrow.gameObject.SetActive(false);

        //Toggle windowed
        m_ToggleWindowed.transform.parent.gameObject.SetActive(false);
        //Resolution
        m_Resolution.transform.parent.gameObject.SetActive(false);
        //Quality
        QualityText.transform.parent.gameObject.SetActive(false);
        //Language
        m_Language.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(m_Language.transform.parent.GetComponent<RectTransform>().offsetMin.x, 323.0f);
        // The windowed, resolution and quality rows are hidden; each remaining row gets
        // offsetMin.y and offsetMax.y set to the same value, which moves it to that vertical
        // offset from its anchors: language 323, text mode 159, FX 0, music -154.
        m_Language.transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(m_Language.transform.parent.GetComponent<RectTransform>().offsetMax.x, 323.0f);
        //Texts MODE
        TextsModeText.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(TextsModeText.transform.parent.GetComponent<RectTransform>().offsetMin.x, 159f);
        TextsModeText.transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(TextsModeText.transform.parent.GetComponent<RectTransform>().offsetMax.x, 159f);
        // FX volume
        m_SliderVolumeFX.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(m_SliderVolumeFX.transform.parent.GetComponent<RectTransform>().offsetMin.x, 0);
        m_SliderVolumeFX.transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(m_SliderVolumeFX.transform.parent.GetComponent<RectTransform>().offsetMax.x, 0);
        // Music volume
        m_SliderMusicVolume.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(m_SliderMusicVolume.transform.parent.GetComponent<RectTransform>().offsetMin.x, -154);
        m_SliderMusicVolume.transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(m_SliderMusicVolume.transform.parent.GetComponent<RectTransform>().offsetMax.x, -154);


        // BUTTONS
        //---------------------------
        // Default values
        OptionsButtons[0].transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(OptionsButtons[0].transform.parent.GetComponent<RectTransform>().offsetMin.x, 35);
        // The default-values button row goes to offset 35 in the same way.
        OptionsButtons[0].transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(OptionsButtons[0].transform.parent.GetComponent<RectTransform>().offsetMax.x, 35);


    }

    /// <summary>
    /// Application.Quit has no effect inside the editor.
    /// </summary>
    public void ExitPopUpYes()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown(false));

            Application.Quit();
        }
    }

    /// <summary>
    /// Closes the exit question and gives back the menu buttons that ExitClick disabled.
    /// </summary>
    public void ExitPopUpNo()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown(false));

            ExitQuestion.SetActive(false);
            ActivateAllButtons(true);
        }
    }
    /// <summary>
    /// Sets interactable on every MenuButtons entry, in the same way as ActivateMenuButtons.
    /// </summary>
    public void ActivateAllButtons(bool _active)
    {
        for (int i = 0; i < MenuButtons.Length; i++)
        {
            MenuButtons[i].interactable = _active;
        }
    }

    // CHECKS IF THERE IS A SAVED GAME, IN THAT CASE, UPDATES TEXT TO CONTINUE
    void CheckSavedGame()
    {
        // A SavedGame that exists but reports IsEmpty is handled as no save.
        if (MonoSingleton<SaveLoadData>.Instance.SavedGame != null && !MonoSingleton<SaveLoadData>.Instance.SavedGame.IsEmpty())
        {
            MenuButtons[0].GetComponentInChildren<GetLocalizeText>().Key = CONTINUE_KEY;
            // ReLocalize is called so the label shows the new key at once.
            MenuButtons[0].GetComponentInChildren<GetLocalizeText>().ReLocalize();

            MenuButtons[1].gameObject.SetActive(true);

            // Button 0 is placed at m_PlayGamePosition and then moved 30 up; the position is set
            // absolutely first, so repeated calls do not drift.
            MenuButtons[0].GetComponent<RectTransform>().anchoredPosition = m_PlayGamePosition.anchoredPosition;

            m_TotalMainMenuButtons = 4;

            MenuButtons[0].GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, 30);
            // Example, first call with a save: button 2 moves 30 down and button 3 moves 60 down;
            // later calls skip this, so the offsets are not stacked.
            if (m_FirstTime)
            {
                m_FirstTime = false;
                MenuButtons[2].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -30);
                MenuButtons[3].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -60);
            }
        }
        else
        {
            MenuButtons[0].GetComponentInChildren<GetLocalizeText>().Key = NEW_GAME_KEY;

            // With no save, button 0 takes button 1's place (plus 30 up) and button 1 is hidden.
            // The first call moves button 2 by 15 and button 3 by 60.
            MenuButtons[0].GetComponent<RectTransform>().anchoredPosition = MenuButtons[1].GetComponent<RectTransform>().anchoredPosition;
            MenuButtons[1].gameObject.SetActive(false);

            MenuButtons[0].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, 30);
            if (m_FirstTime)
            {
                m_FirstTime = false;
                MenuButtons[2].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -15);
                MenuButtons[3].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, -60);
            }

            m_TotalMainMenuButtons = 3;
        }
    }

    void Update()
    {
        if (!inputLock)
        {
            
        }
    }

    /// <summary>
    /// Reads input for one frame and handles it for whichever panel is active: the main menu, the
    /// options panel or the load panel, checked in that order.
    /// </summary>
    private void SelectButton()
    {
        if (m_MainMenuCanvas.activeSelf)
        {
            // Confirm clicks the button at m_CurrentMainMenuIndex through its onClick, so the same
            // handler runs as for a mouse click.
            if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
            {
                if (CorruptData.activeSelf)
                {
                    CorruptDataPopUp(false);
                }
                else
                {
                    MenuButtons[m_CurrentMainMenuIndex].onClick.Invoke();
                }
            }
        }
        else if (m_OptionsMenuCanvas.activeSelf)
        {
            // The selected row decides which input does something: left and right cycle values or
            // move sliders on rows 0 to 3, and confirm presses the button on rows 4 to 6.
            switch (m_CurrentOptionIndex)
            {
                case 0:
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT))
                    {
                        Languages(true);
                        StartCoroutine(WaitCooldown(false));
                    }
                    else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT))
                    {
                        Languages(false);
                        StartCoroutine(WaitCooldown(false));
                    }
                    break;

                case 1:
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT))
                    {
                        changeTextsMode(true);
                        StartCoroutine(WaitCooldown(false));
                    }
                    else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT))
                    {
                        changeTextsMode(false);
                        StartCoroutine(WaitCooldown(false));
                    }

                    break;

                case 2:
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT))
                    {
                        // The slider moves 0.3 units per second while the input is held; at 60 fps
                        // that is about 0.005 each frame.
                        m_SliderVolumeFX.value += 0.3f * Time.deltaTime;
                        changeVolumeFX();
                    }
                    else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT))
                    {
                        m_SliderVolumeFX.value -= 0.3f * Time.deltaTime;
                        changeVolumeFX();
                    }

                    break;

                case 3:
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT))
                    {
                        m_SliderMusicVolume.value += 0.3f * Time.deltaTime;
                        changeVolumeMusic();
                    }
                    else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT))
                    {
                        m_SliderMusicVolume.value -= 0.3f * Time.deltaTime;
                        changeVolumeMusic();
                    }

                    break;

                case 4:
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                    {
                        RestoreDefaultValues();
                        StartCoroutine(WaitCooldown(false));
                    }

                    break;

                case 5:
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                    {
                        ApplyChanges();
                        StartCoroutine(WaitCooldown(false));
                    }

                    break;

                case 6:
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                    {
                        Cancel();
                        StartCoroutine(WaitCooldown(false));
                    }

                    break;
            }

            // Cancel is checked after the row switch, so it works on any row.
            if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL))
            {
                Cancel();
            }
        }
        else if (m_LoadGameCavnas.activeSelf)
        {
            // The load question, then the delete question, then the confirm dialogue take input
            // before the slot grid does.
            if (m_SavedGameSceneManager.LoadQuestion.activeSelf != true)
            {
                if (m_SavedGameSceneManager.DeleteQuestion.activeSelf != true)
                {
                    if (m_SavedGameSceneManager.ConfirmDialogue.activeSelf != true)
                    {
                        if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.NEW_GAME))
                        {
                            m_SavedGameSceneManager.CreateNewGame();
                        }
                        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL))
                        {
                            Cancel();
                        }
                        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.DELETE_GAME))
                        {
                            m_SavedGameSceneManager.DeleteMode();
                        }
                        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                        {

                            // A null cell in SavedGames is an empty slot, and confirm on it does
                            // nothing.
                            if (m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX] != null)
                            {
                                m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].GetComponent<Button>().onClick.Invoke();
                            }
                        }
                    }
                    else
                    {

                        if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                        {
                            m_SavedGameSceneManager.ConfirmClick();
                        }
                    }
                }
                else
                {
                    // The delete arrow is hidden while the delete question is open.
                    DeleteArrow.gameObject.SetActive(false);

                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                    {
                        m_SavedGameSceneManager.YesDelete.onClick.Invoke();

                        // If the delete leaves no saved game, the panel closes through Cancel;
                        // otherwise the arrow reappears above the current slot.
                        if (MonoSingleton<SaveLoadData>.Instance.SavedGame.IsEmpty())
                        {
                            Cancel();
                        }
                        else
                        {
                            DeleteArrow.gameObject.SetActive(true);
                            DeleteArrow.transform.GetChild(0).GetComponent<Animator>().SetBool("active", true);

                            DeleteArrow.position = new Vector3(m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.x,
                                m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.y + OFFSET_DELETE,
                                m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.z);
                        }
                    }
                    else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL))
                    {
                        // Declining puts the arrow back above the current slot.
                        m_SavedGameSceneManager.NODelete();

                        DeleteArrow.gameObject.SetActive(true);
                        DeleteArrow.transform.GetChild(0).GetComponent<Animator>().SetBool("active", true);

                        DeleteArrow.position = new Vector3(
                            m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.x,
                            m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.y + OFFSET_DELETE,
                            m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.z);
                    }
                }
            }
            else
            {
                DeleteArrow.gameObject.SetActive(false);

                if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                {
                    m_SavedGameSceneManager.YesLoad.onClick.Invoke();
                    // Disabling this behaviour stops its Update from running, so no more menu
                    // input is read while the load proceeds.
                    enabled = false;
                }
                else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL))
                {
                    m_SavedGameSceneManager.NOLoad();

                    DeleteArrow.gameObject.SetActive(true);
                    DeleteArrow.transform.GetChild(0).GetComponent<Animator>().SetBool("active", true);

                    DeleteArrow.position = new Vector3(
                        m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.x,
                        m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.y + OFFSET_DELETE,
                        m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.z);
                }
            }
        }
    }

    /// <summary>
    /// Turns every row back to white, then marks the selected row red and moves ArrowSelector to
    /// it; example: row 0 highlights OptionsText[3] with the arrow 15 units above its centre.
    /// </summary>
    private void ChangeOptionFeedback()
    {
        for (int i = 0; i < OptionsText.Length; i++)
        {
            OptionsText[i].color = Color.white;
        }

        for (int i = 0; i < OptionsButtons.Length; i++)
        {
            ColorBlock colors = OptionsButtons[i].colors;
            colors.normalColor = Color.white;
            OptionsButtons[i].colors = colors;
        }

        switch (m_CurrentOptionIndex)
        {
            case 0:
                OptionsText[3].color = Color.red;

                ArrowSelector.position = new Vector3(OptionsText[3].GetComponent<RectTransform>().transform.position.x, OptionsText[3].GetComponent<RectTransform>().transform.position.y + 15, 0.0f);

                break;

            case 1:
                OptionsText[0].color = Color.red;

                ArrowSelector.position = new Vector3(OptionsText[0].GetComponent<RectTransform>().transform.position.x, OptionsText[0].GetComponent<RectTransform>().transform.position.y + 15, 0.0f);

                break;

            case 2:
                OptionsText[1].color = Color.red;

                ArrowSelector.position = new Vector3(OptionsText[1].GetComponent<RectTransform>().transform.position.x, OptionsText[1].GetComponent<RectTransform>().transform.position.y, 0.0f);

                break;

            case 3:
                OptionsText[2].color = Color.red;

                ArrowSelector.position = new Vector3(OptionsText[2].GetComponent<RectTransform>().transform.position.x, OptionsText[2].GetComponent<RectTransform>().transform.position.y, 0.0f);

                break;

            case 4:
                ColorBlock defaultValue = OptionsButtons[0].colors;
                defaultValue.normalColor = Color.red;
                OptionsButtons[0].colors = defaultValue;

                ArrowSelector.position = new Vector3(OptionsButtons[0].GetComponent<RectTransform>().transform.position.x, OptionsButtons[0].GetComponent<RectTransform>().transform.position.y, 0.0f);

                break;

            case 5:
                ColorBlock applyChanges = OptionsButtons[1].colors;
                applyChanges.normalColor = Color.red;
                OptionsButtons[1].colors = applyChanges;

                ArrowSelector.position = new Vector3(OptionsButtons[1].GetComponent<RectTransform>().transform.position.x, OptionsButtons[1].GetComponent<RectTransform>().transform.position.y, 0.0f);

                break;

            case 6:
                ColorBlock cancel = OptionsButtons[2].colors;
                cancel.normalColor = Color.red;
                OptionsButtons[2].colors = cancel;


                ArrowSelector.position = new Vector3(OptionsButtons[2].GetComponent<RectTransform>().transform.position.x, OptionsButtons[2].GetComponent<RectTransform>().transform.position.y, 0.0f);

                break;
        }


        // Only the x of the side arrows is changed; their y and z are kept.
        ArrowLeft.anchoredPosition3D = new Vector3(-X_OFFSET_ARROW_OPTIONS, ArrowLeft.anchoredPosition3D.y, ArrowLeft.anchoredPosition3D.z);
        ArrowRight.anchoredPosition3D = new Vector3(X_OFFSET_ARROW_OPTIONS, ArrowRight.anchoredPosition3D.y, ArrowRight.anchoredPosition3D.z);
    }

    /// <summary>
    /// ContinueGame runs first, because the check that follows reads LevelToLoad and
    /// CurrentSessionDataID after it. Level 0 with session 0 opens the mode selector; any other
    /// case loads the level under a 0.7 s cooldown.
    /// </summary>
    public void PlayClick()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);

            MonoSingleton<SaveLoadData>.Instance.ContinueGame();

            if (MonoSingleton<LevelManager>.Instance.LevelToLoad == 0 && MonoSingleton<SaveLoadData>.Instance.CurrentSessionDataID == 0)
            {
                StartCoroutine(WaitCooldown(false));

                SelectMode();
            }
            else
            {
                StartCoroutine(WaitCooldown(true));

                LoadCurrentLevel();
            }
        }
    }

    /// <summary>
    /// LoadValues has to run before StartDay.
    /// </summary>
    private void LoadCurrentLevel()
    {
        MonoSingleton<LevelManager>.Instance.LoadValues();
        MonoSingleton<LoadManager>.Instance.StartDay();
    }

    /// <summary>
    /// The menu buttons are disabled while the mode selector is open.
    /// </summary>
    public void SelectMode()
    {
        ModeSelector.SetActive(true);
        ActivateMenuButtons(false);
    }

    /// <summary>
    /// The menu buttons are disabled while the popup shows and enabled again when it closes.
    /// </summary>
    public void CorruptDataPopUp(bool activate)
    {
        CorruptData.SetActive(activate);
        ActivateMenuButtons(!activate);
    }

    private void ActivateMenuButtons(bool activate)
    {
        for(int i = 0; i < MenuButtons.Length; i++)
        {
            MenuButtons[i].interactable = activate;
        }
    }

    /// <summary>
    /// Writes the chosen text mode into the in-memory saved options and then loads the level;
    /// m_ChangeModeLoad makes a second click do nothing.
    /// </summary>
    public void ChangeMode(bool auto)
    {
        if (!m_ChangeModeLoad)
        {
            m_ChangeModeLoad = true;

            if (auto)
            {
                MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex = (int)DialogueManager.eTextModes.AUTOMATIC;
            }
            else
            {
                MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex = (int)DialogueManager.eTextModes.MANUAL;
            }

            LoadCurrentLevel();
        }
    }

    /// <summary>
    /// Deletes the save data and then loads again through SaveLoadData coroutines; the label key
    /// becomes NEW_GAME_KEY and button 1 is hidden, but buttons are not moved here.
    /// </summary>
    public void DeleteGameData()
    {
        StartCoroutine(MonoSingleton<SaveLoadData>.Instance.DeleteGameData());
        StartCoroutine(MonoSingleton<SaveLoadData>.Instance.LoadGame(false));

        MenuButtons[0].GetComponentInChildren<GetLocalizeText>().Key = NEW_GAME_KEY;

        MenuButtons[1].gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the exit question and disables the menu buttons until ExitPopUpNo.
    /// </summary>
    public void ExitClick()
    {
        if (!m_Cooldown)
        {
            StartCoroutine(WaitCooldown(false));
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);

            ExitQuestion.SetActive(true);
            ActivateAllButtons(false);
        }
    }

    /// <summary>
    /// SaveValues copies the current saved options into the working fields before the options panel
    /// slides in, so later edits start from them.
    /// </summary>
    public void ActiveOptions()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);
            StartCoroutine(WaitCooldown(false));

            SaveValues();

            StartCoroutine(MoveMenu(m_OptionsMenuCanvas, false));
        }
    }

    /// <summary>
    /// Sets both volumes to 0.5 in the working fields and sliders only; nothing is saved until
    /// ApplyChanges.
    /// </summary>
    public void RestoreDefaultValues()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown(false));

            m_FXVolumeChanged = 0.5f;
            m_MusicVolumeChanged = 0.5f;

            m_SliderVolumeFX.value = m_FXVolumeChanged;
            m_SliderMusicVolume.value = m_MusicVolumeChanged;
        }
    }

    /// <summary>
    /// Copies each working value into SavedGame.Options when it differs, selects the working
    /// language, saves the options with SaveOptions and returns to the main menu.
    /// </summary>
    public void ApplyChanges()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown(false));

            // Change options if there has been any change
            if (m_TextModeIndexChanged != MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex)
            {
                MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex = m_TextModeIndexChanged;
            }

            //Audio changed
            if (m_FXVolumeChanged != MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume)
            {
                MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume = m_FXVolumeChanged;
            }

            if (m_MusicVolumeChanged != MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume)
            {
                MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume = m_MusicVolumeChanged;
            }

            switch (m_LanguageChanged)
            {
                case 0:
                    MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.SPA);
                    break;

                case 1:
                    MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.ENG);
                    break;
                case 2:
                    MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.FRE);
                    break;

                case 3:
                    MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.GER);
                    break;
            }
            // Casting the index straight to the enum assumes its numeric values match the 0 to 3
            // order used in the switch; from now on Cancel reverts to this language.
            tempLanguage = (LanguageManager.Language)m_LanguageChanged;
            MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language = MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage();
            // ReLocalizeAll rewrites the save-slot labels, so ChangeDayNumber has to run after it
            // to add the day numbers back.
            GetLocalizeText.ReLocalizeAll();

            ChangeDayNumber();
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            MonoSingleton<SaveLoadData>.Instance.SaveOptions();

            Return();
        }
    }

    /// <summary>
    /// Reverts the previewed language to tempLanguage, reloads every working value and slider from
    /// SavedGame.Options through SaveValues, then returns to the main menu.
    /// </summary>
    public void Cancel()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown(false));

            // Revert last changes
            if (tempLanguage != LanguageManager.Language.COUNT)
            {
                MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language = tempLanguage;
                MonoSingleton<LanguageManager>.Instance.SelectLanguage(tempLanguage);
                switch (m_LanguageChanged)
                {
                    case 0:
                        m_Language.text = "Español";
                        break;

                    case 1:
                        m_Language.text = "English";
                        break;
                    case 2:
                        m_Language.text = "Français";
                        break;

                    case 3:
                        m_Language.text = "Deutsch";
                        break;
                }
            }
            SaveValues();

            Return();

            // Leaving the load panel also turns delete mode off.
            if (m_SavedGameSceneManager.DeleteFlag)
            {
                m_SavedGameSceneManager.ChangeDeleteMode();
            }

            // The options canvas is still active here, because MoveMenu hides it only after the
            // "Up" animation ends, so this tells whether the Cancel came from the options panel.
            if (m_OptionsMenuCanvas.activeSelf)
            {
                GetLocalizeText.ReLocalizeAll();

                ChangeDayNumber();
            }
        }
    }

    // Changing day numebr because localization re writes day number.
    private void ChangeDayNumber()
    {
        // Adds " " + (j + 2) to the first child Text of each filled slot, so column 0 shows 2 and
        // column 3 shows 5. Each call adds again, so it must follow a relocalization; two calls in
        // a row would give "… 2 2".
        for (int i = 0; i < m_SavedGameSceneManager.SavedGames.Length; i++)
        {
            for (int j = 0; j < m_SavedGameSceneManager.SavedGames[i].Length; j++)
            {
                if (m_SavedGameSceneManager.SavedGames[i][j] != null)
                {
                    Text day = m_SavedGameSceneManager.SavedGames[i][j].gameObject.transform.GetChild(0).GetComponent<Text>();
                    day.text = day.text + " " + (j + 2);
                }
            }
        }
    }

    /// <summary>
    /// Moves the working language one step with wrap-around: stepping left from SPA goes to GER,
    /// stepping right past the last value goes back to SPA. The language is applied and written to
    /// SavedGame.Options at once as a preview, which Cancel undoes through tempLanguage.
    /// </summary>
    public void Languages(bool plus)
    {
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);

        if (plus)
        {
            m_LanguageChanged += 1;
            if (m_LanguageChanged >= (int)LanguageManager.Language.COUNT)
            {
                m_LanguageChanged = (int)LanguageManager.Language.SPA;
            }
        }
        else
        {
            m_LanguageChanged -= 1;
            if (m_LanguageChanged < (int)LanguageManager.Language.SPA)
            {
                m_LanguageChanged = (int)LanguageManager.Language.GER;
            }
        }

        switch (m_LanguageChanged)
        {
            case 0:
                m_Language.text = "Español";
                break;

            case 1:
                m_Language.text = "English";
                break;
            case 2:
                m_Language.text = "Français";
                break;

            case 3:
                m_Language.text = "Deutsch";
                break;
        }

        switch (m_LanguageChanged)
        {
            case 0:
                MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.SPA);
                
                break;

            case 1:
                MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.ENG);
                
                break;
            case 2:
                MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.FRE);

                break;

            case 3:
                MonoSingleton<LanguageManager>.Instance.SelectLanguage(LanguageManager.Language.GER);
             
                break;      
        }

        MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language = MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage();
        GetLocalizeText.ReLocalizeAll();
    }

    /// <summary>
    /// Cycles through m_Resolutions with wrap-around and shows the entry as "width x height", for
    /// example "1280 x 720".
    /// </summary>
    public void changeResolution(bool plus)
    {
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);

        if (plus)
        {
            m_ResolutionChanged += 1;
            if (m_ResolutionChanged >= m_Resolutions.Length)
            {
                m_ResolutionChanged = 0;
            }
        }
        else
        {
            m_ResolutionChanged -= 1;
            if (m_ResolutionChanged < 0)
            {
                m_ResolutionChanged = m_Resolutions.Length - 1;
            }
        }

        m_Resolution.text = m_Resolutions[m_ResolutionChanged].width.ToString() + " x " + m_Resolutions[m_ResolutionChanged].height;
    }

    /// <summary>
    /// Reads the toggle state into m_IsWindowedChanged; the CHECK sound plays from the second call
    /// on.
    /// </summary>
    public void ActiveDeactiveWindowed()
    {
        if (!m_FlagFirstTimeWindowed)
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.CHECK); 
        m_FlagFirstTimeWindowed = false; 
        m_IsWindowedChanged = m_ToggleWindowed.isOn;

    }

    /// <summary>
    /// Cycles through the quality levels with wrap-around; the label key is "CLIPBOARD_QUALITY_"
    /// followed by that level's name.
    /// </summary>
    public void changeQuality(bool plus)
    {
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);

        if (plus)
        {
            m_LevelOfQualityChanged += 1;
            if (m_LevelOfQualityChanged >= QualitySettings.names.Length)
            {
                m_LevelOfQualityChanged = 0;
            }
        }
        else
        {
            m_LevelOfQualityChanged -= 1;
            if (m_LevelOfQualityChanged < 0)
            {
                m_LevelOfQualityChanged = QualitySettings.names.Length - 1;
            }
        }

        QualityText.Key = "CLIPBOARD_QUALITY_" + QualitySettings.names[m_LevelOfQualityChanged];
    }

    /// <summary>
    /// Cycles 0 and 1; the label key is "CLIPBOARD_TEXTSMODE_" followed by the eTextModes name, for
    /// example "CLIPBOARD_TEXTSMODE_AUTOMATIC".
    /// </summary>
    public void changeTextsMode(bool plus)
    {
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);

        if (plus)
        {
            m_TextModeIndexChanged += 1;
            if (m_TextModeIndexChanged >= NUM_MODES_TEXTS)
            {
                m_TextModeIndexChanged = 0;
            }
        }
        else
        {
            m_TextModeIndexChanged -= 1;
            if (m_TextModeIndexChanged < 0)
            {
                m_TextModeIndexChanged = NUM_MODES_TEXTS - 1;
            }
        }

        TextsModeText.Key = "CLIPBOARD_TEXTSMODE_" + (DialogueManager.eTextModes)m_TextModeIndexChanged;
    }

    /// <summary>
    /// Takes the slider value as the working music volume and applies it to AudioManager at once,
    /// as a preview.
    /// </summary>
    public void changeVolumeMusic()
    {
        // Change volume
        m_MusicVolumeChanged = m_SliderMusicVolume.value; 
        MonoSingleton<AudioManager>.Instance.SetMusicVolume(m_MusicVolumeChanged, false);
    }

    /// <summary>
    /// Applies the slider value to the FX volume at once and plays the BUTTON sound as a sample,
    /// unless that sound is already playing; the first call is silent.
    /// </summary>
    public void changeVolumeFX()
    {
        AudioManager.FXSounds test = AudioManager.FXSounds.BUTTON;
        if (!m_FirstTimechangeVolumeFX)
        {
            if (!MonoSingleton<AudioManager>.Instance.IsPlayingSound(test))
                MonoSingleton<AudioManager>.Instance.PlayFX(test);
        }
        else
        {
            m_FirstTimechangeVolumeFX = false;
        }

        m_FXVolumeChanged = m_SliderVolumeFX.value;
        MonoSingleton<AudioManager>.Instance.SetFXVolume(m_FXVolumeChanged); 
    }

    /// <summary>
    /// Copies SavedGame.Options into the working fields and into tempLanguage, then refreshes the
    /// language text, the text-mode key and both sliders from them.
    /// </summary>
    public void SaveValues()
    {
        // Initialize Values that are going to be changed
        m_LanguageChanged = (int)MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language;
        tempLanguage = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language;
        m_TextModeIndexChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex;
        m_MusicVolumeChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume;
        m_FXVolumeChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume;
        switch (m_LanguageChanged)
        {
            case 0:
                m_Language.text = "Español";
                break;

            case 1:
                m_Language.text = "English";

                break;
            case 2:
                m_Language.text = "Français";

                break;

            case 3:
                m_Language.text = "Deutsch";

                break;
        }
        //Texts mode 
        TextsModeText.Key = "CLIPBOARD_TEXTSMODE_" + (DialogueManager.eTextModes)m_TextModeIndexChanged;

        //Sliders
        m_SliderVolumeFX.value = m_FXVolumeChanged;
        m_SliderMusicVolume.value = m_MusicVolumeChanged;
    }

    /// <summary>
    /// Like SaveValues but without setting tempLanguage, so it stays COUNT until the options panel
    /// is first opened.
    /// </summary>
    private void SetInitialValues()
    {
        m_LanguageChanged = (int)MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language;
        switch (m_LanguageChanged)
        {
            case 0:
                m_Language.text = "Español";
                break;

            case 1:
                m_Language.text = "English";

                break;

            case 2:
                m_Language.text = "Français";

                break;

            case 3:
                m_Language.text = "Deutsch";

                break;
        }
        m_TextModeIndexChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex;
        TextsModeText.Key = "CLIPBOARD_TEXTSMODE_" + (DialogueManager.eTextModes)m_TextModeIndexChanged;

        m_SliderMusicVolume.value = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume;
        m_MusicVolumeChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume;

        m_SliderVolumeFX.value = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume;
        m_FXVolumeChanged = MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume;
    }

    /// <summary>
    /// Clears every highlight, resets both selection indexes, selects the saved language again
    /// (undoing any preview that was not applied) and slides back to the main menu.
    /// </summary>
    private void Return()
    {
        for (int i = 0; i < OptionsText.Length; i++)
        {
            OptionsText[i].color = Color.white;
        }

        for (int i = 0; i < OptionsButtons.Length; i++)
        {
            ColorBlock colors2 = OptionsButtons[i].colors;
            colors2.normalColor = Color.white;
            OptionsButtons[i].colors = colors2;
        }
       

        // Reset selector arrow position
        m_CurrentOptionIndex = 0;

        MonoSingleton<LanguageManager>.Instance.SelectLanguage(MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language);

        ColorBlock colors1 = MenuButtons[m_CurrentMainMenuIndex].colors;
        colors1.normalColor = Color.white;
        MenuButtons[m_CurrentMainMenuIndex].colors = colors1;

        m_CurrentMainMenuIndex = 0;

        StartCoroutine(MoveMenu(m_MainMenuCanvas, true));
    }

    /// <summary>
    /// Destroys the current debug rows and creates numEvents new ones under m_DebugSelectorDay; row
    /// i moves down by (row height - 20) * i, so with height 60 the rows sit at 0, -40, -80 and so
    /// on.
    /// </summary>
    public void changeNumEvents()
    {
        for (int i = 0; i < m_ContainersData.Count; i++)
        {
            Destroy(m_ContainersData[i].gameObject);
        }

        int numEvents = Int32.Parse(m_NumEvents.text);

        m_ContainersData = new List<ContainerDataMainMenu>();
        for (int i = 0; i < numEvents; i++)
        {
            m_ContainersData.Add(UnityEngine.Object.Instantiate(m_PrefabSelectorEvent).GetComponent<ContainerDataMainMenu>());
            m_ContainersData[i].transform.SetParent(m_DebugSelectorDay, true);
            RectTransform rectTrans = m_ContainersData[i].GetComponent<RectTransform>();
            Vector2 temPosition = rectTrans.anchoredPosition;
            temPosition.y -= (rectTrans.rect.height - 20) * i;
            rectTrans.anchoredPosition = temPosition;
        }


    }

    public void changeDay()
    {
        // Example: typing "3" stores 2.
        m_Day = Int32.Parse(m_DayField.text) - 1; // -1 Because levels array starts at 0.
    }

    public void LoadSpecificLevel()
    {
        StartCoroutine(LoadLevelCoroutine());
    }

    /// <summary>
    /// Builds a save that starts at day m_Day, yielding one frame between stages: it clears old
    /// data, loads the target level, records the debug timeline events, saves each earlier day,
    /// then starts the day.
    /// </summary>
    IEnumerator LoadLevelCoroutine()
    {
        // Delete previous save date
        DeleteGameData();

        yield return null;

        // Calculate level to laod
        MonoSingleton<LevelManager>.Instance.LevelToLoad = m_Day;
        MonoSingleton<LevelManager>.Instance.LoadValues();
        // Reads LevelToLoad back after LoadValues and uses it as the day count for the loop below.
        m_Day = MonoSingleton<LevelManager>.Instance.LevelToLoad;

        yield return null;

        for (int i = 0; i < m_ContainersData.Count; i++)
        {
            TimeLine timeLineEvent = new TimeLine();
            timeLineEvent.EventName = m_ContainersData[i].Name;
            timeLineEvent.Action = m_ContainersData[i].Action;
            if (m_ContainersData[i].Decision != null)
            {
                // Decision is a nullable bool: true becomes GOOD, false becomes BAD, and null
                // becomes NULL.
                if ((bool)m_ContainersData[i].Decision)
                {
                    timeLineEvent.Choice = LevelManager.eChoice.GOOD;
                }
                else
                {
                    timeLineEvent.Choice = LevelManager.eChoice.BAD;
                }
            }
            else
            {
                timeLineEvent.Choice = LevelManager.eChoice.NULL;
            }

            MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(timeLineEvent);
        }

        yield return null;

        // Example with m_Day = 2: i = 1 and i = 2 each run SaveLoadLevel, which saves level 0 and
        // then level 1 and leaves LevelToLoad at 2.
        for (int i = 1; i <= m_Day; i++)
        {
            MonoSingleton<LevelManager>.Instance.LevelToLoad = i;
            yield return StartCoroutine(SaveLoadLevel());
        }

        MonoSingleton<LevelManager>.Instance.LoadValues();
        MonoSingleton<LoadManager>.Instance.StartDay();
    }

    /// <summary>
    /// Steps back one level, loads it, waits for the save, then restores LevelToLoad and resets the
    /// session stats, linking PreviousSessionDataID to the session id just saved.
    /// </summary>
    IEnumerator SaveLoadLevel()
    {
        MonoSingleton<LevelManager>.Instance.LevelToLoad--;
        MonoSingleton<LevelManager>.Instance.LoadValues();
        yield return MonoSingleton<SaveLoadData>.Instance.SaveGame(true, false, true, false);
        MonoSingleton<LevelManager>.Instance.LevelToLoad++;
        MonoSingleton<StatManager>.Instance.SessionStats.Release(false);
        MonoSingleton<StatManager>.Instance.SessionStats.PreviousSessionDataID = MonoSingleton<SaveLoadData>.Instance.CurrentSessionDataID;
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so Time.timeScale does not affect the wait; it lasts 0.2 s, or
    /// 0.7 s when blackFade is true.
    /// </summary>
    IEnumerator WaitCooldown(bool blackFade = false)
    {
        m_Cooldown = true; 
        float start = Time.realtimeSinceStartup + 0.2f;
        if(blackFade)
        {
            start += 0.5f;
        }
        while (Time.realtimeSinceStartup < start)
        {
            yield return null;
        }

        m_Cooldown = false;
    }

    /// <summary>
    /// Same timing as WaitCooldown, but it drives m_Cooldown2 instead.
    /// </summary>
    IEnumerator WaitCooldown2 (bool blackFade = false)
    {
        m_Cooldown2 = true;
        float start = Time.realtimeSinceStartup + 0.2f;
        if (blackFade)
        {
            start += 0.5f;
        }
        while (Time.realtimeSinceStartup < start)
        {
            yield return null;
        }

        m_Cooldown2 = false;
    }

    /// <summary>
    /// Starts the grid cursor at the slot given by SaveCol and SaveRow, then slides the load panel
    /// in.
    /// </summary>
    public void LoadGameClick()
    {
        if (!m_Cooldown)
        {
            StartCoroutine(WaitCooldown(false));
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);

            m_CurrentPosX = m_SavedGameSceneManager.SaveCol;
            m_CurrentPosY = m_SavedGameSceneManager.SaveRow;

            StartCoroutine(MoveMenu(m_LoadGameCavnas, false));
        }
    }

    /// <summary>
    /// Shows the target canvas and hides both arrows, waits until the canvas is active in the
    /// hierarchy, then plays the animation. Going down centres the load view first; going up
    /// refreshes the play button through CheckSavedGame. When the animator's layer 0 reaches "Up"
    /// or "Down", the panels that are no longer visible are deactivated and input is unlocked.
    /// </summary>
    public IEnumerator MoveMenu(GameObject go, bool up)
    {
        inputLock = true; 

        go.SetActive(true);
        DeleteArrow.gameObject.SetActive(false);
        ArrowSelector.gameObject.SetActive(false);
        while (!go.activeInHierarchy)
        {
            yield return null;
        }

        if (!up)
        { m_SavedGameSceneManager.CenterView(); }

        m_MainMenuAnimator.SetBool("up", up);
        m_BubbleAnimator.SetBool("quit", !up);

        if (up)
        { CheckSavedGame(); }

        int hash = up ? Animator.StringToHash("Up") : Animator.StringToHash("Down");
        while (m_MainMenuAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash != hash)
        {
            yield return null;
        }

        if (up)
        {
            m_OptionsMenuCanvas.SetActive(false);
            m_LoadGameCavnas.SetActive(false);
        }
        else
        {
            m_MainMenuCanvas.SetActive(false);
        }

        inputLock = false;
    }



    /// <summary>
    /// Shows the delete arrow and looks for the slot whose save is marked CurrentSaveData; break
    /// leaves only the column loop, so the scan goes on through the later rows. If no slot matches,
    /// the previous position is kept.
    /// </summary>
    public void MoveArrow()
    {
        DeleteArrow.gameObject.SetActive(true);
        DeleteArrow.transform.GetChild(0).GetComponent<Animator>().SetBool("active", true);

        for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++)
        {
            for (int j = 0; j < SaveLoadData.MAX_DAYS; j++)
            {
                if (m_SavedGameSceneManager.SavedGames[i][j] != null)
                {
                    if (m_SavedGameSceneManager.SavedGames[i][j].GetComponent<DaySavedGame>().SaveData.CurrentSaveData)
                    {
                        m_CurrentPosX = j;
                        m_CurrentPosY = i;
                        break;
                    }
                }
            }
        }

        DeleteArrow.position = new Vector3(m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.x,
            m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.y + OFFSET_DELETE,
            m_SavedGameSceneManager.SavedGames[m_CurrentPosY][m_CurrentPosX].transform.position.z);
    }

    /// <summary>
    /// Only logs whether the Play Games sign-in succeeded.
    /// </summary>
    public void SignInCallback(bool success)
    {
        if (success)
        {
            Debug.Log("AUTENTICACION CORRECTA");
        }
        else
        {
            Debug.Log("AUTENTICACION FALLIDA");
        }
    }
}
