/*
 * Runs one cinematic scene. Start picks a ScriptableObjectCinematic asset, or for a game over a
 * fixed cast and dialogue index. It then instantiates the place container and the character
 * prefabs and hides every selector and timer widget. Update turns input into calls to
 * NextDialogue, the choice handlers, skip and pause. NextDialogue gets each localized line from
 * GetText, whose key is built from m_InitKey, m_IndexDialogue, m_NumEvent, m_NumText, a character
 * name, the action and the option path m_Path. Text equal to an action key goes to CheckKeys
 * instead of being shown; when no key exists, the next queued interaction opens or the cinematic
 * exits. Many bool fields shared by the coroutines (m_Wait, m_DialogueActive, m_SecondClick,
 * m_FadeActive, m_SkipActive) decide which calls are accepted at any moment.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
/// <summary>
/// Inspector arrays are indexed by enum values: m_CinematicContainersPrefabs by (int)Places and
/// m_CharactersPrefabs by (int)Characters. Their element order must follow those enums or the wrong
/// prefab is spawned.
/// </summary>
public class CinematicManager : MonoSingleton<CinematicManager>
{
  /// <summary>
  /// Padding added around option text when the selector backgrounds are sized. Width is the widest
  /// option text plus SELECTOR_SIZE_X, and each height is that option's text height plus
  /// SELECTOR_SIZE_Y. For example, texts 300 and 240 wide give images 500 wide.
  /// </summary>
  public const float SELECTOR_SIZE_Y = 50f;
  public const float SELECTOR_SIZE_X = 200f;
  /// <summary>
  /// Serves both as the m_InitKey prefix for game-over cinematics and as a text value that
  /// CheckKeys turns into a jump to the game-over scene.
  /// </summary>
  private const string GAME_OVER_KEY = "GAME_OVER";
  /// <summary>
  /// These key strings are compared with the localized text that GetText returns. When a dialogue
  /// entry's text equals one of them, CheckKeys runs an animation, sound or wait instead of showing
  /// a bubble.
  /// </summary>
  private const string SHOOT_GAMEOVER_KEY = "SHOOT_GAMEOVER";
  private const string SHOOT_GAMEOVER_VINNIE_KEY = "SHOOT_GAMEOVER_VINNIE";
  public const string SHOOT_TORTURE_KEY = "SHOOT_TORTURE";
  private const string SHOOT_OFFENDER_KEY = "SHOOT_OFFENDER";
  private const string SEND_GUN_KEY = "SEND_GUN";
  private const string SEND_EVIDENCE_KEY = "SEND_EVIDENCE";
  private const string SEND_NOTE_KEY = "SEND_NOTE";
  private const string ACTIVE_NOTE_TORRES_KEY = "ACTIVE_NOTE_TORRES";
  private const string ACTIVE_CARD_KEY = "ACTIVE_CARD";
  private const string TORRES_READ_CARD_KEY = "TORRES_READ_CARD";
  private const string HARRY_MUSIC_KEY = "HARRY_MUSIC";
  private const string SEND_PHONE_KEY = "SEND_PHONE";
  private const string MICROPHONE_KEY = "MICROPHONE";
  private const string LOADING_GUN_KEY = "LOADING_GUN";
  /// <summary>
  /// True while the evidence selector is in use. Together with m_SelectorActive it makes Update
  /// read OPTION_1..OPTION_5 as evidence numbers. Choosing evidence 1 clears it.
  /// </summary>
  private bool m_SelectorEvidenceFlag;
  /// <summary>
  /// Set when the note or letter canvas is shown. While true, CANCEL in Update closes the canvas
  /// through ContinueButtonNote.
  /// </summary>
  private bool activeButtonNote;
  /// <summary>
  /// Read from LoadManager in Start. NONE, the last value, means a normal story cinematic; any
  /// other value selects a game-over scene with a fixed cast and dialogue index.
  /// </summary>
  public enum eGameOver {
    BAD_SOCIAL = 1,
    AGRESSIVE,
    ARMED,
    BAD_AGE,
    WASTED,
    HOSPITAL,
    HIT_DEAL,
    NOT_ENTER_DEAL,
    HIT_VINNIE,
    NOT_ENTER_VINNIE,
    HIT_GOON,
    NOT_ENTER_GOON,
    HIT_LIZ,
    NOT_ENTER_LIZ,
    GET_HIT,
    GET_HIT_ARMED,
    MEDICINE,
    RENT,
    VINNIE_LETTER,
    NONE
  }
  private eGameOver m_GameOver;
  /// <summary>
  /// Seconds of scaled time the microphone timer runs before ActivateTimer picks its default
  /// answer.
  /// </summary>
  private const float DURATION_TIMER = 2f;
  private const string CINEMATIC = "CINEMATIC";
  /// <summary>
  /// Indexed by (int)Places in LoadScene and by HARRY_STUDY in the game-over branch.
  /// </summary>
  [Tooltip("Park day, Park night, HarryStudy, ConditionalOffice, ConsultingRoom1, ConsultingRoom2, Bartop")]
  public GameObject[] m_CinematicContainersPrefabs;
  /// <summary>
  /// Indexed by (int)Characters in LoadCharacters, so it needs one prefab per Characters value that
  /// a cinematic can list.
  /// </summary>
  [Tooltip("Warren, Harry, Donnie, Liz, Vinnie_Sit, Torres, Marco, Goon1, Goon2, Goon3Mole, Dealer, Marko, Vinnie, Warren_Consulting")]
  public GameObject[] m_CharactersPrefabs;
  /// <summary>
  /// Replaced in LoadCharacters by an array the length of m_CharactersPrefabs and indexed by a
  /// character's Position slot. FadeDialogue sets "speak" on the entry for the current speaker
  /// while text types.
  /// </summary>
  public Animator[] m_AnimatorLips;
  public Canvas canvasPause;
  public Canvas m_Note = null;
  public Canvas m_Letter = null;
  /// <summary>
  /// Holds the running WaitBetweenDialogues so ButtonFinalize can stop it. The coroutine sets this
  /// back to null when it completes.
  /// </summary>
  IEnumerator m_WaitCoroutine;
  /// <summary>
  /// Holds the running ActivateTimer so SelectionTimer can stop it once an answer is chosen.
  /// </summary>
  IEnumerator m_ActivateTimerCoroutine;
  CinematicContainer m_CinematicContainer = null;
  /// <summary>
  /// Index in m_Interactions of the next interaction to open when GetText runs out of lines. It is
  /// already incremented while that interaction is on screen.
  /// </summary>
  int m_Interaction;
  /// <summary>
  /// Text that NewDialogue puts in the bubble. Selector coroutines set it to their prompt, and
  /// NextDialogue keeps that prompt when GetText found no normal line.
  /// </summary>
  string m_NextText;
  ScriptableObjectCinematic m_ScriptableCinematic;
  /// <summary>
  /// Value names are put verbatim into localization keys. GetText tries them in enum order up to
  /// COUNT, and the values index m_CharactersPrefabs.
  /// </summary>
  public enum Characters {
    WARREN = 0,
    HARRY,
    DONNIE,
    LIZ,
    VINNIE_SIT,
    TORRES,
    DOCTOR,
    GOON1,
    GOON2,
    GOON3,
    DEALER,
    MARKO,
    VINNIE,
    WARREN_CONSULTING,
    CUSTOMER,
    VICTIM,
    COP,
    TORRES_PARK,
    TORRES_SIT,
    WARREN_SIT,
    LIZ_BAR,
    LIZ_PARK,
    ADAM,
    WARREN_DOOR,
    LIZ_DOOR,
    LIZ_ADAM,
    CAR,
    COUNT,
  }
  /// <summary>
  /// Kinds of pause points a cinematic lists in its Interactive data. GetText opens them in order
  /// each time the dialogue keys run out.
  /// </summary>
  public enum Interactions {
    SELECTION = 0,
    TIMER_A,
    TIMER_B,
    EVIDENCE
  }
  /// <summary>
  /// COUNT means no action suffix. Otherwise it holds the Action of the event the cinematic
  /// references: "_" + action is added to every key, and some characters are left out in
  /// LoadCharacters.
  /// </summary>
  CustomerState.Action m_Action = CustomerState.Action.COUNT;
  /// <summary>
  /// Values index m_CinematicContainersPrefabs and choose the ambient sound in LoadScene.
  /// </summary>
  public enum Places {
    PARK_DAY = 0,
    PARK_NIGHT,
    HARRY_STUDY,
    CONDITIONAL_OFFICE,
    CONSULTING_ROOM_1,
    CONSULTING_ROOM_2,
    BARTOP,
    ALLEY,
    ALLEY_2,
    HARRY_STUDY_2,
    DOOR,
    DOOR_CAR
  }
  /// <summary>
  /// Suffix added to every dialogue key. Selection appends "_OPT_n", so option 2 then option 1
  /// gives "_OPT_2_OPT_1". SelectionEvidence replaces the whole suffix with "_OPT_n".
  /// </summary>
  string m_Path = "";
  /// <summary>
  /// Copied from the cinematic asset in LoadScene and cleared in Start for some day and action
  /// cases, so those cinematics end when their text runs out.
  /// </summary>
  List<Interactions> m_Interactions = new List<Interactions>();
  /// <summary>
  /// Cast of the current scene with slot positions and animators. LoadScene and the game-over
  /// branch fill it, LoadCharacters completes it, and LoadNewCinematic clears it.
  /// </summary>
  List<CharactersPositions> m_Characters = new List<CharactersPositions>();
  /// <summary>
  /// Set only for level 32. ExitCinematic then loads the warehouse scene.
  /// </summary>
  private bool m_GoToEnd = false;
  /// <summary>
  /// NextDialogue, QuitDialogue and Update input stay ignored until this is true. It is set through
  /// the public setter and by LoadNewCinematic around its fades.
  /// </summary>
  private bool m_FinishBlackFade;
  public bool FinishBlackFade {
    set { m_FinishBlackFade = value; }
  }
  /// <summary>
  /// True while an action key's timed wait, a note or a scene reload is pending. It blocks
  /// NextDialogue and clicks.
  /// </summary>
  private bool m_Wait;
  /// <summary>
  /// True for 0.2 real seconds after a skip request, during which Update ignores all story input.
  /// </summary>
  private bool m_Cooldown;
  /// <summary>
  /// Position slot of the character who speaks the current line, or -1 for none. It picks the
  /// bubble image and text in the container and the lips animator.
  /// </summary>
  int m_TargetDialogue = -1;
  /// <summary>
  /// First part of every dialogue key: "CINEMATIC", "EPILOGUE" or GAME_OVER_KEY.
  /// </summary>
  string m_InitKey = "CINEMATIC";
  private bool m_DialogueActive;
  private bool m_SelectorActive;
  private bool m_QuitDialogueActive;
  /// <summary>
  /// Evidence numbers (1 to 5) still offered. Number n uses slot n-1 of the evidence selector
  /// arrays, and a chosen number is removed.
  /// </summary>
  List<int> m_Evidences = new List<int>();
  /// <summary>
  /// Set by GetText when no line and no usable interaction remain. NextDialogue then calls
  /// ExitCinematic.
  /// </summary>
  bool m_ExitCinematic;
  /// <summary>
  /// True from a choice until its selector or timer has faded out. It stops a second choice from
  /// the same widget.
  /// </summary>
  bool m_SelectionFinish;
  /// <summary>
  /// Epilogue number from LoadManager.Final, or -1 outside an epilogue.
  /// </summary>
  int m_Epilogue = -1;
  bool m_FinishCinematic;
  bool m_IsTesting;
  /// <summary>
  /// When m_IsTesting is true, true forces the dual branch, false skips it, and null defers to the
  /// save-data flags.
  /// </summary>
  bool? m_TestingDual = false;
  /// <summary>
  /// Set when evidence 1 is chosen. GetText then stops opening interactions, so the next missing
  /// key ends the cinematic.
  /// </summary>
  bool m_ExitSelectorEvidences;
  bool m_Pause;
  public bool Pause {
    get { return m_Pause; }
  }
  public int[] DaysWithGameOver = new int[] { 8 };

  /// <summary>
  /// Second part of every key: the day, the epilogue number, or a fixed index per game-over cause.
  /// </summary>
  int m_IndexDialogue;
  /// <summary>
  /// Third part of every key. It is 1 after a dual branch and 2 after LoadNewCinematic.
  /// </summary>
  int m_NumEvent;
  /// <summary>
  /// Fourth part of every key: the line counter, advanced by QuitDialogue, WaitBetweenDialogues and
  /// the skip loop.
  /// </summary>
  int m_NumText;
  int m_Day;
  /// <summary>
  /// Parallel arrays, one entry per m_SelectorEvidence slot, cached in Start.
  /// </summary>
  Text[] m_TextSelectorEvidence;
  Image[] m_ImageSelectorEvidence;
  Button[] m_ButtonSelectorEvidence;
  public GameObject[] m_SelectorEvidence;
  /// <summary>
  /// Found with GetComponentsInChildren in hierarchy order. ActivateSelector assumes texts 0 to 2
  /// are the three options and picks image indices from the array length.
  /// </summary>
  Text[] m_TextSelector3;
  Image[] m_ImageSelector3;
  Button[] m_Buttonselector3;
  Text[] m_TextSelector2;
  Image[] m_ImageSelector2;
  Button[] m_Buttonselector2;
  Text[] m_TextTimer;
  Image[] m_ImageTimer;
  /// <summary>
  /// Tells FadeSelector and pause handling whether the three-option or the two-option selector is
  /// on screen.
  /// </summary>
  bool m_IsSelector3;
  public GameObject m_Selector3;
  public GameObject m_Selector2;
  public Button m_FinalizeButton;
  public GameObject m_Timer;
  public Image m_TimeBar;
  public Button ButtonPauseMobile;
  public RectTransform[] ButtonsPause;
  /// <summary>
  /// Clip for the HARRY_MUSIC key crossfade, loaded once in Start.
  /// </summary>
  AudioClip clipAuxCrossFadeMusic;

  /// <summary>
  /// Everything the scene needs is set up here. The order matters: the asset or cast first, then
  /// the container, then widget caching, then interaction pruning, evidences and characters.
  /// </summary>
  void Start() {
    // Places the two pause buttons at fixed anchored heights of -240 and -404.
    RectTransform _buttonRT_1 = ButtonsPause[0];
    Vector2 vAux_1 = _buttonRT_1.anchoredPosition;
    vAux_1.y = -240;
    _buttonRT_1.anchoredPosition = vAux_1;

    RectTransform _buttonRT_2 = ButtonsPause[1];
    Vector2 vAux_2 = _buttonRT_2.anchoredPosition;
    vAux_2.y = -404;
    _buttonRT_2.anchoredPosition = vAux_2;

    clipAuxCrossFadeMusic = Resources.Load("Music/" + AudioManager.Music.CINEMATIC_HARRY.ToString(), typeof(AudioClip)) as AudioClip;
    m_Note.gameObject.SetActive(false);
    m_Letter.gameObject.SetActive(false);
    // NONE leads to the story branch below; any other cause leads to the game-over branch.
    m_GameOver = MonoSingleton<LoadManager>.Instance.GameOver;
    GameObject container = null;
    if (m_GameOver == eGameOver.NONE) {
      // Day is the level to load, plus one when the cinematic leads to the summary. For example,
      // level 7 with CinematicToSummary loads CINEMATIC_8.
      m_Day = MonoSingleton<LevelManager>.Instance.LevelToLoad;
      if (MonoSingleton<LoadManager>.Instance.CinematicToSummary)
        m_Day += 1;
      // An epilogue takes precedence. Final is reset to -1 so it is used once; ExitCinematic
      // writes it back before loading the epilogue scene.
      if (MonoSingleton<LoadManager>.Instance.Final != -1) {
        m_Epilogue = MonoSingleton<LoadManager>.Instance.Final;
        MonoSingleton<LoadManager>.Instance.Final = -1;
        m_InitKey = "EPILOGUE";
        m_ScriptableCinematic = Resources.Load("Cinematics/CINEMATIC_EPILOGUE_" + m_Epilogue) as ScriptableObjectCinematic;
      }
      else if (MonoSingleton<LevelManager>.Instance.LevelToLoad == 32) {
        m_GoToEnd = true;
        m_ScriptableCinematic = Resources.Load("Cinematics/CINEMATIC_33") as ScriptableObjectCinematic;
      }
      else {
        // Day 18 without the summary flag becomes day 19. Level 17 with the flag also gives 18 but
        // keeps it, so CINEMATIC_18 is reached only through the summary path.
        if (m_Day == 18 && !MonoSingleton<LoadManager>.Instance.CinematicToSummary) {
          m_Day += 1;
        }
        m_ScriptableCinematic = Resources.Load("Cinematics/CINEMATIC_" + m_Day) as ScriptableObjectCinematic;
        // The dual branch is taken outside testing (or with a null test flag) when the flag fits
        // the asset's kind: DEALER with Dealer true, TORRES with Torres false, LIZ with Liz false.
        // In testing it is taken when the test flag is true. DEALER switches to the "_B" asset.
        // Every kind moves keys to event 1.
        if (m_ScriptableCinematic.m_Cinematic.DualScene != DualKind.NULL) {
          if (((!m_IsTesting || m_TestingDual == null) && ((m_ScriptableCinematic.m_Cinematic.DualScene
                == DualKind.DEALER && MonoSingleton<SaveLoadData>.Instance.Dealer)
            || (m_ScriptableCinematic.m_Cinematic.DualScene == DualKind.TORRES
              && !MonoSingleton<SaveLoadData>.Instance.Torres) ||
            (m_ScriptableCinematic.m_Cinematic.DualScene == DualKind.LIZ
              && !MonoSingleton<SaveLoadData>.Instance.Liz))) ||
            (m_IsTesting && m_TestingDual == true)) {
            if (m_ScriptableCinematic.m_Cinematic.DualScene == DualKind.DEALER) {
              m_ScriptableCinematic = Resources.Load("Cinematics/CINEMATIC_"
                  + m_Day + "_B") as ScriptableObjectCinematic;
            }
            m_NumEvent++;
          }
        }
        // On day 31, when the dual branch did not run and m_NumEvent is still 0, the "_B" asset is
        // used instead.
        if (m_Day == 31 && m_NumEvent == 0) {
          m_ScriptableCinematic = Resources.Load("Cinematics/CINEMATIC_"
              + m_Day + "_B") as ScriptableObjectCinematic;
        }
      }
      if (m_Epilogue == -1)
        m_IndexDialogue = m_Day;
      else
        m_IndexDialogue = m_Epilogue;

      // LoadScene fills m_Interactions and m_Characters from the asset and returns the place
      // container.
      container = LoadScene() as GameObject;
      // Cleared before the optional event lookup, so a cinematic without an EventReference adds no
      // action suffix.
      m_Action = CustomerState.Action.COUNT;
      // Enum.Parse throws if "CINEMATIC_" + Song is not a member of AudioManager.Music.
      AudioManager.Music newMusic =
          (AudioManager.Music)System.Enum.Parse(typeof(AudioManager.Music),
          "CINEMATIC_" + m_ScriptableCinematic.m_Cinematic.Song);
      MonoSingleton<AudioManager>.Instance.LoadNewSong(newMusic);
      MonoSingleton<AudioManager>.Instance.PlayMusic(false);

      // Reads the Action stored for an earlier timeline event. A missing event only logs an error
      // and leaves the action at COUNT.
      if (m_ScriptableCinematic.m_Cinematic.EventReference != string.Empty) {
        TimeLine _time =
                  MonoSingleton<SaveLoadData>.Instance.HasEvent(m_ScriptableCinematic.
                                                m_Cinematic.EventReference);
        if (_time != null)
          m_Action = _time.Action;
        else {
          Debug.LogError("No existe el evento referenciado: "
                        + m_ScriptableCinematic.m_Cinematic.EventReference);
        }
      }
    }
    else {
      // Game over: keys use the GAME_OVER prefix, the cast is built here, and every cause plays in
      // Harry's study. m_Interactions stays empty, so once the text runs out ExitCinematic goes to
      // the game-over scene.
      m_InitKey = GAME_OVER_KEY;
      MonoSingleton<AudioManager>.Instance.LoadNewSong(AudioManager.Music.CINEMATIC_HARRY);
      MonoSingleton<AudioManager>.Instance.PlayMusic(false);

      if (m_GameOver == eGameOver.BAD_SOCIAL
        || m_GameOver == eGameOver.BAD_AGE
        || m_GameOver == eGameOver.WASTED || m_GameOver == eGameOver.AGRESSIVE
        || m_GameOver == eGameOver.ARMED || m_GameOver == eGameOver.HOSPITAL) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });

        m_IndexDialogue = 1;
      }
      else if (m_GameOver == eGameOver.HIT_LIZ) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });

        m_IndexDialogue = 14;
      }
      else if (m_GameOver == eGameOver.NOT_ENTER_LIZ) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });

        m_IndexDialogue = 15;
      }
      else if (m_GameOver == eGameOver.HIT_VINNIE) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });

        m_IndexDialogue = 16;
      }
      else if (m_GameOver == eGameOver.NOT_ENTER_VINNIE) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });

        m_IndexDialogue = 17;
      }
      else if (m_GameOver == eGameOver.HIT_GOON) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });

        m_IndexDialogue = 18;
      }
      else if (m_GameOver == eGameOver.NOT_ENTER_GOON) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });

        m_IndexDialogue = 19;
      }
      else if (m_GameOver == eGameOver.HIT_DEAL) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });
        m_Characters.Add(new CharactersPositions { Character = Characters.VINNIE });

        // HIT_DEAL and NOT_ENTER_DEAL share dialogue index 20 and the same three-person cast.
        m_IndexDialogue = 20;
      }
      else if (m_GameOver == eGameOver.NOT_ENTER_DEAL) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });
        m_Characters.Add(new CharactersPositions { Character = Characters.VINNIE });

        m_IndexDialogue = 20;
      }
      else if (m_GameOver == eGameOver.GET_HIT) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });

        m_IndexDialogue = 22;
      }
      else if (m_GameOver == eGameOver.GET_HIT_ARMED) {
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });
        m_Characters.Add(new CharactersPositions { Character = Characters.DONNIE });

        m_IndexDialogue = 21;
      }
      else if (m_GameOver == eGameOver.MEDICINE) {
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });
        m_Characters.Add(new CharactersPositions { Character = Characters.DONNIE });
        m_IndexDialogue = 12;
      }
      else if (m_GameOver == eGameOver.RENT) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.HARRY });
        m_IndexDialogue = 13;
      }
      else if (m_GameOver == eGameOver.VINNIE_LETTER) {
        m_Characters.Add(new CharactersPositions { Character = Characters.WARREN });
        m_Characters.Add(new CharactersPositions { Character = Characters.VINNIE_SIT });
        m_IndexDialogue = 23;
      }
      container = Instantiate(
              m_CinematicContainersPrefabs[((int)Places.HARRY_STUDY)]) as GameObject;
    }


    // The container prefab must carry a CinematicContainer. Init runs before LoadCharacters
    // parents characters to its slots.
    m_CinematicContainer = container.GetComponent<CinematicContainer>();
    m_CinematicContainer.Init();

    // Caches each evidence slot's text, image and button, then makes them transparent,
    // non-interactable and inactive so FadeSelectorEvidences can show them later.
    m_TextSelectorEvidence = new Text[m_SelectorEvidence.Length];
    m_ImageSelectorEvidence = new Image[m_SelectorEvidence.Length];
    m_ButtonSelectorEvidence = new Button[m_SelectorEvidence.Length];

    for (int i = 0; i < m_SelectorEvidence.Length; i++) {
      m_TextSelectorEvidence[i] = m_SelectorEvidence[i].GetComponentInChildren<Text>();
      m_ImageSelectorEvidence[i] = m_SelectorEvidence[i].GetComponent<Image>();
      m_ButtonSelectorEvidence[i] = m_SelectorEvidence[i].GetComponent<Button>();
    }
    for (int i = 0; i < m_TextSelectorEvidence.Length; i++) {
      Color color = m_TextSelectorEvidence[i].color;
      color.a = 0;
      m_TextSelectorEvidence[i].color = color;
    }
    for (int i = 0; i < m_ImageSelectorEvidence.Length; i++) {
      Color color = m_ImageSelectorEvidence[i].color;
      color.a = 0;
      m_ImageSelectorEvidence[i].color = color;
    }
    for (int i = 0; i < m_ButtonSelectorEvidence.Length; i++) {
      m_ButtonSelectorEvidence[i].interactable = false;
    }
    for (int i = 0; i < m_SelectorEvidence.Length; i++) {
      m_SelectorEvidence[i].SetActive(false);
    }

    // Both option selectors start transparent, inactive and with disabled buttons. FadeSelector
    // brings back the alpha and enables the buttons after a fade-in.
    m_TextSelector3 = m_Selector3.GetComponentsInChildren<Text>();
    m_ImageSelector3 = m_Selector3.GetComponentsInChildren<Image>();
    m_Buttonselector3 = m_Selector3.GetComponentsInChildren<Button>();

    for (int i = 0; i < m_TextSelector3.Length; i++) {
      Color color = m_TextSelector3[i].color;
      color.a = 0;
      m_TextSelector3[i].color = color;
    }
    for (int i = 0; i < m_ImageSelector3.Length; i++) {
      Color color = m_ImageSelector3[i].color;
      color.a = 0;
      m_ImageSelector3[i].color = color;
    }
    for (int i = 0; i < m_Buttonselector3.Length; i++) {
      m_Buttonselector3[i].interactable = false;
    }
    m_Selector3.SetActive(false);

    m_TextSelector2 = m_Selector2.GetComponentsInChildren<Text>();
    m_ImageSelector2 = m_Selector2.GetComponentsInChildren<Image>();
    m_Buttonselector2 = m_Selector2.GetComponentsInChildren<Button>();

    for (int i = 0; i < m_TextSelector2.Length; i++) {
      Color color = m_TextSelector2[i].color;
      color.a = 0;
      m_TextSelector2[i].color = color;
    }
    for (int i = 0; i < m_ImageSelector2.Length; i++) {
      Color color = m_ImageSelector2[i].color;
      color.a = 0;
      m_ImageSelector2[i].color = color;
    }
    for (int i = 0; i < m_Buttonselector2.Length; i++) {
      m_Buttonselector2[i].interactable = false;
    }
    m_Selector2.SetActive(false);

    // The timer's texts and images start transparent and inactive until ActivateTimer fades them
    // in.
    m_TextTimer = m_Timer.GetComponentsInChildren<Text>();
    m_ImageTimer = m_Timer.GetComponentsInChildren<Image>();

    for (int i = 0; i < m_TextTimer.Length; i++) {
      Color color = m_TextTimer[i].color;
      color.a = 0;
      m_TextTimer[i].color = color;
    }
    for (int i = 0; i < m_ImageTimer.Length; i++) {
      Color color = m_ImageTimer[i].color;
      color.a = 0;
      m_ImageTimer[i].color = color;
    }
    m_Timer.SetActive(false);

    // Day 5 with the HIT action, and days 21, 25 and 31 when Torres is false (or the test flag
    // forces it), drop all interactions. This has to happen before LoadEvidences, which then adds
    // nothing because no EVIDENCE entry is left.
    if (m_GameOver == eGameOver.NONE && m_Day == 5 && m_Action == CustomerState.Action.HIT) {
      m_Interactions.Clear();
    }
    else if (m_GameOver == eGameOver.NONE && (m_Day == 21 || m_Day == 25 || m_Day == 31)
      && (((!m_IsTesting || m_TestingDual == null) && !MonoSingleton<SaveLoadData>.Instance.Torres) ||
      (m_IsTesting && m_TestingDual == true))) {
      m_Interactions.Clear();
    }
    LoadEvidences();
    LoadCharacters();
  }

  /// <summary>
  /// Appends to m_Characters without clearing it, so LoadNewCinematic clears the list first. The
  /// interaction list is replaced by a copy of the asset's list.
  /// </summary>
  GameObject LoadScene() {
    m_Interactions.Clear();
    m_Interactions = new List<Interactions>(m_ScriptableCinematic.m_Cinematic.Interactive);
    for (int i = 0; i < m_ScriptableCinematic.m_Cinematic.Characters.Count; i++) {
      CharactersPositions character = new CharactersPositions {
        Character = m_ScriptableCinematic.m_Cinematic.Characters[i]
      };

      m_Characters.Add(character);
    }

    Places place = m_ScriptableCinematic.m_Cinematic.Place;
    // Only the park-day, alley and door places start an ambient loop; other places leave the
    // current environment sound as it is.
    if (place == Places.PARK_DAY)
      MonoSingleton<AudioManager>.Instance.PlayEnvironment(AudioManager.Environment.PARK);
    else if (place == Places.ALLEY || place == Places.ALLEY_2 || place == Places.DOOR)
      MonoSingleton<AudioManager>.Instance.PlayEnvironment(AudioManager.Environment.ENVIROMENT_NIGHT_2);


    return Instantiate(m_CinematicContainersPrefabs[((int)place)]) as GameObject;


  }
  /// <summary>
  /// Fills m_Evidences only when the interaction list still has EVIDENCE, and only for days 21, 25
  /// and 31. It appends to the list.
  /// </summary>
  private void LoadEvidences() {
    if (m_Interactions.Contains(Interactions.EVIDENCE)) {
      if (m_Day == 21) {
        m_Evidences.Add(1);
        m_Evidences.Add(2);
        m_Evidences.Add(3);
        m_Evidences.Add(4);
        m_Evidences.Add(5);
      }
      else if (m_Day == 25) {
        m_Evidences.Add(1);
        m_Evidences.Add(2);
        TimeLine _time = MonoSingleton<SaveLoadData>.Instance.HasEvent("EVENT_86");
        if (_time != null && _time.Choice == LevelManager.eChoice.GOOD) {
          m_Evidences.Add(3);
        }
        _time = MonoSingleton<SaveLoadData>.Instance.HasEvent("CINEMATIC_15");
        if (_time != null && _time.Choice == LevelManager.eChoice.GOOD) {
          m_Evidences.Add(4);
        }
        m_Evidences.Add(5);
      }
      else if (m_Day == 31) {
        m_Evidences.Add(1);
        m_Evidences.Add(2);
        m_Evidences.Add(3);
        m_Evidences.Add(4);
        m_Evidences.Add(5);
      }
    }
  }

  /// <summary>
  /// Spawns each listed character under a container slot and records its Position. Warren variants
  /// take slot 0, Harry 1, Donnie 5 and Vinnie_Sit 6. Other characters take 2, 3, … in list order
  /// through m_PositionOthers. A character left out keeps Position 0 and a null Animator and uses
  /// no slot.
  /// </summary>
  private void LoadCharacters() {
    int nOthers = 0;
    // Rebuilt on every call, including after LoadNewCinematic. Its length is the prefab count and
    // must exceed the highest Position used.
    m_AnimatorLips = new Animator[m_CharactersPrefabs.Length];
    bool _isActive = true;
    for (int i = 0; i < m_Characters.Count; i++) {
      _isActive = true;
      GameObject _set = null;
      switch (m_Characters[i].Character) {
      case Characters.WARREN: {
        _set = Instantiate(m_CharactersPrefabs[((int)m_Characters[i].Character)]) as GameObject;

        _set.transform.SetParent(m_CinematicContainer.m_PositionWarren, false);
        m_Characters[i].Position = 0;
        m_Characters[i].Animator = _set.GetComponent<Animator>();
      }
      break;

      case Characters.WARREN_SIT: {
        _set = Instantiate(m_CharactersPrefabs[((int)m_Characters[i].Character)]) as GameObject;

        _set.transform.SetParent(m_CinematicContainer.m_PositionWarren, false);
        m_Characters[i].Position = 0;
        m_Characters[i].Animator = _set.GetComponent<Animator>();
        // In an epilogue the seated Warren is shown with the "bruise" animator flag.
        if (m_Epilogue != -1) {
          _set.GetComponent<Animator>().SetBool("bruise", true);
        }
      }
      break;

      case Characters.WARREN_CONSULTING: {
        _set = Instantiate(m_CharactersPrefabs[((int)m_Characters[i].Character)]) as GameObject;

        _set.transform.SetParent(m_CinematicContainer.m_PositionWarren, false);
        m_Characters[i].Position = 0;
        m_Characters[i].Animator = _set.GetComponent<Animator>();
      }
      break;
      case Characters.WARREN_DOOR: {
        _set = Instantiate(m_CharactersPrefabs[((int)m_Characters[i].Character)]) as GameObject;

        _set.transform.SetParent(m_CinematicContainer.m_PositionWarren, false);
        m_Characters[i].Position = 0;
        m_Characters[i].Animator = _set.GetComponent<Animator>();
      }
      break;

      case Characters.HARRY: {
        _set = Instantiate(m_CharactersPrefabs[((int)m_Characters[i].Character)]) as GameObject;

        _set.transform.SetParent(m_CinematicContainer.m_PositionHarry, false);
        m_Characters[i].Position = 1;
        m_Characters[i].Animator = _set.GetComponent<Animator>();
      }
      break;

      case Characters.DONNIE: {
        _set = Instantiate(m_CharactersPrefabs[((int)m_Characters[i].Character)]) as GameObject;

        _set.transform.SetParent(m_CinematicContainer.m_PositionDonnie, false);
        m_Characters[i].Position = 5;
        m_Characters[i].Animator = _set.GetComponent<Animator>();
      }
      break;

      default: {
        // Characters left out when the referenced event's action was HIT (day 3 Vinnie, day 5
        // goons, day 6 Liz), and Goon3 on day 17 when Torres is false.
        if (m_GameOver == eGameOver.NONE && m_Day == 3 && m_Characters[i].Character == Characters.VINNIE && m_Action == CustomerState.Action.HIT) {
          _isActive = false;
        }
        else if (m_Day == 5 && (m_Characters[i].Character == Characters.GOON1 || m_Characters[i].Character == Characters.GOON2 || m_Characters[i].Character == Characters.GOON3)
        && m_Action == CustomerState.Action.HIT) {
          _isActive = false;

        }
        else if (m_Day == 6 && m_Characters[i].Character == Characters.LIZ && m_Action == CustomerState.Action.HIT) {
          _isActive = false;
        }
        else if (m_Day == 17 && m_Characters[i].Character == Characters.GOON3 && !MonoSingleton<SaveLoadData>.Instance.Torres) {
          _isActive = false;
        }
        if (_isActive) {
          _set = Instantiate(m_CharactersPrefabs[((int)m_Characters[i].Character)]) as GameObject;

          m_Characters[i].Animator = _set.GetComponent<Animator>();
          if(m_Characters[i].Character == Characters.VINNIE_SIT){
            _set.transform.SetParent(m_CinematicContainer.m_PositionVinnie, false);
            m_Characters[i].Position = 6;
          }
          else {
            _set.transform.SetParent(m_CinematicContainer.m_PositionOthers[nOthers], false);
            m_Characters[i].Position = 2 + nOthers;
            nOthers++;
          }

          // On day 19 the victim's pose follows the TORTURE event: GOOD or NULL sets "tortured",
          // BAD sets "dead". With no such event the default pose stays.
          if (m_Day == 19 && m_Characters[i].Character == Characters.VICTIM) {
            TimeLine _time = MonoSingleton<SaveLoadData>.Instance.HasEvent("TORTURE");
            if (_time != null) {

              Animator _animAux = _set.GetComponent<Animator>();
              switch (_time.Choice) {
              case LevelManager.eChoice.GOOD: {
                _animAux.SetBool("tortured", true);
              }
              break;

              case LevelManager.eChoice.NULL: {
                _animAux.SetBool("tortured", true);

              }
              break;

              case LevelManager.eChoice.BAD: {
                _animAux.SetBool("dead", true);

              }
              break;
              }
            }
          }
          else if (m_Day == 22 && m_Characters[i].Character == Characters.GOON2) {
            _set.GetComponent<Animator>().SetBool("checkMoney", true);
          }
          else if (m_Epilogue != -1 && m_Characters[i].Character == Characters.GOON3) {
            _set.GetComponent<Animator>().SetBool("sling", true);
          }
        }
        break;
      }
      }
      // GetComponentsInChildren lists the root's own Animator first when it has one. If two or
      // more are found the second drives the lips, otherwise the only one does.
      if (_isActive) {
        Animator[] anims = _set.GetComponentsInChildren<Animator>();
        if (anims.Length > 1)
          m_AnimatorLips[m_Characters[i].Position] = anims[1];
        else if (anims.Length == 1)
          m_AnimatorLips[m_Characters[i].Position] = anims[0];
      }
    }
  }

  /// <summary>
  /// Story input is read only when no skip cooldown is running, the black fade has finished and
  /// BlackFadeManager is not paused. The branches are tried in order: note close, option selector,
  /// timer, evidence selector, then skip. Update keeps running at timeScale 0, so the pause keys
  /// below still work.
  /// </summary>
  void Update() {
    if (!m_Cooldown && m_FinishBlackFade && !MonoSingleton<BlackFadeManager>.Instance.Pause) {
      if (!m_Pause) {
        if (activeButtonNote && MonoSingleton<InputHandlerManager>.Instance
          .GetInputAction(InputHandlerManager.eAction.CANCEL)) {
          ContinueButtonNote();
        }
        if (m_Selector2.activeSelf || m_Selector3.activeSelf) {
          if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_1)) {
            Selection(1);
          }
          else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_2)) {
            Selection(2);
          }
          else if (m_Selector3.activeSelf && MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_3)) {
            Selection(3);
          }
        }
        else if (m_Timer.gameObject.activeSelf) {
          if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_1)) {
            SelectionTimer(true);
          }
          else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_2)) {
            SelectionTimer(false);
          }
        }
        else if (m_SelectorEvidenceFlag && m_SelectorActive) {
          int selection = -1;
          if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_1)) {
            selection = 1;
          }
          else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_2)) {
            selection = 2;
          }
          else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_3)) {
            selection = 3;
          }
          else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_4)) {
            selection = 4;
          }
          else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.OPTION_5)) {
            selection = 5;
          }
          if (selection != -1) {
            for (int i = 0; i < m_Evidences.Count; i++) {
              if (m_Evidences[i] == selection) {
                SelectionEvidence(selection);
                break;
              }
            }
          }
        }
        else {
          if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.SKIP)) {
            ButtonFinalize();
          }
        }
      }
      // ESC is read even while paused, so the same key also resumes play.
      if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.ESC)) {
        ChangePauseState();
      }
      else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.MOUSE_L_CLICK) ||
              MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM)) {
        // A click or confirm advances the dialogue unless play is paused or an action key is still
        // waiting.
        if (!m_Pause && !m_Wait) {
          NextDialogue();
        }
      }
    }

    // While paused, confirm resumes and cancel opens the quit confirmation. While the confirmation
    // is open, confirm quits to the main menu and cancel closes it.
    if (m_Pause) {
      if (!ConfirmDialogue.activeSelf) {
        if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM)) {
          ChangePauseState();
        }
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL)) {
          ReturnToMainMenu();
        }
      }
      else {
        if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM)) {
          ConfirmYes();
        }
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL)) {
          ConfirmNo();
        }
      }
    }
  }

  /// <summary>
  /// Builds "{init}_{index}_{event}_{text}_" and tries every character name, the "_" + action
  /// suffix when set, then the path. The first key found wins, and the speaker's Position goes into
  /// m_TargetDialogue. For example, "CINEMATIC_8_0_3_HARRY_OPT_1". isOption -1 asks for a normal
  /// line, 0 adds "_OPT" for a prompt, and n adds "_OPT_n". When nothing is found the BAD_KEY text
  /// is returned.
  /// </summary>
  string GetText(int isOption = -1, bool activeInteraction = true) {
    string text = LanguageManager.BAD_KEY;
    string split = "_";
    string key = m_InitKey + split + m_IndexDialogue + split + m_NumEvent + split + m_NumText + split;
    string path = m_Path;
    if (isOption != -1) {
      path += split + "OPT";
      path += isOption > 0 ? split + isOption : string.Empty;
    }
    for (int i = 0; i < (int)Characters.COUNT; i++) {
      string finalKey = key + (Characters)i;
      if (m_Action != CustomerState.Action.COUNT) {
        finalKey += "_" + m_Action;
      }
      finalKey += path;
      string auxText = MonoSingleton<LanguageManager>.Instance.GetText(finalKey);
      if (!auxText.Contains(LanguageManager.BAD_KEY)) {
        text = auxText;
        bool apply = true;
        // Outside Spanish, two specific lines go to the first or second listed character instead
        // of the character named in the key.
        if (MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage() != LanguageManager.Language.SPA) {
          if (finalKey == "CINEMATIC_0_0_5_HARRY") {
            m_TargetDialogue = m_Characters[0].Position;
            apply = false;
          }
          else if (finalKey == "CINEMATIC_0_0_10_WARREN") {
            m_TargetDialogue = m_Characters[1].Position;
            apply = false;
          }
        }

        if (apply) {
          for (int j = 0; j < m_Characters.Count; j++) {
            if (m_Characters[j].Character == (Characters)i) {
              m_TargetDialogue = m_Characters[j].Position;
              break;
            }
          }
        }
        break;
      }
    }
    // Only a normal line with interactions enabled that found no key moves the scene on: it opens
    // the next interaction, or sets m_ExitCinematic when none is left, when the evidence phase was
    // closed, or when an EVIDENCE step has no evidence left.
    if (text.Contains(LanguageManager.BAD_KEY) && isOption == -1 && activeInteraction) {
      if (m_Interaction < m_Interactions.Count && !m_ExitSelectorEvidences) {
        if (m_Interactions[m_Interaction] != Interactions.EVIDENCE || m_Evidences.Count > 0) {
          switch (m_Interactions[m_Interaction]) {
          case Interactions.SELECTION: {
            // Day 15 with Torres false skips this selector: the path follows option 2, the line
            // counter moves on and the lookup repeats at once, so the returned text is that
            // branch's next line.
            if (m_Day == 15 && !MonoSingleton<SaveLoadData>.Instance.Torres) {
              m_Path += "_OPT_2";
              m_SkipActive = false;
              m_NumText++;
              text = GetText();
            }
            else {
              StartCoroutine(ActivateSelector());
            }
          }
          break;

          case Interactions.TIMER_A: {
            StartCoroutine(m_ActivateTimerCoroutine = ActivateTimer(true));
          }
          break;

          case Interactions.TIMER_B: {
            StartCoroutine(m_ActivateTimerCoroutine = ActivateTimer(false));
          }
          break;

          case Interactions.EVIDENCE: {
            // With one evidence left no selector is shown. Its "_OPT" line at text 0 is returned
            // directly, the evidence is removed and later lines follow "_OPT_1".
            if (m_Evidences.Count == 1) {
              m_Path = "_OPT";
              m_NumText = 0;
              m_Evidences.RemoveAt(0);
              text = GetText();
              m_Path = "_OPT_1";
            }
            else {
              StartCoroutine(ActivateSelectorEvidences());
            }
            // Cancels the increment below, so the EVIDENCE step stays current until the evidence
            // runs out or evidence 1 closes it.
            m_Interaction--;
          }
          break;
          }
          m_Interaction++;
        }
        else {
          m_ExitCinematic = true;
        }
      }
      else {
        m_ExitCinematic = true;
      }
    }
    return text;
  }

  /// <summary>
  /// False while a bubble is typing or a selector waits for the prompt. A click made meanwhile sets
  /// it true, which makes FadeDialogue print the rest at once instead of advancing.
  /// </summary>
  private bool m_SecondClick = true;
  /// <summary>
  /// False while FadeDialogue is typing. NewDialogue's automatic close waits for it, and
  /// QuitDialogue does nothing while it is false.
  /// </summary>
  private bool m_TextCanDisappear = true;
  /// <summary>
  /// Shows the next line, or fades out the current bubble first if one is up. Any call made while
  /// waiting, typing or before the fade has finished only sets m_SecondClick.
  /// </summary>
  public void NextDialogue() {
    if (m_SecondClick && !m_Wait && !m_FinishCinematic && m_FinishBlackFade) {
      if (!m_DialogueActive && !m_SelectorActive) {
        string text = GetText();
        while (text == lastText && text != LanguageManager.BAD_KEY) {
          m_NumText++;
          text = GetText();
        }

        lastText = text;
        if (!CheckKeys(text)) {
          // A BAD_KEY result keeps m_NextText from a selector coroutine. StartCoroutine runs that
          // coroutine up to its first yield, so the prompt and speaker its GetText(0) set are
          // shown here by NewDialogue.
          if (text != LanguageManager.BAD_KEY)
            m_NextText = text;

          if (m_ExitCinematic) {
            ExitCinematic();
          }
          else if (m_TargetDialogue != -1) {
            m_SecondClick = false;
            StartCoroutine(NewDialogue(m_NumText));
          }
        }
      }
      else if (!m_QuitDialogueActive) {
        StartCoroutine(QuitDialogue(nextDialogue: true));
      }
    }
    else {
      m_SecondClick = true;
    }
  }
  private string lastText = "";
  /// <summary>
  /// Returns true when the text is an action key, so the caller shows no bubble. Most actions set
  /// m_Wait and start WaitBetweenDialogues, which moves past the key line and continues. The note
  /// and card keys wait for ContinueButtonNote instead. Any text containing "TIME_DELAY_" gives a
  /// one-second pause.
  /// </summary>
  bool CheckKeys(string key) {
    if (key.Equals(GAME_OVER_KEY)) {
      StartCoroutine(GameOver());
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(0));

      return true;
    }
    else if (key.Equals(SHOOT_GAMEOVER_KEY)) {
      // Triggers Harry's shoot animation. ShootGameOver then plays the shot after 0.4 s and loads
      // the game-over scene.
      for (int i = 0; i < m_Characters.Count; i++) {
        if (m_Characters[i].Character == Characters.HARRY) {
          m_Characters[i].Animator.SetBool("shoot", true);
          break;
        }
      }
      m_Wait = true;
      StartCoroutine(ShootGameOver());
      return true;
    }
    else if (key.Equals(SHOOT_GAMEOVER_VINNIE_KEY)) {
      for (int i = 0; i < m_Characters.Count; i++) {
        if (m_Characters[i].Character == Characters.VINNIE_SIT) {
          m_Characters[i].Animator.SetTrigger("shootWarren");
          break;
        }
      }
      m_Wait = true;
      StartCoroutine(ShootGameOver(0.3f));
      return true;
    }
    else if (key.Equals(SHOOT_OFFENDER_KEY)) {
      StartCoroutine(ShootOffender());

      return true;
    }
    else if (key.Equals(SEND_GUN_KEY)) {
      for (int i = 0; i < m_Characters.Count; i++) {
        if (m_Characters[i].Character == Characters.VINNIE_SIT) {
          m_Characters[i].Animator.SetTrigger("sendGun");
        }
        else if (m_Characters[i].Character == Characters.WARREN) {
          m_Characters[i].Animator.SetTrigger("receive");
        }
      }
      m_Wait = true;
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(2f));
      return true;
    }
    else if (key.Equals(SEND_PHONE_KEY)) {
      for (int i = 0; i < m_Characters.Count; i++) {
        if (m_Characters[i].Character == Characters.LIZ_PARK) {
          m_Characters[i].Animator.SetTrigger("sendPhone");
        }
        else if (m_Characters[i].Character == Characters.WARREN_SIT) {
          m_Characters[i].Animator.SetTrigger("evidence");
        }
      }
      m_Wait = true;
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(1.5f));
      return true;
    }
    else if (key.Equals(SEND_EVIDENCE_KEY)) {
      for (int i = 0; i < m_Characters.Count; i++) {
        if (m_Characters[i].Character == Characters.TORRES_PARK) {
          m_Characters[i].Animator.SetTrigger("evidence");
        }
        else if (m_Characters[i].Character == Characters.WARREN_SIT) {
          m_Characters[i].Animator.SetTrigger("evidence");
        }
      }
      m_Wait = true;
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(1.5f));
      return true;
    }
    else if (key.Equals(SEND_NOTE_KEY)) {
      for (int i = 0; i < m_Characters.Count; i++) {
        if (m_Characters[i].Character == Characters.TORRES_SIT) {
          m_Characters[i].Animator.SetTrigger("sendNote");
          break;
        }
      }
      m_Wait = true;
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(1f));
      return true;
    }
    else if (key.Equals(ACTIVE_NOTE_TORRES_KEY)) {
      activeButtonNote = true;
      m_Note.gameObject.SetActive(true);
      m_Wait = true;
      return true;
    }
    else if (key.Equals(ACTIVE_CARD_KEY)) {
      activeButtonNote = true;
      m_Letter.gameObject.SetActive(true);
      m_Wait = true;
      return true;
    }
    else if (key.Equals(TORRES_READ_CARD_KEY)) {
      for (int i = 0; i < m_Characters.Count; i++) {
        if (m_Characters[i].Character == Characters.TORRES_SIT) {
          m_Characters[i].Animator.SetTrigger("read");
          break;
        }
      }
      MonoSingleton<TrophyManager>.Instance.GainTrophy(TrophyManager.eTrophy.BETRAYER);
      m_Wait = true;
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(1.5f));
      return true;
    }
    else if (key.Equals(HARRY_MUSIC_KEY)) {
      // Does not set m_Wait, but the zero-second wait still moves past the key line and continues.
      StartCoroutine(MonoSingleton<AudioManager>.Instance.CrossFadeMusic(clipAuxCrossFadeMusic, false));
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(0));
      return true;
    }
    else if (key.Equals(MICROPHONE_KEY)) {
      m_Wait = true;
      if (MonoSingleton<SaveLoadData>.Instance.Torres) {
        StartCoroutine(m_ActivateTimerCoroutine = ActivateTimer(false));
        StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(0.5f));
      }
      else {
        TimeLine _time = new TimeLine {
          EventName = MICROPHONE_KEY,
          Choice = LevelManager.eChoice.BAD,
          Action = CustomerState.Action.COUNT
        };
        MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(_time);
        StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(0));
      }
      return true;
    }
    else if (key.Equals(LOADING_GUN_KEY)) {
      m_Wait = true;
      MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.PISTOL_COCK);
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(1f));
      return true;
    }
    else if (key.Contains("TIME_DELAY_")) {
      m_Wait = true;
      StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(1f));
      return true;
    }
    return false;
  }
  /// <summary>
  /// The delay lets the shooter's animation start before the sound and the scene change.
  /// </summary>
  IEnumerator ShootGameOver(float time = 0.4f) {
    yield return new WaitForSeconds(time);
    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.SHOOT);
    StartCoroutine(GameOver());
    StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(0));
  }

  /// <summary>
  /// Fires GOON1's shoot trigger, then after 0.8333 s plays the shot, stops the crying sound and
  /// sets the CUSTOMER's "dead" flag before the dialogue continues.
  /// </summary>
  IEnumerator ShootOffender() {
    m_Wait = true;
    for (int i = 0; i < m_Characters.Count; i++) {
      if (m_Characters[i].Character == Characters.GOON1) {
        m_Characters[i].Animator.SetTrigger("shoot");
        break;
      }
    }
    yield return new WaitForSeconds(0.8333f);
    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.SHOOT);
    MonoSingleton<AudioManager>.Instance.StopCry();
    for (int i = 0; i < m_Characters.Count; i++) {
      if (m_Characters[i].Character == Characters.CUSTOMER) {
        m_Characters[i].Animator.SetBool("dead", true);
        break;
      }
    }
    StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(0));
  }

  /// <summary>
  /// WaitForSeconds counts scaled time, so a pause holds it. Afterwards it clears the dialogue
  /// flags, moves past the key line and asks for the next one.
  /// </summary>
  public IEnumerator WaitBetweenDialogues(float time) {
    yield return new WaitForSeconds(time);

    m_Wait = false;
    m_NumText++;
    m_DialogueActive = false;
    m_QuitDialogueActive = false;
    m_TargetDialogue = -1;
    m_WaitCoroutine = null;
    NextDialogue();
  }

  bool m_SkipActive;
  /// <summary>
  /// Fades in the bubble at m_TargetDialogue and types the text. In automatic text mode (index 0)
  /// it then waits 0.05 s per character, at least 1 s: 60 characters wait 3 s and 10 characters
  /// wait 1 s. It closes the bubble only if no other step moved m_NumText meanwhile and no selector
  /// opened.
  /// </summary>
  IEnumerator NewDialogue(int num) {
    m_DialogueActive = true;

    Image imgDialogue = m_CinematicContainer.m_ImagesDialogue[m_TargetDialogue];
    Text txtDialogue = m_CinematicContainer.m_TextDialogue[m_TargetDialogue];

    txtDialogue.text = m_NextText;
    DialogueManager.ResizeImage(txtDialogue, imgDialogue);

    yield return StartCoroutine(FadeDialogue(true, imgDialogue, txtDialogue, m_TargetDialogue));
    if (MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex == 0) {
      float timeDialogue = 0.05f * txtDialogue.text.Length;
      if (timeDialogue < 1)
        timeDialogue = 1;

      yield return new WaitForSeconds(timeDialogue);
      if (m_NumText == num && !m_SelectorActive) {
        while (!m_TextCanDisappear) {
          yield return null;
        }
        StartCoroutine(QuitDialogue(nextDialogue: true));
      }
    }
  }

  /// <summary>
  /// Does nothing during a skip, while text is typing or before the black fade ends. Otherwise it
  /// moves m_NumText forward before the fade-out, so the next GetText reads the following line.
  /// </summary>
  IEnumerator QuitDialogue(bool nextDialogue = true) {
    if (m_TextCanDisappear && !m_SkipActive && m_FinishBlackFade) {
      m_QuitDialogueActive = true;
      m_NumText++;

      if (m_TargetDialogue != -1) {
        Image imgDialogue = m_CinematicContainer.m_ImagesDialogue[m_TargetDialogue];
        Text txtDialogue = m_CinematicContainer.m_TextDialogue[m_TargetDialogue];
        yield return StartCoroutine(FadeDialogue(false, imgDialogue, txtDialogue));
      }

      m_DialogueActive = false;
      m_QuitDialogueActive = false;
      m_TargetDialogue = -1;
      if (nextDialogue)
        NextDialogue();
    }
  }

  /// <summary>
  /// Closes whichever note or letter canvas is open and lets the dialogue continue past the key
  /// line.
  /// </summary>
  public void ContinueButtonNote() {
    activeButtonNote = false;
    m_Note.gameObject.SetActive(false);
    m_Letter.gameObject.SetActive(false);
    StartCoroutine(m_WaitCoroutine = WaitBetweenDialogues(0));
  }
  /// <summary>
  /// m_FadeActive makes FadeDialogue calls run one after another. m_DialogueShowed is true from a
  /// fade-in until the next fade-out, and SkipDialogues waits on it.
  /// </summary>
  bool m_FadeActive;
  bool m_DialogueShowed;
  /// <summary>
  /// Clears the path and the line counter so the prompt key ends in "_OPT" and each option in
  /// "_OPT_n" at text 0. It shows the slots of the offered evidences and sizes them. Then it waits
  /// for the prompt to finish typing before fading them in.
  /// </summary>
  IEnumerator ActivateSelectorEvidences() {
    m_SelectorEvidenceFlag = true;
    m_QuitDialogueActive = true;
    m_SelectorActive = true;
    m_SecondClick = false;
    m_NumText = 0;
    m_Path = string.Empty;

    m_NextText = GetText(0);

    float maxSize = 0;
    Vector2 rectAux = new Vector2();
    for (int i = 0; i < m_Evidences.Count; i++) {
      m_SelectorEvidence[m_Evidences[i] - 1].SetActive(true);
      m_TextSelectorEvidence[m_Evidences[i] - 1].text = GetText(m_Evidences[i]);
    }

    // Forces a layout pass so the text rects report widths and heights for the new strings.
    Canvas.ForceUpdateCanvases();

    // GetText opens this selector only with two or more evidences, so index 0 exists.
    maxSize = m_TextSelectorEvidence[m_Evidences[0] - 1].rectTransform.rect.width;
    for (int i = 1; i < m_Evidences.Count; i++) {
      if (m_TextSelectorEvidence[m_Evidences[i] - 1].rectTransform.rect.width > maxSize) {
        maxSize = m_TextSelectorEvidence[m_Evidences[i] - 1].rectTransform.rect.width;
      }
    }
    // All slots share the widest text width plus padding. Each slot's height is its own text
    // height plus padding.
    rectAux.x = maxSize + SELECTOR_SIZE_X;

    float cont = 0;
    for (int i = 0; i < m_Evidences.Count; i++) {
      rectAux.y = m_TextSelectorEvidence[m_Evidences[i] - 1].rectTransform.rect.height + SELECTOR_SIZE_Y;
      m_ImageSelectorEvidence[m_Evidences[i] - 1].rectTransform.sizeDelta = rectAux;
      m_SelectorEvidence[m_Evidences[i] - 1].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -93);
      // Slots stack upward 90 units apart from y = -93: the third shown slot sits at -93 + 180 =
      // 87.
      m_SelectorEvidence[m_Evidences[i] - 1].GetComponent<RectTransform>().anchoredPosition += new Vector2(0, cont * 90f);
      cont++;
    }

    while (!m_SecondClick) {
      yield return null;
    }
    StartCoroutine(FadeSelectorEvidences(true));
  }

  /// <summary>
  /// Evidence 1 ends the evidence phase. Any choice replaces the path with "_OPT_n" and removes
  /// that number from m_Evidences. On day 25 evidence 3 also records a GOOD RECORDING event.
  /// QuitDialogue then moves m_NumText from 0 to 1, so the answer's lines start at text 1.
  /// </summary>
  public void SelectionEvidence(int numEvidence) {
    if (!m_SelectionFinish && !MonoSingleton<BlackFadeManager>.Instance.Pause) {
      if (numEvidence == 1) {
        m_ExitSelectorEvidences = true;
        m_SelectorEvidenceFlag = false;
      }
      m_SkipActive = false;
      m_SelectionFinish = true;
      m_SelectorActive = false;
      MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);
      m_Path = "_OPT_" + numEvidence;
      if (numEvidence == 3 && m_Day == 25) {
        TimeLine _time = new TimeLine {
          EventName = "RECORDING",
          Choice = LevelManager.eChoice.GOOD,
          Action = CustomerState.Action.COUNT
        };
        MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(_time);
      }
      // Called before the removal below. The fade snapshots the list before its first yield, so
      // the chosen slot fades out and is hidden together with the rest.
      StartCoroutine(FadeSelectorEvidences(false));

      for (int i = 0; i < m_Evidences.Count; i++) {
        if (m_Evidences[i] == numEvidence) {
          m_Evidences.RemoveAt(i);
          break;
        }
      }

      StartCoroutine(QuitDialogue(nextDialogue: true));
    }
  }

  /// <summary>
  /// Shows the three-option selector when GetText(3) finds a key, otherwise the two-option one. It
  /// sets the texts and the prompt, sizes the backgrounds, then waits for the prompt to finish
  /// typing before fading in.
  /// </summary>
  IEnumerator ActivateSelector() {
    m_QuitDialogueActive = true;
    m_SelectorActive = true;
    m_SecondClick = false;
    m_NextText = GetText(0);

    float maxSize = 0;
    Vector2 rectAux = new Vector2();

    string option = GetText(3);
    if (option != LanguageManager.BAD_KEY) {
      m_IsSelector3 = true;
      m_Selector3.SetActive(true);

      m_TextSelector3[0].text = GetText(1);
      m_TextSelector3[1].text = GetText(2);
      m_TextSelector3[2].text = option;

      Canvas.ForceUpdateCanvases();

      maxSize = m_TextSelector3[0].rectTransform.rect.width;
      if (m_TextSelector3[1].rectTransform.rect.width > maxSize) {
        maxSize = m_TextSelector3[1].rectTransform.rect.width;
      }
      if (m_TextSelector3[2].rectTransform.rect.width > maxSize) {
        maxSize = m_TextSelector3[2].rectTransform.rect.width;
      }
      rectAux.x = maxSize + SELECTOR_SIZE_X;

      rectAux.y = m_TextSelector3[0].rectTransform.rect.height + SELECTOR_SIZE_Y;
      m_ImageSelector3[0].rectTransform.sizeDelta = rectAux;

      rectAux.y = m_TextSelector3[1].rectTransform.rect.height + SELECTOR_SIZE_Y;
      // With five or more child images the option backgrounds are at 0, 2 and 4, which skips the
      // images between them; otherwise they are at 0, 1 and 2. The two-option selector uses 0 and
      // 2 when it has three or more images.
      m_ImageSelector3[m_ImageSelector3.Length >= 5 ? 2 : 1].rectTransform.sizeDelta = rectAux;

      rectAux.y = m_TextSelector3[2].rectTransform.rect.height + SELECTOR_SIZE_Y;
      m_ImageSelector3[m_ImageSelector3.Length >= 5 ? 4 : 2].rectTransform.sizeDelta = rectAux;
    }
    else {
      m_IsSelector3 = false;
      m_Selector2.SetActive(true);

      m_TextSelector2[0].text = GetText(1);
      m_TextSelector2[1].text = GetText(2);

      Canvas.ForceUpdateCanvases();

      maxSize = m_TextSelector2[0].rectTransform.rect.width;
      if (m_TextSelector2[1].rectTransform.rect.width > maxSize) {
        maxSize = m_TextSelector2[1].rectTransform.rect.width;
      }
      rectAux.x = maxSize + SELECTOR_SIZE_X;

      rectAux.y = m_TextSelector2[0].rectTransform.rect.height + SELECTOR_SIZE_Y;
      m_ImageSelector2[0].rectTransform.sizeDelta = rectAux;

      rectAux.y = m_TextSelector2[1].rectTransform.rect.height + SELECTOR_SIZE_Y;
      m_ImageSelector2[m_ImageSelector2.Length >= 3 ? 2 : 1].rectTransform.sizeDelta = rectAux;
    }

    while (!m_SecondClick) {
      yield return null;
    }
    StartCoroutine(FadeSelector(true));
  }

  bool m_FadeSalectorActive;
  /// <summary>
  /// Appends "_OPT_n" to the path and records the decisions some days need. Day 10: 1 is GOOD and 2
  /// is BAD. Day 15: 1 is GOOD and 2 is NULL. Day 14 reverses day 10, but only when m_Interaction
  /// is 2, which means the selector came from m_Interactions[1].
  /// </summary>
  public void Selection(int numOption) {
    if (!m_SelectionFinish && !MonoSingleton<BlackFadeManager>.Instance.Pause) {
      m_SkipActive = false;
      m_SelectionFinish = true;
      m_SelectorActive = false;
      MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);
      m_Path = m_Path + "_OPT_" + numOption;
      if (m_Day == 10) {
        switch (numOption) {
        case 1: {
          SaveDecision(LevelManager.eChoice.GOOD);
        }
        break;

        case 2: {
          SaveDecision(LevelManager.eChoice.BAD);
        }
        break;
        }
      }
      else if (m_Day == 14 && m_Interaction == 2) {
        switch (numOption) {
        case 1: {
          SaveDecision(LevelManager.eChoice.BAD);
        }
        break;

        case 2: {
          SaveDecision(LevelManager.eChoice.GOOD);
        }
        break;
        }
      }
      else if (m_Day == 15) {
        switch (numOption) {
        case 1: {
          SaveDecision(LevelManager.eChoice.GOOD);
        }
        break;

        case 2: {
          SaveDecision(LevelManager.eChoice.NULL);
        }
        break;
        }
      }

      StartCoroutine(FadeSelector(false));
      StartCoroutine(QuitDialogue(nextDialogue: true));
    }
  }

  /// <summary>
  /// Shows the two microphone texts and drains the bar from 1 to 0 over DURATION_TIMER seconds;
  /// after 0.5 s the fill is 0.75. If no key is pressed the default in chose is applied. TIMER_A
  /// passes true, TIMER_B and the MICROPHONE key pass false.
  /// </summary>
  IEnumerator ActivateTimer(bool chose) {
    m_Timer.SetActive(true);
    m_TextTimer[0].text = MonoSingleton<LanguageManager>.Instance.GetText("MICROPHONE_A");
    m_TextTimer[1].text = MonoSingleton<LanguageManager>.Instance.GetText("MICROPHONE_B");

    yield return StartCoroutine(FadeTimer(true));
    float time = 0;
    while (time < DURATION_TIMER) {
      time += Time.deltaTime;
      m_TimeBar.fillAmount = 1 - (time / DURATION_TIMER);
      yield return null;
    }
    SelectionTimer(chose);
  }

  /// <summary>
  /// Records a MICROPHONE event, GOOD for true and BAD for false, and a true answer also triggers
  /// Warren's "receive" animation. It does not move the dialogue on; the wait started by the
  /// MICROPHONE key does that.
  /// </summary>
  public void SelectionTimer(bool selection) {
    if (!m_SelectionFinish && !MonoSingleton<BlackFadeManager>.Instance.Pause) {
      m_SelectionFinish = true;
      MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.DIGITAL_BUTTON);
      StopCoroutine(m_ActivateTimerCoroutine);

      if (selection) {
        for (int i = 0; i < m_Characters.Count; i++) {
          if (m_Characters[i].Character == Characters.WARREN) {
            m_Characters[i].Animator.SetTrigger("receive");
          }
        }
      }
      TimeLine _time = new TimeLine {
        EventName = MICROPHONE_KEY,
        Choice = (selection ? LevelManager.eChoice.GOOD : LevelManager.eChoice.BAD),
        Action = CustomerState.Action.COUNT
      };
      MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(_time);
      StartCoroutine(FadeTimer(false));
    }
  }

  /// <summary>
  /// Starts the 0.2 s cooldown on every accepted press, even one that does not skip. A skip is
  /// refused while a selector is open or a skip is already running. A pending action wait is
  /// stopped without its line increment.
  /// </summary>
  public void ButtonFinalize() {
    if (!m_Cooldown && !m_Pause && !MonoSingleton<BlackFadeManager>.Instance.Pause && !loadingNC) {
      StartCoroutine(WaitCooldown());

      if (!m_SelectorActive && !m_SkipActive) {
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
        if (m_WaitCoroutine != null) {
          StopCoroutine(m_WaitCoroutine);
          m_Wait = false;
          m_DialogueActive = false;
          m_QuitDialogueActive = false;
          m_TargetDialogue = -1;
        }
        StartCoroutine(SkipDialogues());
      }
    }
  }

  /// <summary>
  /// Forces typing to complete and fades out any bubble still shown. It then moves the line counter
  /// until no key exists or a selector opens, passing over other action keys. Interactions run
  /// during this scan only in the single-evidence case, but game-over keys still run. The final
  /// NextDialogue opens the interaction or the exit.
  /// </summary>
  IEnumerator SkipDialogues() {
    MonoSingleton<AudioManager>.Instance.StopCry();
    m_SkipActive = true;
    while (m_DialogueShowed) {
      m_TextCanDisappear = true;
      m_SecondClick = true;
      if (!m_FadeActive && m_DialogueShowed && m_TargetDialogue != -1) {
        Image imgDialogue = m_CinematicContainer.m_ImagesDialogue[m_TargetDialogue];
        Text txtDialogue = m_CinematicContainer.m_TextDialogue[m_TargetDialogue];
        yield return StartCoroutine(FadeDialogue(false, imgDialogue, txtDialogue));
        m_DialogueActive = false;
      }
      yield return null;
    }
    string text = string.Empty;
    while (!text.Contains(LanguageManager.BAD_KEY) && !m_SelectorActive) {
      m_NumText++;
      text = GetText(activeInteraction: (m_Interactions.Count == 1 && m_Interactions[0] == Interactions.EVIDENCE && m_Evidences.Count == 1));
      if (text == GAME_OVER_KEY || text == SHOOT_GAMEOVER_KEY
        || text == SHOOT_GAMEOVER_VINNIE_KEY) {
        CheckKeys(text);
        break;
      }
    }
    NextDialogue();
  }

  bool exitFlag;
  /// <summary>
  /// Chooses where to go, first match wins: epilogue scene, warehouse, police lineup after day 22's
  /// event 2, follow-up cinematic, game-over scene, summary, then the in-game scene. exitFlag makes
  /// later calls do nothing until LoadNewCinematic clears it.
  /// </summary>
  void ExitCinematic() {
    bool _isTutorial = false;
    if (m_Day == 22 && m_NumEvent == 2) {
      _isTutorial = true;
    }

    bool _isNewCinematic = false;
    // A follow-up is loaded only from event 0, so it cannot chain again. On day 18 it also needs
    // Liz true, unless in an epilogue.
    if (m_ScriptableCinematic != null && m_ScriptableCinematic.m_Cinematic.OtherCinematic && m_NumEvent == 0) {
      if (m_Day != 18 || MonoSingleton<SaveLoadData>.Instance.Liz || m_Epilogue != -1) {
        _isNewCinematic = true;
      }
    }

    if (!exitFlag) {
      if (!m_IsTesting || _isTutorial || _isNewCinematic) {
        exitFlag = true;
        MonoSingleton<AudioManager>.Instance.StopEnvironment();
        if (m_Epilogue != -1 && !_isNewCinematic) {
          MonoSingleton<LoadManager>.Instance.Final = m_Epilogue;
          MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.EPILOGUE, true);
        }
        else if (m_GoToEnd)
          MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.WAREHOUSE, true);
        else if (_isTutorial)
          MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.POLICE_LINEUP, true);
        else if (_isNewCinematic)
          StartCoroutine(LoadNewCinematic());
        else if (m_GameOver != eGameOver.NONE) {
          StartCoroutine(GameOver());
        }
        else if (MonoSingleton<LoadManager>.Instance.CinematicToSummary) {
          MonoSingleton<LoadManager>.Instance.CinematicToSummary = false;
          MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.SUMMARY, true);
        }
        else
          MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.INGAME, true);
      }
    }
  }

  bool loadingNC = false;
  /// <summary>
  /// Fades to black and replaces the scene with the "_C" asset (or the epilogue's "_B"), moving
  /// keys to event 2. It rebuilds the container, evidences and cast, then fades back in under a
  /// header text. loadingNC blocks skip presses until the first line is requested.
  /// </summary>
  IEnumerator LoadNewCinematic() {
    m_ExitCinematic = false;
    m_Wait = true;
    FinishBlackFade = false;
    exitFlag = false;
    m_SkipActive = false;
    loadingNC = true;
    yield return MonoSingleton<BlackFadeManager>.Instance.FadeBlack(fadeIn: true);

    m_NumEvent += 2;
    m_NumText = 0;
    m_Interaction = 0;

    m_Characters.Clear();
    Destroy(m_CinematicContainer.gameObject);

    if (m_Epilogue != -1) {
      m_ScriptableCinematic = Resources.Load("Cinematics/CINEMATIC_EPILOGUE_" + m_Epilogue + "_B") as ScriptableObjectCinematic;
    }
    else {
      m_ScriptableCinematic = Resources.Load("Cinematics/CINEMATIC_" +
            m_Day + "_C") as ScriptableObjectCinematic;
    }
    m_CinematicContainer = LoadScene().GetComponent<CinematicContainer>();

    m_CinematicContainer.Init();

    LoadEvidences();
    LoadCharacters();
    // CINEMATIC_25_C keeps the music already playing.
    if (m_ScriptableCinematic.name != "CINEMATIC_25_C") {
      AudioManager.Music newMusic =
          (AudioManager.Music)System.Enum.Parse(typeof(AudioManager.Music),
          "CINEMATIC_" + m_ScriptableCinematic.m_Cinematic.Song);
      MonoSingleton<AudioManager>.Instance.LoadNewSong(newMusic);
      MonoSingleton<AudioManager>.Instance.PlayMusic(false);
    }

    if (m_Epilogue != -1) {
      yield return MonoSingleton<BlackFadeManager>.Instance.FadeBlack(fadeIn: false,
         key: "EPILOGUE_HEADER_" + m_Epilogue + "_B");
    }
    else {
      yield return MonoSingleton<BlackFadeManager>.Instance.FadeBlack(fadeIn: false,
       key: "CINEMATIC_HEADER_" + m_Day + "_C");
    }
    yield return MonoSingleton<LoadManager>.Instance.Delay05;

    m_Wait = false;
    FinishBlackFade = true;
    yield return MonoSingleton<LoadManager>.Instance.Delay05;
    loadingNC = false;
    NextDialogue();
  }

  /// <summary>
  /// Sets exitFlag first so a later ExitCinematic cannot load another scene, then waits one frame
  /// before loading the game-over scene.
  /// </summary>
  IEnumerator GameOver() {
    exitFlag = true;
    yield return null;
    MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.GAME_OVER, true);
  }

  bool m_FadeTimerActive;
  bool isSelectorActive2;
  bool isSelectorActive3;
  /// <summary>
  /// The parameter hides the field of the same name. Fade-outs pass no slot, so they skip voice and
  /// lips. Each call waits for any running fade, then animates alpha over 0.2 s; a click jumps a
  /// fade-in to full at once.
  /// </summary>
  IEnumerator FadeDialogue(bool fadeIn, Image image, Text text, int m_TargetDialogue = -1) {
    while (m_FadeActive) {
      yield return null;
    }
    m_FadeActive = true;

    m_DialogueShowed = fadeIn ? true : false;
    string textAux = string.Empty;
    if (fadeIn) {
      m_TextCanDisappear = false;
      textAux = text.text;
      text.text = string.Empty;
    }

    float time = 0;
    float alpha = 0;
    while (time < 0.2f) {
      time += Time.deltaTime;
      if (m_SecondClick && fadeIn) {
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

    // The voice comes from the first character whose Position matches the slot. Warren's voice is
    // used when no character matches.
    AudioManager.Conversation voice = AudioManager.Conversation.WARREN;
    if (m_TargetDialogue != -1) {
      int auxPos = 0;
      for (int i = 0; i < m_Characters.Count; i++) {
        if (m_Characters[i].Position == m_TargetDialogue) {
          auxPos = (int)m_Characters[i].Character;
          break;
        }
      }

      switch ((Characters)auxPos) {
      case Characters.WARREN:
      case Characters.WARREN_SIT:
      case Characters.WARREN_CONSULTING:
      case Characters.WARREN_DOOR:
        voice = AudioManager.Conversation.WARREN;
        break;
      case Characters.HARRY:
        voice = AudioManager.Conversation.MALE_0;
        break;
      case Characters.DONNIE:
        voice = AudioManager.Conversation.DONNIE;
        break;
      case Characters.LIZ:
      case Characters.LIZ_PARK:
      case Characters.LIZ_BAR:
      case Characters.LIZ_DOOR:
      case Characters.LIZ_ADAM:
        voice = AudioManager.Conversation.FEMALE_1;
        break;
      case Characters.ADAM:
        voice = AudioManager.Conversation.FEMALE_2;
        break;
      case Characters.VINNIE:
      case Characters.VINNIE_SIT:
        voice = AudioManager.Conversation.MALE_2;
        break;
      case Characters.TORRES:
      case Characters.TORRES_PARK:
      case Characters.TORRES_SIT:
      case Characters.DEALER:
      case Characters.CUSTOMER:
        voice = AudioManager.Conversation.MALE_0;
        break;
      case Characters.DOCTOR:
      case Characters.GOON1:
      case Characters.CAR:
      case Characters.VICTIM:
      case Characters.GOON3:
        voice = AudioManager.Conversation.MALE_1;
        break;
      case Characters.GOON2:
      case Characters.COP:
      case Characters.MARKO:
        voice = AudioManager.Conversation.MALE_2;
        break;
      }
    }
    if (fadeIn) {
      if (m_TargetDialogue == -1) {
        Debug.LogError("Character not defined");
      }
      if (m_AnimatorLips[m_TargetDialogue] != null) {
        m_AnimatorLips[m_TargetDialogue].SetBool("speak", true);
      }
    }
    // Types one character every 0.01 s and plays a voice blip for each one that is not a space or
    // punctuation. A click prints the rest at once.
    if (fadeIn) {
      for (int i = 0; i < textAux.Length; i++) {
        if (!m_SecondClick) {
          text.text += textAux[i];
          if (textAux[i] != ' ' && textAux[i] != '.' && textAux[i] != ',' && textAux[i] != '\n' && textAux[i] != ':' && textAux[i] != ';' && textAux[i] != '?' && textAux[i] != '¿' && textAux[i] != '!' && textAux[i] != '¡' && textAux[i] != '"' && textAux[i] != '\'' && textAux[i] != '(' && textAux[i] != ')' && textAux[i] != '[' && textAux[i] != ']') {
            MonoSingleton<AudioManager>.Instance.PlayConversation(voice);
          }
        }
        else {
          text.text = textAux;
          break;
        }
        yield return new WaitForSeconds(0.01f);
      }

      if (m_AnimatorLips[m_TargetDialogue] != null) {
        m_AnimatorLips[m_TargetDialogue].SetBool("speak", false);
      }
      // Setting these true marks typing as done, so the next click closes the bubble and waiting
      // selectors may fade in.
      m_SecondClick = true;
      m_TextCanDisappear = true;
    }
    m_FadeActive = false;
  }

  /// <summary>
  /// Copies the evidence list before waiting, so removals made after it starts do not change which
  /// slots are faded. m_FadeSalectorActive is shared with FadeSelector, so the two fades never
  /// overlap.
  /// </summary>
  IEnumerator FadeSelectorEvidences(bool fadeIn) {
    List<int> evidencesAux = new List<int>();
    for (int i = 0; i < m_Evidences.Count; i++) {
      evidencesAux.Add(m_Evidences[i]);
    }
    while (m_FadeSalectorActive) {
      yield return null;
    }
    m_FadeSalectorActive = true;

    float time = 0;
    float alpha = 0;
    while (time < 0.2f) {
      time += Time.deltaTime;

      alpha = fadeIn ? time / 0.2f : 1 - time / 0.2f;
      for (int j = 0; j < evidencesAux.Count; j++) {
        Color evidenceColor = m_TextSelectorEvidence[evidencesAux[j] - 1].color;
        evidenceColor.a = alpha;
        m_TextSelectorEvidence[evidencesAux[j] - 1].color = evidenceColor;
        evidenceColor = m_ImageSelectorEvidence[evidencesAux[j] - 1].color;
        evidenceColor.a = alpha;
        m_ImageSelectorEvidence[evidencesAux[j] - 1].color = evidenceColor;
      }
      yield return null;
    }
    // A fade-out re-enables choices and hides the slots; a fade-in only enables their buttons.
    if (!fadeIn) {
      m_SelectionFinish = false;
      for (int i = 0; i < evidencesAux.Count; i++) {
        m_ButtonSelectorEvidence[evidencesAux[i] - 1].interactable = false;
        m_SelectorEvidence[evidencesAux[i] - 1].SetActive(false);
      }
    }
    else {
      for (int i = 0; i < evidencesAux.Count; i++) {
        m_ButtonSelectorEvidence[evidencesAux[i] - 1].interactable = true;
      }
    }
    m_FadeSalectorActive = false;
  }

  /// <summary>
  /// Animates the alpha of every text and image of the active selector over 0.2 s. Buttons are
  /// enabled after a fade-in; after a fade-out the selector is hidden and m_SelectionFinish is
  /// cleared.
  /// </summary>
  IEnumerator FadeSelector(bool fadeIn) {
    while (m_FadeSalectorActive) {
      yield return null;
    }
    m_FadeSalectorActive = true;

    float time = 0;
    float alpha = 0;
    while (time < 0.2f) {
      time += Time.deltaTime;

      alpha = fadeIn ? time / 0.2f : 1 - time / 0.2f;
      if (m_IsSelector3) {
        for (int i = 0; i < m_TextSelector3.Length; i++) {
          Color colorAux = m_TextSelector3[i].color;
          colorAux.a = alpha;
          m_TextSelector3[i].color = colorAux;
        }
        for (int i = 0; i < m_ImageSelector3.Length; i++) {
          Color colorAux = m_ImageSelector3[i].color;
          colorAux.a = alpha;
          m_ImageSelector3[i].color = colorAux;
        }
      }
      else {
        for (int i = 0; i < m_TextSelector2.Length; i++) {
          Color colorAux = m_TextSelector2[i].color;
          colorAux.a = alpha;
          m_TextSelector2[i].color = colorAux;
        }
        for (int i = 0; i < m_ImageSelector2.Length; i++) {
          Color colorAux = m_ImageSelector2[i].color;
          colorAux.a = alpha;
          m_ImageSelector2[i].color = colorAux;
        }
      }
      yield return null;
    }

    if (m_IsSelector3) {
      if (!fadeIn) {
        m_SelectionFinish = false;
        m_Selector3.SetActive(false);
        for (int i = 0; i < m_Buttonselector3.Length; i++) {
          m_Buttonselector3[i].interactable = false;
        }
      }
      else {
        for (int i = 0; i < m_Buttonselector3.Length; i++) {
          m_Buttonselector3[i].interactable = true;
        }
      }
    }
    else {
      if (!fadeIn) {
        m_SelectionFinish = false;
        m_Selector2.SetActive(false);
        for (int i = 0; i < m_Buttonselector2.Length; i++) {
          m_Buttonselector2[i].interactable = false;
        }
      }
      else {
        for (int i = 0; i < m_Buttonselector2.Length; i++) {
          m_Buttonselector2[i].interactable = true;
        }
      }
    }
    m_FadeSalectorActive = false;
  }

  /// <summary>
  /// Same 0.2 s alpha fade for the timer widgets. A fade-out hides the timer and allows choices
  /// again.
  /// </summary>
  IEnumerator FadeTimer(bool fadeIn) {
    while (m_FadeTimerActive) {
      yield return null;
    }
    m_FadeTimerActive = true;

    float time = 0;
    float alpha = 0;
    while (time < 0.2f) {
      time += Time.deltaTime;

      alpha = fadeIn ? time / 0.2f : 1 - time / 0.2f;
      for (int i = 0; i < m_TextTimer.Length; i++) {
        Color colorAux = m_TextTimer[i].color;
        colorAux.a = alpha;
        m_TextTimer[i].color = colorAux;
      }
      for (int i = 0; i < m_ImageTimer.Length; i++) {
        Color colorAux = m_ImageTimer[i].color;
        colorAux.a = alpha;
        m_ImageTimer[i].color = colorAux;
      }
      yield return null;
    }

    if (!fadeIn) {
      m_SelectionFinish = false;
      m_Timer.SetActive(false);
    }
    m_FadeTimerActive = false;
  }

  /// <summary>
  /// Records the choice under "CINEMATIC_" + dialogue index. For example, day 15 writes
  /// CINEMATIC_15, which LoadEvidences reads on day 25.
  /// </summary>
  private void SaveDecision(LevelManager.eChoice choice) {
    TimeLine _time = new TimeLine {
      EventName = "CINEMATIC_" + m_IndexDialogue,
      Choice = choice,
      Action = CustomerState.Action.COUNT
    };
    MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.Add(_time);
  }

  /// <summary>
  /// Uses realtimeSinceStartup, so the 0.2 s cooldown ends even when timeScale is 0.
  /// </summary>
  IEnumerator WaitCooldown() {
    m_Cooldown = true;
    float start = Time.realtimeSinceStartup;
    while (Time.realtimeSinceStartup < start + 0.2f) {
      yield return null;
    }
    m_Cooldown = false;
  }
  /// <summary>
  /// Ignored while the quit confirmation is open. Pausing sets timeScale to 0, which freezes
  /// WaitForSeconds and deltaTime fades. It disables the finalize button and any option buttons
  /// that were interactable, and remembers which selector they were on so resuming re-enables the
  /// same buttons.
  /// </summary>
  public void ChangePauseState() {
    if (!ConfirmDialogue.activeSelf) {
      if (m_Pause) {
        Time.timeScale = 1.0f;
        ButtonPauseMobile.interactable = true;
        if (isSelectorActive3) {
          isSelectorActive3 = false;
          for (int i = 0; i < m_Buttonselector3.Length; i++) {
            m_Buttonselector3[i].interactable = true;
          }
        }
        if (isSelectorActive2) {
          isSelectorActive2 = false;
          for (int i = 0; i < m_Buttonselector2.Length; i++) {
            m_Buttonselector2[i].interactable = true;
          }
        }
        m_FinalizeButton.interactable = true;
        canvasPause.gameObject.SetActive(false);
        m_Pause = false;
      }
      else if (!m_Pause) {
        Time.timeScale = 0;
        ButtonPauseMobile.interactable = false;

        // Only the first button is checked to tell whether that selector was live.
        if (m_Buttonselector3[0].interactable) {
          isSelectorActive3 = true;
          for (int i = 0; i < m_Buttonselector3.Length; i++) {
            m_Buttonselector3[i].interactable = false;
          }
        }
        if (m_Buttonselector2[0].interactable) {
          isSelectorActive2 = true;
          for (int i = 0; i < m_Buttonselector2.Length; i++) {
            m_Buttonselector2[i].interactable = false;
          }
        }
        m_FinalizeButton.interactable = false;
        canvasPause.gameObject.SetActive(true);
        m_Pause = true;
      }
    }
  }

  public GameObject ConfirmDialogue;

  public void ReturnToMainMenu() {
    ConfirmDialogue.SetActive(true);
  }

  public void ConfirmYes() {
    MonoSingleton<AudioManager>.Instance.StopEnvironment();
    MonoSingleton<AudioManager>.Instance.StopCry();
    MonoSingleton<LevelManager>.Instance.GoToMainMenu();
  }

  public void ConfirmNo() {
    ConfirmDialogue.SetActive(false);
  }

  /// <summary>
  /// Position is the slot index into the container's bubble arrays and m_AnimatorLips. Animator is
  /// the root Animator that CheckKeys and SelectionTimer trigger.
  /// </summary>
  class CharactersPositions {
    Characters m_Character = Characters.WARREN;
    int m_Position;
    Animator m_Animator = null;

    public Characters Character {
      get { return m_Character; }
      set { m_Character = value; }
    }
    public int Position {
      get { return m_Position; }
      set { m_Position = value; }
    }
    public Animator Animator {
      get { return m_Animator; }
      set { m_Animator = value; }
    }
  }

  /// <summary>
  /// Which save flag decides a day's alternate branch in Start; NULL means the day has none.
  /// </summary>
  public enum DualKind {
    DEALER = 0,
    TORRES = 1,
    LIZ = 2,
    NULL = 3
  }
}
