/*
 * Shows queued speech bubbles one at a time. RequestDialogueUI adds a request, by localization
 * key, to either the ordered queue or the assistant queue. CheckUIRequest opens the next request
 * whenever no bubble is open and no wait is pending. ActiveDialogueUI sizes the bubble, Fade fades
 * it in, and AppearText types it out with voice blips. Closing fades the bubble out, and the end
 * of that fade calls CheckUIRequest again, which moves the queue forward. CheckKeys turns texts
 * that are command markers into game actions instead of bubbles, and the later coroutines build
 * numbered key runs, queue each line that exists and wait for them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System;

/// <summary>
/// Derives from MonoSingleton, the same base whose Instance property this class uses to reach every
/// other manager. The queue, fade, reveal and close code all share the private flags below. Any
/// change to when one flag is set or cleared therefore changes when bubbles may open or close on
/// every other path.
/// </summary>
public class DialogueManager : MonoSingleton<DialogueManager>
{
    #region Constants

    /// <summary>
    /// AUTOMATIC has the value 0, which matches the saved text mode index that ActiveDialogueUI
    /// tests before it starts the auto-dismiss timer. MANUAL (1) starts no timer, so the bubble
    /// only closes through DeactiveCurrentDialogueUI.
    /// </summary>
    public enum eTextModes { AUTOMATIC = 0, MANUAL };
    /// <summary>
    /// Chooses the bubble panel for a request. ASSISTANT requests go to the separate assistant
    /// queue. ASSISTANT_IN_ORDER uses the same panel but waits its turn in the main queue. No panel
    /// switch has a case for NONE.
    /// </summary>
    public enum DialogueActive { NONE, CUSTOMER_ALONE_LEFT, CUSTOMER_RIGHT, ASSISTANT, ASSISTANT_IN_ORDER, PLAYER, COUPLE_LEFT, COUPLE_RIGHT, THOUGHT };

    /// <summary>
    /// Request of a dialogue waiting to be shown
    /// </summary>
    public struct DialogueUIRequest
    {
        /// <summary>
        /// Panel the bubble opens in. RequestDialogueUI may replace it for one special key, but the
        /// queue is still chosen from the caller's value.
        /// </summary>
        public DialogueActive dialogueActive;
        /// <summary>
        /// Localization key. Its text is looked up only when the request reaches the head of its
        /// queue, and FaceListener reads speaker names out of it.
        /// </summary>
        public string key;
        /// <summary>
        /// Amount text that CheckUIRequest places into a bribery message. RequestDialogueUI stores
        /// "-1" when the caller gives none.
        /// </summary>
        public string money;
    }

    /// <summary>
    /// Padding that ResizeImage adds to the measured text when it sizes the bubble image: the full
    /// value on the width, and 1.0 or 1.75 times it on the height.
    /// </summary>
    private const float MARGIN_DIALOGUE_UI = 100.0f;

    private const float MARGIN_DIALOGUE_QUEUE = 22.0f;

    /// <summary>
    /// Seconds of auto-dismiss time per character for lines longer than NUM_CHAR_SHORT; shorter
    /// lines use TIME_EXIST_SHORT_DIALOGUE_FOR_CHAR instead. WaitDisappearDialogueUI adds TIME_FADE
    /// and EXTRA_TIME_DIALOGUE to the product.
    /// </summary>
    public const float TIME_EXIST_DIALOGUE_FOR_CHAR = 0.05f;

    public const float TIME_EXIST_SHORT_DIALOGUE_FOR_CHAR = 0.045f;

    /// <summary>
    /// Length at which WaitDisappearDialogueUI switches to the longer per-character time. The test
    /// is strictly greater, so a line of exactly 40 characters still counts as short.
    /// </summary>
    public const float NUM_CHAR_SHORT = 40;

    /// <summary>
    /// Target interval between revealed characters in AppearText. When a frame lasts longer than
    /// this, AppearText shows several characters before it waits again.
    /// </summary>
    public const float WAIT_TIME_APPEAR_NEXT_CHAR = 0.01f;

    /// <summary>
    /// Fixed seconds added to every auto-dismiss timer on top of the per-character time and one
    /// fade.
    /// </summary>
    public const float EXTRA_TIME_DIALOGUE = 1.0f;

    /// <summary>
    /// Length of each fade in seconds. It is also the shortest pause a command asks of
    /// WaitBetweenDialogues.
    /// </summary>
    public const float TIME_FADE = 0.2f;

    /// <summary>
    /// Multiplied by the screen's width-to-height ratio to give the widest line ResizeImage allows.
    /// For example, 1920x1080 gives 1.778 × 400, about 711 units.
    /// </summary>
    private const float SCREEN_PERCENTAGE_SIZE_DIALOGUE = 400;

    /// <summary>
    /// Command markers: when a dialogue's localized text matches one, CheckKeys runs an action
    /// instead of showing text. WAIT_KEY, MONEY_KEY, PHOTO_KEY and CARD_KEY match anywhere in the
    /// text. The other command markers must equal the whole text.
    /// </summary>
    public const string WAIT_KEY = "TIME_DELAY_";

    /// <summary>
    /// CheckUIRequest looks for this anywhere in the localized text. On a match it rebuilds the
    /// text from the MONEY_BRIBERY_BEFORE and MONEY_BRIBERY_AFTER strings with the request's money
    /// between them.
    /// </summary>
    public const string MONEY_BRIBERY_KEY = "MONEY_BRIBERY";

    public const string MONEY_KEY = "MONEY_";

    public const string GHOST_KEY = "GHOST";

    /// <summary>
    /// Inside a money command, this selects the other GetBribery flag and DeliverItem mode.
    /// SendMoney strips it before it parses the amount.
    /// </summary>
    public const string CLIP_KEY = "CLIP_";

    public const string PHOTO_KEY = "PHOTO";

    public const string SEND_LETTER_KEY = "SEND_LETTER";

    public const string RETURN_LETTER_KEY = "RETURN_LETTER";

    /// <summary>
    /// Start of card commands. SendCard strips "CARD_" and compares what remains with the note keys
    /// that follow.
    /// </summary>
    public const string CARD_KEY = "CARD";

    public const string WHORE_1_KEY = "WHORE1";

    public const string WHORE_2_KEY = "WHORE2";

    public const string WHORE_3_KEY = "WHORE3";

    public const string PHONE_NUMBER_KEY = "PHONENUMBER";

    public const string RECORDING_KEY = "RECORDING";

    public const string DEALER_KEY = "DEALER";

    public const string PSYCHIATRIST_KEY = "PSYCHIATRIST";

    public const string HEADACHE_KEY = "HEADACHE";

    public const string TUTORIAL_KEY = "TUTORIAL_PAUSE";

    /// <summary>
    /// Speaker names used to build and test dialogue keys. For a PLAYER request whose key contains
    /// ASSISTANT_KEY, CheckUIRequest also raises the earphone animation.
    /// </summary>
    public const string ASSISTANT_KEY = "DONNIE";

    public const string PLAYER_KEY = "WARREN";

    public const string BOSS_KEY = "HARRY";

    /// <summary>
    /// CUSTOMER_KEY and EXTRA_CUSTOMER_KEY name the two members of a customer pair in generated
    /// keys. FaceListener compares them with the speaker fields of a key.
    /// </summary>
    public const string CUSTOMER_KEY = "CUSTOMER";

    public const string EXTRA_CUSTOMER_KEY = "CUSTOMER1";

    public const string CUSTOMERGROUP = "CUSTOMERGROUP";

    public const string APPEAR_STABBER_KEY = "APPEAR_STABBER";

    public const string STAB_KEY = "STAB";

    public const string GUNFIRE_ACTION_KEY = "GUNFIRE_ACTION";

    public const string GUNFIRE_ENTER_LIZ_KEY = "GUNFIRE_ENTER_LIZ";

    public const string GUNFIRE_NOT_ENTER_LIZ_KEY = "GUNFIRE_NOT_ENTER_LIZ";

    public const string STOP_DIALOGUES_KEY = "STOP_DIALOGUES";

    public const string SHOOT_KEY = "SHOOT";

    public const string AIM_GUN_KEY = "AIM_GUN";

    public const string FLIP_KEY = "FLIP";

    public const string HOUND_LIZ_KEY = "HOUND_LIZ";

    public const string RETURN_PHOTO_KEY = "RETURN_PICTURE";

    /// <summary>
    /// Joins the parts of every generated key. FaceListener, AssistantReferenceKeyDialogue and
    /// AssistantElection split keys on this same character and read parts by position, so the
    /// layout of base keys matters.
    /// </summary>
    public const string SEPARATOR = "_";

    public const string IN = "IN";

    public const string OUT = "OUT";

    public const string ASK = "ASK";

    /// <summary>
    /// Marks option keys. The prompt lives at &lt;key&gt;_OPT and each choice at &lt;key&gt;_OPT_1,
    /// &lt;key&gt;_OPT_2 and so on, counted until one is missing.
    /// </summary>
    public const string OPT = "OPT";

    #endregion Constants


    #region Variables

    /// <summary>
    /// Object of the note image.
    /// </summary>
    public Image m_Note;

    /// <summary>
    /// Object of the note 2 image.
    /// </summary>
    public Image m_Note2;

    /// <summary>
    /// Object of VIP 1 note image.
    /// </summary>
    public Image m_NoteVIP1;

    /// <summary>
    /// Object of VIP 2 note image.
    /// </summary>
    public Image m_NoteVIP2;

    /// <summary>
    /// Object of VIP 3 note image.
    /// </summary>
    public Image m_NoteVIP3;

    /// <summary>
    /// Object of dealer note image.
    /// </summary>
    public Image m_NoteDealer;

    /// <summary>
    /// Object of phone note image.
    /// </summary>
    public Image m_NotePhoneNumber;

    /// <summary>
    /// Object of psychiatrist note image.
    /// </summary>
    public Image m_PsychiatristCard;

    /// <summary>
    /// Object of record note image.
    /// </summary>
    public Image m_Recording;

    /// <summary>
    /// Dialogue Manager flag for click.
    /// </summary>
    private bool m_SecondClickQuitDialogue;

    /// <summary>
    /// Dialogue Manager flag It appears.
    /// </summary>
    private bool m_AppearTextActive;

    /// <summary>
    /// Dialogues Manager Number of busy jobs to go out
    /// </summary>
    private int m_NumDialoguesBusy;

    /// <summary>
    /// Dialogue Manager customer canvas image.
    /// </summary>
    private Image m_ImageCanvasCustomer;

    /// <summary>
    /// Dialogue Manager player canvas image.
    /// </summary>
    private Image m_ImageCanvasPlayer;

    /// <summary>
    /// Dialogue Manager thinking canvas image.
    /// </summary>
    private Image m_ImageCanvasThought;

    /// <summary>
    /// Dialogue Manager assistant canvas image
    /// </summary>
    private Image m_ImageCanvasAssistant;

    /// <summary>
    /// Dialogue Manager donnie canvasimage
    /// </summary>
    private Image[] m_ImageCanvasAssistantDonie;

    /// <summary>
    /// Dialogue Manager custome canvas image INTERROGATORY
    /// </summary>
    private Image m_ImageCanvasRight;

    /// <summary>
    /// Dialogue Manager custome canvas image FIGHT
    /// </summary>
    private Image m_ImageCanvasLeftFight;

    /// <summary>
    /// Dialogue Manager customer canvas text.
    /// </summary>
    private Text m_TextCanvasCustomer;

    /// <summary>
    /// Dialogue Manager Player canvas text.
    /// </summary>
    private Text m_TextCanvasPlayer;

    /// <summary>
    /// Dialogue Manager thinking canvas text.
    /// </summary>
    private Text m_TextCanvasThought;

    /// <summary>
    ///  Dialogue Manager assistant canvas text
    /// </summary>
    private Text m_TextCanvasAssistant;

    /// <summary>
    /// Dialogue Manager custome canvas text Right
    /// </summary>
    private Text m_TextCanvasRight;

    /// <summary>
    /// Dialogue Manager custome canvas text Left in fight
    /// </summary>
    private Text m_TextCanvasLeftFight;

    /// <summary>
    /// Flag if donnie is activated
    /// </summary>
    private bool m_FlagDonieActive;

    /// <summary>
    /// Enumerate for tell when a dialgueUI is active
    /// </summary>
    private DialogueActive m_DialogueActive;

    /// <summary>
    /// Is dialogue ui opened
    /// </summary>
    private bool m_IsActiveDialogueUI;

    /// <summary>
    /// Flag for pause events in the tutorial
    /// </summary>
    private bool m_PauseTutorial;

    /// <summary>
    /// it's waiting
    /// </summary>
    private bool m_Wait;

    /// <summary>
    /// Loaded in Start only when the current level's day id is 29, and cross-faded in by the
    /// AIM_GUN command. On other days it stays null.
    /// </summary>
    private AudioClip clipAuxCrossFadeMusic;

    /// <summary>
    /// Base key of the last end-of-day assistant run, set by InitEndAssistantDialogue.
    /// AssistantElection appends indices and option numbers to it, so it must be set before a
    /// choice is handled.
    /// </summary>
    private string lastKey = string.Empty;

    /// <summary>
    /// Player-first option key at the index where the last assistant run ended. AssistantElection
    /// reads its fourth underscore-separated part as that index.
    /// </summary>
    private string keyoptSelected = string.Empty;

    #endregion Variables


    #region UpdateFunctions
    /// <summary>
    /// Plain stored counter; nothing in this class reads or changes it apart from this property.
    /// </summary>
    public int NumDialoguesBusy
    {
        get { return m_NumDialoguesBusy; }
        set
        {
            m_NumDialoguesBusy = value;
        }
    }

    /// <summary>
    /// List for request dialogues ui
    /// </summary>
    private List<DialogueUIRequest> m_DialogueUIRequest = new List<DialogueUIRequest>();

    /// <summary>
    /// List for request donnie dialogues
    /// </summary>
    private List<DialogueUIRequest> m_DialogueUIRequestDonnie = new List<DialogueUIRequest>();

    /// <summary>
    /// Returns the live assistant queue list itself, so callers can read its count or change it
    /// directly.
    /// </summary>
    public List<DialogueUIRequest> DialogueUIRequestDonnie
    {
        get { return m_DialogueUIRequestDonnie; }
    }

    /// <summary>
    /// Property that indicate if is active some dialogue ui. If some dialigue request is on the pile return true
    /// </summary>
    public bool IsActiveDialogueUI
    {
        // True while either queue holds anything or a bubble is open. A bubble counts as open from
        // the moment CheckUIRequest picks up its request until its fade-out or wait coroutine
        // clears the flag.
        get { return m_DialogueUIRequest.Count != 0 || m_DialogueUIRequestDonnie.Count != 0 || m_IsActiveDialogueUI; }
    }

    public bool IsActiveDialogueUINotDonnie
    {
        // Leaves out the assistant queue and an open ASSISTANT bubble, so the sequence coroutines
        // wait only for ordered dialogue. An open ASSISTANT_IN_ORDER bubble still counts.
        get { return m_DialogueUIRequest.Count != 0 || (m_IsActiveDialogueUI && m_DialogueActive != DialogueActive.ASSISTANT); }
    }

    /// <summary>
    /// Return if some donnie dialogue is active
    /// </summary>
    public bool DialogueDonnieBusy
    {
        // Counts only assistant requests still queued, not one already on screen.
        get { return m_DialogueUIRequestDonnie.Count > 0; }
    }

    /// <summary>
    /// Return if is active dialogue donnie
    /// </summary>
    public bool IsActiveDialogueDonnie
    {
        // m_DialogueActive keeps the type of the last opened bubble after it closes. This stays
        // true until a bubble of another type opens.
        get { return m_DialogueActive == DialogueActive.ASSISTANT; }
    }

    /// <summary>
    /// Return if is pause tutorial
    /// </summary>
    public bool PauseTutorial
    {
        get { return m_PauseTutorial; }
    }

    /// <summary>
    /// Deactive flag pause tutorial
    /// </summary>
    /// <param name="deactivateCanvas"></param>
    public void DeactivePauseTutorial(bool deactivateCanvas = true)
    {
        // The pause must be cleared first, because DeactiveCurrentDialogueUI refuses to close a
        // bubble while it is set. deactivateCanvas is passed through and decides whether the whole
        // canvas may also close.
        m_PauseTutorial = false;
        DeactiveCurrentDialogueUI(deactivateCanvas);
    }

    /// <summary>
    /// Returns if is dialogue's interval
    /// </summary>
    public bool wait
    {
        get { return m_Wait; }
    }

    /// <summary>
    /// Handle of the auto-dismiss timer, kept so that a manual close can stop it. It still holds
    /// the last handle after that timer ends.
    /// </summary>
    private IEnumerator WaitCoroutine;

    /// <summary>
    /// Sprite that the PHOTO_DEALER command hands over. Other photo commands load a snapshot
    /// instead.
    /// </summary>
    public Sprite m_Portrait;

    /// <summary>
    /// Lock that Fade holds while a fade runs. A Fade started meanwhile returns without doing
    /// anything, so a fade-out asked for during a fade-in is dropped.
    /// </summary>
    private bool m_FadeDIalogue;

    /// <summary>
    /// First line index that had no text in the last StartDialogue or StartMultipleDialogue run.
    /// </summary>
    private int lastIndex;

    private WaitForSeconds DelayChar = new WaitForSeconds(WAIT_TIME_APPEAR_NEXT_CHAR);

    // Hack. Added for sync appear dialogues with assistant dialogues
    public bool clickOnClipboard;

    // Hack. Added for sync appear dialogues with assistant dialogues
    public bool clickOnPostIt;

    // Added for control button not interactable when using clipboard in tutorial.
    public bool m_TutorialNotPause;

    #endregion UpdateFunctions

    #region InitFunctions

    private void Start()
    {
        // The tension clip is loaded only for the level whose day id is 29; AIM_GUN plays it.
        if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 29)
        {
            this.clipAuxCrossFadeMusic = Resources.Load("Music/" + AudioManager.Music.INGAME_TENSION, typeof(AudioClip)) as AudioClip;
        }
        // Caches the bubble images and texts that CanvasManager owns. Every panel switch in this
        // class picks from these references, so Start must run before any request opens.
        m_ImageCanvasCustomer = MonoSingleton<CanvasManager>.Instance.m_ImageDialogueCustomer;
        m_ImageCanvasPlayer = MonoSingleton<CanvasManager>.Instance.m_ImageDialoguePlayer;
        m_ImageCanvasThought = MonoSingleton<CanvasManager>.Instance.m_ImageDialogueThought;
        m_ImageCanvasAssistant = MonoSingleton<CanvasManager>.Instance.m_ImageDialogueAssistant;
        m_ImageCanvasAssistantDonie = MonoSingleton<CanvasManager>.Instance.m_ImageDialogueAssistantDonie;
        m_ImageCanvasRight = MonoSingleton<CanvasManager>.Instance.m_ImageDialogueRight;
        m_ImageCanvasLeftFight = MonoSingleton<CanvasManager>.Instance.m_ImageDialogueLeftFight;

        m_TextCanvasCustomer = MonoSingleton<CanvasManager>.Instance.m_DialogueCustomer;
        m_TextCanvasPlayer = MonoSingleton<CanvasManager>.Instance.m_DialoguePlayer;
        m_TextCanvasThought = MonoSingleton<CanvasManager>.Instance.m_DialogueThought;
        m_TextCanvasAssistant = MonoSingleton<CanvasManager>.Instance.m_DialogueAssistant;
        m_TextCanvasRight = MonoSingleton<CanvasManager>.Instance.m_DialogueRight;
        m_TextCanvasLeftFight = MonoSingleton<CanvasManager>.Instance.m_DialogueLeftFight;

        // Turns raycast targets off so the bubbles do not catch clicks meant for the scene or
        // buttons beneath them.
        m_ImageCanvasCustomer.raycastTarget = false;
        m_TextCanvasCustomer.raycastTarget = false;

        m_ImageCanvasPlayer.raycastTarget = false;
        m_TextCanvasPlayer.raycastTarget = false;

        m_ImageCanvasThought.raycastTarget = false;
        m_TextCanvasThought.raycastTarget = false;

        m_ImageCanvasAssistant.raycastTarget = false;
        m_TextCanvasAssistant.raycastTarget = false;

        m_ImageCanvasRight.raycastTarget = false;
        m_TextCanvasRight.raycastTarget = false;

        m_ImageCanvasLeftFight.raycastTarget = false;
        m_TextCanvasLeftFight.raycastTarget = false;
    }

    #endregion InitFunctions

    #region PublicInterface

    /// <summary>
    /// Get text from the main dictionary
    /// </summary>
    private string GetText(string key)
    {
        // The sequence builders treat a result containing LanguageManager.BAD_KEY as a missing
        // key, and that is how they find where a numbered run ends.
        return MonoSingleton<LanguageManager>.Instance.GetText(key);
    }

    /// <summary>
    /// Request the next dialogue spoken by the characters. If the dialogue manager is busy this new dialogue is stored in the pile
    /// </summary>
    /// <param name="request">Kind of request. Left, central or right spoken</param>
    /// <param name="key">Key for th dictionary to read the text</param>
    public void RequestDialogueUI(DialogueActive request, string key, string money = "-1")
    {
        DialogueUIRequest dialogueRequest = new DialogueUIRequest();
        // This one key is always shown in the COUPLE_LEFT panel, whatever the caller asked for.
        // The queue is still chosen from the request argument below.
        if (key.Equals("DIALOGUE_DAY18_5_8_CUSTOMER_WARREN_OPT_2"))
        {
            dialogueRequest.dialogueActive = DialogueActive.COUPLE_LEFT;
        }
        else
        {
            dialogueRequest.dialogueActive = request;
        }
        dialogueRequest.key = key;
        dialogueRequest.money = money;
        // Only ASSISTANT requests go to the assistant queue. All other types, ASSISTANT_IN_ORDER
        // included, keep their order in the main queue.
        if (request != DialogueActive.ASSISTANT)
        {
            m_DialogueUIRequest.Add(dialogueRequest);
        }
        else
        {
            m_DialogueUIRequestDonnie.Add(dialogueRequest);
        }
        // Tries to open a request at once. If a bubble is open or a wait is pending, the request
        // stays queued until a fade-out or wait coroutine calls CheckUIRequest again.
        CheckUIRequest();
    }

    /// <summary>
    /// Opens at most one request per call, main queue first, and removes it from its queue. The
    /// chain keeps itself going: Fade's fade-out, WaitBetweenDialogues and Headache each call back
    /// here when they finish.
    /// </summary>
    public void CheckUIRequest()
    {
        bool active = false;
        // Nothing opens while a bubble is shown, while a command's wait is pending, or while the
        // selector window is active.
        if (!m_IsActiveDialogueUI && !m_Wait && !MonoSingleton<CanvasManager>.Instance.SelectorWindowActive)
        {
            string textCanvas = string.Empty;
            if (m_DialogueUIRequest.Count > 0)
            {
                // When CanvasManager reports FreeUI, only PLAYER and ASSISTANT_IN_ORDER requests
                // may open from the main queue. Any other head request then stays at the front and
                // blocks those behind it, though the assistant queue can still open.
                if (!MonoSingleton<CanvasManager>.Instance.FreeUI || m_DialogueUIRequest[0].dialogueActive == DialogueActive.PLAYER || m_DialogueUIRequest[0].dialogueActive == DialogueActive.ASSISTANT_IN_ORDER)
                {
                    // The earphone animation is on for in-order assistant lines, and for player
                    // lines whose key names the assistant. It is off otherwise.
                    if (m_DialogueUIRequest[0].dialogueActive != DialogueActive.PLAYER)
                    {
                        MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("earphone", m_DialogueUIRequest[0].dialogueActive == DialogueActive.ASSISTANT_IN_ORDER);
                    }
                    else
                    {
                        MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("earphone", m_DialogueUIRequest[0].key.Contains(ASSISTANT_KEY));
                    }
                    active = true;
                    m_SecondClickQuitDialogue = false;
                    m_IsActiveDialogueUI = true;
                    m_DialogueActive = m_DialogueUIRequest[0].dialogueActive;
                    textCanvas = GetText(m_DialogueUIRequest[0].key);
                    // A bribery marker replaces the whole text. For example, with money "250" the
                    // result is the before string, " 250 ", then the after string.
                    if (textCanvas.Contains(MONEY_BRIBERY_KEY))
                    {
                        textCanvas = GetText("MONEY_BRIBERY_BEFORE");
                        textCanvas = textCanvas + " " + m_DialogueUIRequest[0].money + " ";
                        textCanvas += GetText("MONEY_BRIBERY_AFTER");
                    }
                    // A command marker opens no bubble, but m_IsActiveDialogueUI stays true until
                    // the command's own wait or reset clears it. The request is removed either
                    // way.
                    if (!CheckKeys(textCanvas))
                    {
                        m_AppearTextActive = true;
                        // Turns the customer sprites before the coroutine starts, and it must read
                        // the key while the request is still in the list.
                        FaceListener(m_DialogueUIRequest[0].key);
                        StartCoroutine(ActiveDialogueUI(m_DialogueActive, textCanvas));
                    }
                    if (m_DialogueUIRequest.Count > 0)
                    {
                        m_DialogueUIRequest.RemoveAt(0);
                    }
                }
            }
            // Assistant remarks open only when no main request opened in this call and the
            // selector window is not called.
            if (!active && !MonoSingleton<CanvasManager>.Instance.SelectorWindowCalled && m_DialogueUIRequestDonnie.Count > 0)
            {
                MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("earphone", true);
                active = true;
                m_SecondClickQuitDialogue = false;
                m_IsActiveDialogueUI = true;
                m_DialogueActive = m_DialogueUIRequestDonnie[0].dialogueActive;
                textCanvas = GetText(m_DialogueUIRequestDonnie[0].key);
                if (!CheckKeys(textCanvas))
                {
                    m_AppearTextActive = true;
                    FaceListener(m_DialogueUIRequestDonnie[0].key);
                    StartCoroutine(ActiveDialogueUI(m_DialogueActive, textCanvas));
                }
                m_DialogueUIRequestDonnie.RemoveAt(0);
            }
            // Reached when nothing opened, for example when the main head is held back by FreeUI
            // and the assistant queue is empty.
            if (!active)
            {
                MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("earphone", false);
            }
        }
    }


    public IEnumerator WaitBetweenDialogues(float time)
    {
        // Picks one of LoadManager's preset delay objects by the requested time: up to TIME_FADE
        // uses Delay02, up to 0.6 Delay05, up to 1.0 Delay10, and anything longer Delay15.
        if (time <= TIME_FADE)
            yield return MonoSingleton<LoadManager>.Instance.Delay02;
        else if (time <= 0.6f)
            yield return MonoSingleton<LoadManager>.Instance.Delay05;
        else if (time <= 1.0f)
            yield return MonoSingleton<LoadManager>.Instance.Delay10;
        else if (time <= 1.5f)
            yield return MonoSingleton<LoadManager>.Instance.Delay15;
        else
            yield return MonoSingleton<LoadManager>.Instance.Delay15;

        // Releases both gates and opens the next request. This is how a command that showed no
        // bubble hands over to the following line.
        m_Wait = false;
        m_IsActiveDialogueUI = false;
        CheckUIRequest();
    }
    #endregion PublicInterface

    #region PrivateFunctions

    /// <summary>
    /// Rotate the customers in the UI so they appear looking their partner. The order is always from left to right
    /// </summary>
    /// <param name="key">Key of the dialogue to obtain the speakers</param>
    private void FaceListener(string key)
    {
        // Does nothing when no customer is selected or the selected customer's special action is a
        // SpecialFight. The && parts group before the ||.
        if(MonoSingleton<GameManager>.Instance.SelectedCustomer != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction is SpecialFight
            || MonoSingleton<GameManager>.Instance.SelectedCustomer == null)
        {
            return;
        }
        // Speakers sit at parts 4 and 5. For example, "DIALOGUE_DAY3_2_0_CUSTOMER1_CUSTOMER_IN"
        // gives CUSTOMER1 and CUSTOMER. Base keys with a different number of underscores shift
        // these positions.
        string[] keys = key.Split('_');
        if (keys.Length > 5)
        {
            string speaker1 = keys[4];
            string speaker2 = keys[5];
            if ((speaker1 == EXTRA_CUSTOMER_KEY && speaker2 == CUSTOMER_KEY) ||
               (speaker2 == EXTRA_CUSTOMER_KEY && speaker1 == CUSTOMER_KEY))
            {
                // When the two customers talk to each other and the selected customer stands to
                // the right of its first group member, that member is flipped to face it.
                if (MonoSingleton<GameManager>.Instance.SelectedCustomer.CurrentPosition.transform.position.x >
                    MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].CurrentPosition.transform.position.x)
                {
                    MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].Controller.FlipX(true);
                }
            }
            else if (speaker1 == EXTRA_CUSTOMER_KEY || speaker1 == CUSTOMER_KEY)
            {
                // When a customer speaks first, both sprites are set back unflipped, except while
                // the level's current time equals 0.
                if (!MonoSingleton<LevelManager>.Instance.CurrentTime.Equals(0))
                {
                    MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.FlipX(false);
                    if (MonoSingleton<GameManager>.Instance.SelectedCustomer.NotNullGroup)
                        MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].Controller.FlipX(false);
                }
            }
        }
    }

    /// <summary>
    /// Picks the panel for the type, lays out the text, starts the auto timer, fades the panel in
    /// and then starts the typed reveal. CheckUIRequest has already set m_AppearTextActive, so the
    /// bubble cannot be closed until the reveal ends.
    /// </summary>
    private IEnumerator ActiveDialogueUI(DialogueActive type, string textString)
    {
        Image image = null;
        Text text = null;
        switch (type)
        {
            case DialogueActive.CUSTOMER_ALONE_LEFT:
                MonoSingleton<GameManager>.Instance.CustomerFrontUI.FlipX(false, false);
                image = m_ImageCanvasCustomer;
                text = m_TextCanvasCustomer;
                break;

            case DialogueActive.CUSTOMER_RIGHT:
                image = m_ImageCanvasRight;
                text = m_TextCanvasRight;
                break;

            case DialogueActive.PLAYER:
                // Player lines need the left canvas in a player state. The clipboard is toggled
                // away, or NONE is changed to the matching WARREN state, and the coroutine waits
                // for that change before it lays out text.
                if (MonoSingleton<CanvasManager>.Instance.LeftCanvas == CanvasManager.LeftCanvasState.CLIPBOARD
                    || MonoSingleton<CanvasManager>.Instance.LeftCanvas == CanvasManager.LeftCanvasState.CLIPBOARD_BUTTONS)
                {
                    yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ActivateDeactivateStateClipBoard());
                }
                else if (MonoSingleton<CanvasManager>.Instance.LeftCanvas == CanvasManager.LeftCanvasState.NONE)
                {
                    yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
                }
                else if (MonoSingleton<CanvasManager>.Instance.LeftCanvas == CanvasManager.LeftCanvasState.NONE_BUTTONS)
                {
                    yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
                }
                image = m_ImageCanvasPlayer;
                text = m_TextCanvasPlayer;
                break;

            case DialogueActive.THOUGHT:
                image = m_ImageCanvasThought;
                text = m_TextCanvasThought;
                break;

            case DialogueActive.ASSISTANT:
                image = m_ImageCanvasAssistant;
                text = m_TextCanvasAssistant;
                break;
            case DialogueActive.ASSISTANT_IN_ORDER:
                image = m_ImageCanvasAssistant;
                text = m_TextCanvasAssistant;
                break;
            // Flips the left customer sprite before its line is shown.
            case DialogueActive.COUPLE_LEFT:
                MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.FlipX(true, false);
                image = m_ImageCanvasLeftFight;
                text = m_TextCanvasLeftFight;
                break;

            case DialogueActive.COUPLE_RIGHT:
                image = m_ImageCanvasRight;
                text = m_TextCanvasRight;
                break;
        }
        // ResizeImage needs the full text in the component to measure and wrap it. The wrapped
        // copy is read back, and the component is emptied for the reveal.
        text.text = textString;
        ResizeImage(text, image, type == DialogueActive.THOUGHT);
        textString = text.text;
        text.text = string.Empty;

        // Index 0 is eTextModes.AUTOMATIC. The timer starts before the fade-in and counts the
        // wrapped string, line breaks included.
        if (MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex == 0)
        {
            StartCoroutine(WaitCoroutine = WaitDisappearDialogueUI(textString));
        }

        // The reveal only starts after the fade-in finishes. Clearing m_AppearTextActive lets
        // AppearText pass its opening wait.
        yield return StartCoroutine(Fade(type, image, text, true));
        m_AppearTextActive = false;

        // Passes the currently selected customer; AppearText picks customer voices only when it is
        // not null.
        StartCoroutine(AppearText(text, textString, MonoSingleton<GameManager>.Instance.SelectedCustomer, type));
    }

    private IEnumerator WaitDisappearDialogueUI(string text)
    {
        // Worked times: a 30-character line is short, so 0.045 × 30 + 0.2 + 1.0 = 2.55 s. A
        // 50-character line gives 0.05 × 50 + 1.2 = 3.7 s.
        yield return new WaitForSeconds((text.Length > NUM_CHAR_SHORT ? TIME_EXIST_DIALOGUE_FOR_CHAR : TIME_EXIST_SHORT_DIALOGUE_FOR_CHAR) * text.Length + TIME_FADE + EXTRA_TIME_DIALOGUE);
        
       // After the timer, waits until the reveal has ended and set the skip flag, so a line still
       // being typed is never cut off.
       while(!m_SecondClickQuitDialogue || m_AppearTextActive)
        {
            yield return null;
        }
        DeactiveCurrentDialogueUI();
    }

    /// <summary>
    /// Returns if there is no active dialog in queue o in the scene
    /// </summary>
    public bool WithoutDialoguesActive
    {
        // Leaves out the assistant queue, unlike IsActiveDialogueUI.
        get { return m_DialogueUIRequest.Count == 0 && !m_IsActiveDialogueUI; }
    }

    /// <summary>
    /// Deactivates the dialogue canvas
    /// </summary>
    /// <param name="deactivateCanvas">This parameter is false when bad dialogues are killed</param>
    public bool DeactiveCurrentDialogueUI(bool deactivateCanvas = true)
    {
        // Returns true when the call acted on the bubble, either by skipping the reveal or by
        // starting the fade-out. It returns false when a bubble held by the tutorial pause was
        // left open.
        bool stopDialogue = false;
        // Does nothing while no bubble is open or a command's wait is pending.
        if (m_IsActiveDialogueUI && !m_Wait)
        {
            // The second stage closes the bubble. It runs once the skip flag is set and the reveal
            // has ended, and AppearText sets that state itself when it finishes typing, so one
            // call then closes the bubble.
            if (m_SecondClickQuitDialogue && !m_AppearTextActive)
            {
                // A tutorial pause keeps the bubble on screen until DeactivePauseTutorial clears
                // it.
                if (!m_PauseTutorial)
                {
                    stopDialogue = true;
                    if (WaitCoroutine != null)
                    {
                        // Stops the auto timer, so it cannot call this method again for a bubble
                        // that is already closing.
                        StopCoroutine(WaitCoroutine);
                    }

                    Image image = null;
                    Text text = null;
                    switch (m_DialogueActive)
                    {
                        case DialogueActive.CUSTOMER_ALONE_LEFT:
                            image = m_ImageCanvasCustomer;
                            text = m_TextCanvasCustomer;
                            break;

                        case DialogueActive.CUSTOMER_RIGHT:
                            image = m_ImageCanvasRight;
                            text = m_TextCanvasRight;
                            break;

                        case DialogueActive.PLAYER:
                            image = m_ImageCanvasPlayer;
                            text = m_TextCanvasPlayer;
                            break;

                        case DialogueActive.THOUGHT:
                            image = m_ImageCanvasThought;
                            text = m_TextCanvasThought;
                            break;

                        case DialogueActive.ASSISTANT:
                            image = m_ImageCanvasAssistant;
                            text = m_TextCanvasAssistant;
                            break;
                        case DialogueActive.ASSISTANT_IN_ORDER:
                            image = m_ImageCanvasAssistant;
                            text = m_TextCanvasAssistant;
                            break;
                        case DialogueActive.COUPLE_LEFT:
                            image = m_ImageCanvasLeftFight;
                            text = m_TextCanvasLeftFight;
                            break;

                        case DialogueActive.COUPLE_RIGHT:
                            image = m_ImageCanvasRight;
                            text = m_TextCanvasRight;
                            break;
                    }

                    // The fade-out clears m_IsActiveDialogueUI and calls CheckUIRequest when it
                    // ends. The next bubble therefore opens only after this one is fully gone.
                    StartCoroutine(Fade(m_DialogueActive, image, text, false));
                }
            }
            else
            {
                // The first stage, used while text is still typing, only sets the skip flag.
                // AppearText sees it on its next character and shows the whole line at once.
                stopDialogue = true;
                m_SecondClickQuitDialogue = true;
            }

            // After either stage, the whole dialogue canvas is closed only if the caller allows
            // it, there is no tutorial pause and no selected customer, the main queue is empty,
            // the selector window is not called and the day has started.
            if (deactivateCanvas && !m_PauseTutorial && MonoSingleton<GameManager>.Instance.SelectedCustomer == null && m_DialogueUIRequest.Count == 0 && !MonoSingleton<CanvasManager>.Instance.SelectorWindowCalled && MonoSingleton<LevelManager>.Instance.StartedDay)
            {
                MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.Deactivate());
            }
        }
        return stopDialogue;
    }

    public IEnumerator ClearDialogues() 
    {
        // Only the main queue is emptied; assistant requests stay queued. Setting the skip flag
        // makes a running reveal finish at once.
        m_DialogueUIRequest.Clear();
        m_SecondClickQuitDialogue = true;
        // Waits for the reveal to end so that the close below takes the fade-out stage rather than
        // only skipping.
        while (m_AppearTextActive) {
            yield return null;
        }
        DeactiveCurrentDialogueUI();
    }

    /// <summary>
    /// Checks if the text has a special key
    /// </summary>
    /// <param name="text">The text with or without key</param>
    /// <returns></returns>
    private bool CheckKeys(string text)
    {
        // Returns true when the text is a command, and the caller then shows no bubble. The tests
        // run in order, so a text containing WAIT_KEY is a wait even if it also contains a money,
        // photo or card marker.
        if (text.Contains(WAIT_KEY))
        {
            Wait(text);
            return true;
        }
        else if (text.Contains(MONEY_KEY))
        {
            SendMoney(text);
            return true;
        }
        else if (text.Contains(PHOTO_KEY))
        {
            SendPhoto(text);
            return true;
        }
        else if (text.Equals(GHOST_KEY))
        {
            Ghost();
            return true;
        }
        else if (text.Contains(CARD_KEY))
        {
            SendCard(text);
            return true;
        }
        else if (text.Equals(SEND_LETTER_KEY))
        {
            // Several commands set m_Wait without starting WaitBetweenDialogues: RETURN_LETTER,
            // STAB, STOP_DIALOGUES, GUNFIRE_ACTION and SHOOT. For them the queue stays held until
            // Ghost, Headache or WaitBetweenDialogues clears the flag.
            StartCoroutine(MonoSingleton<CanvasManager>.Instance.DeliverItem(true, Clipboard.Document.LETTER, null));
            m_Wait = true;
            StartCoroutine(WaitBetweenDialogues(1.5f));
            return true;
        }
        else if (text.Equals(RETURN_LETTER_KEY))
        {
            StartCoroutine(MonoSingleton<CanvasManager>.Instance.ReturnLetter());
            m_Wait = true;
            return true;
        }
        else if (text.Equals(HEADACHE_KEY))
        {
            StartCoroutine(Headache());
            return true;
        }
        else if (text.Equals(TUTORIAL_KEY))
        {
            // The pause holds the following bubbles open and ends AssistantTutorial's wait early.
            // WaitBetweenDialogues still opens the next line after one fade.
            m_PauseTutorial = true;
            StartCoroutine(WaitBetweenDialogues(TIME_FADE));
            return true;
        }
        else if (text.Equals(APPEAR_STABBER_KEY))
        {
            // Stops every coroutine on RulesManager before the short wait.
            MonoSingleton<CarManager>.Instance.MoveCar(CarManager.eType.STABBER, null);
            MonoSingleton<RulesManager>.Instance.StopAllCoroutines();
            StartCoroutine(WaitBetweenDialogues(TIME_FADE));
            return true;
        }
        else if (text.Equals(STAB_KEY))
        {
            // Casts the selected customer's special action to SpecialMexican. The command
            // therefore needs a selected customer with that action, or the cast throws.
            StartCoroutine(((SpecialMexican)MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction).Stab());
            m_Wait = true;
            return true;
        }
        else if (text.Equals(GUNFIRE_NOT_ENTER_LIZ_KEY))
        {
            StartCoroutine(MonoSingleton<GameManager>.Instance.GunfireEnter(true));
            m_Wait = true;
            StartCoroutine(WaitBetweenDialogues(TIME_FADE));
            return true;
        }
        else if (text.Equals(GUNFIRE_ENTER_LIZ_KEY))
        {
            StartCoroutine(MonoSingleton<GameManager>.Instance.GunfireEnter(false));
            m_Wait = true;
            StartCoroutine(WaitBetweenDialogues(TIME_FADE));
            return true;
        }
        else if (text.Equals(STOP_DIALOGUES_KEY))
        {
            // Holds the queue with no action and no timed release.
            m_Wait = true;
            return true;
        }
        else if (text.Equals(GUNFIRE_ACTION_KEY))
        {
            StartCoroutine(MonoSingleton<GameManager>.Instance.GunfireAction());
            m_Wait = true;
            return true;
        }
        else if (text.Equals(SHOOT_KEY))
        {
            // Marks the bubble closed but keeps m_Wait set, so CheckUIRequest still opens nothing
            // after the hit.
            m_IsActiveDialogueUI = false;
            MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState.Hit();
            m_Wait = true;
            return true;
        }
        else if (text.Equals(AIM_GUN_KEY))
        {
            // Sets animation flags on both customer sprites and cross-fades to the clip loaded in
            // Start, then releases the queue after the 0.5 bucket.
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.FlipX(false, true);
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.speed = 1;
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("vinnieVictim", true);
            MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.speed = 1;
            MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.SetBool("vinnieAssault", true);
            StartCoroutine(MonoSingleton<AudioManager>.Instance.CrossFadeMusic(clipAuxCrossFadeMusic, true));
            m_Wait = true;
            StartCoroutine(WaitBetweenDialogues(0.5f));
            return true;
        }
        else if (text.Equals(FLIP_KEY))
        {
            // FLIP and HOUND_LIZ do not set m_Wait. The open-bubble flag still holds the queue
            // until WaitBetweenDialogues clears it.
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.FlipX(false, true);
            StartCoroutine(WaitBetweenDialogues(TIME_FADE));
            return true;
        }
         else if (text.Equals(HOUND_LIZ_KEY))
         {
             MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.FlipX(true, true);
             MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.speed = 1;
             MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("victimLiz", true);
             MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.speed = 1;
             MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.SetBool("attackerLiz", true);
             StartCoroutine(WaitBetweenDialogues(0.5f));
            return true;
         }
         else if (text.Equals(RETURN_PHOTO_KEY))
         {
             // Unblocks the clipboard and moves the left canvas to WARREN_BUTTONS while the queue
             // waits.
             MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
             StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
             m_Wait = true;
             StartCoroutine(WaitBetweenDialogues(0.5f));
             return true;
         }
        // Plain text: the caller types it out.
        return false;
    }

    private void Wait(string text)
    {
        // Holds the queue for the Delay05 bucket of WaitBetweenDialogues, after which the next
        // request opens.
        m_Wait = true;
        StartCoroutine(WaitBetweenDialogues(0.5f));
    }

    private void SendMoney(string text)
    {
        // Worked examples: "MONEY_250" becomes "250" and goes to GetBribery(250, true) and a
        // non-clipboard delivery. "MONEY_CLIP_250" loses both markers and uses the opposite flags.
        // uint.Parse throws if what remains is not a plain non-negative number.
        string values = text.Replace(MONEY_KEY, string.Empty);
        if (!text.Contains(CLIP_KEY))
        {
            MonoSingleton<RulesManager>.Instance.GetBribery(uint.Parse(values), true);
            StartCoroutine(MonoSingleton<CanvasManager>.Instance.DeliverItem(false, Clipboard.Document.BRIBERY, null, false, uint.Parse(values)));
        }
        else
        {
            values = values.Replace(CLIP_KEY, string.Empty);
            MonoSingleton<RulesManager>.Instance.GetBribery(uint.Parse(values), false);
            StartCoroutine(MonoSingleton<CanvasManager>.Instance.DeliverItem(true, Clipboard.Document.BRIBERY, null, false, uint.Parse(values)));
        }
        m_Wait = true;
        StartCoroutine(WaitBetweenDialogues(1.0f));
    }

    private void SendPhoto(string text)
    {
        // Blocks the clipboard before the photo is delivered.
        MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
        bool isSpecial;
        Sprite photo;
        // Only the exact text PHOTO_DEALER uses the inspector portrait and counts as not special.
        // Any other photo text is used as a snapshot name under Snapshots/SPECIAL/.
        if (text == "PHOTO_DEALER")
        {
            isSpecial = false;
            photo = m_Portrait;
        }
        else
        {
            isSpecial = true;
            // Wraps the whole loaded texture in a sprite with a centred pivot.
            Texture2D tex = MonoSingleton<LoadManager>.Instance.LoadSnapshot("Snapshots/SPECIAL/" + text);
            photo = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        StartCoroutine(MonoSingleton<CanvasManager>.Instance.DeliverItem(true, Clipboard.Document.ITEM, photo, isSpecial));
        m_Wait = true;
        StartCoroutine(WaitBetweenDialogues(1.0f));
    }

    public void Ghost()
    {
        // Hides all four ghost variants and shows the real customer object in their place.
        MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.GhostFemaleNormal.SetActive(false);
        MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.GhostMaleFat.SetActive(false);
        MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.GhostMaleSkinny.SetActive(false);
        MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.GhostMaleNormal.SetActive(false);

        // Setting "ini" on the customer's animator and turning off the phantom noise and headache
        // effects ends the ghost scene.
        MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.CurrentCustomer.gameObject.SetActive(true);
        PositionsCustomerRef customer = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.CurrentCustomer;
        customer.GetComponent<Animator>().SetBool("ini", true);
        MonoSingleton<CameraManager>.Instance.NoisePhantom(false);
        MonoSingleton<AudioManager>.Instance.StartCoroutine(MonoSingleton<AudioManager>.Instance.StopHeadacheSound());

        MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("headache", false);
        MonoSingleton<CameraManager>.Instance.m_PlayerLipsAnimator.SetBool("headache", false);

        // Clears both gates but does not call CheckUIRequest. The next queued line opens on the
        // next call, for example the next RequestDialogueUI.
        m_Wait = false;
        m_IsActiveDialogueUI = false;
    }

    private void SendCard(string text)
    {
        // For example, "CARD_DEALER" becomes "DEALER". The result must equal one of the note keys
        // exactly.
        string values = text.Replace("CARD_", string.Empty);
        // Most notes replace the images of the PERSISTENT_ITEM clipboard document. The phone
        // number uses PERSISTENT_ITEM_2 instead.
        Clipboard.Document type = Clipboard.Document.PERSISTENT_ITEM;

        switch (values)
        {
            case WHORE_1_KEY:
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image2 = m_NoteVIP1;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image = m_Note;
                break;

            case WHORE_2_KEY:
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image2 = m_NoteVIP2;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image = m_Note;
                break;

            case WHORE_3_KEY:
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image2 = m_NoteVIP3;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image = m_Note;
                break;

            case DEALER_KEY:
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image2 = m_NoteDealer;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image = m_Note;
                break;

            case PHONE_NUMBER_KEY:
                // The type change comes first so that both image writes and the delivery below use
                // the second document slot.
                type = Clipboard.Document.PERSISTENT_ITEM_2;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image2 = m_NotePhoneNumber;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image = m_Note2;
                break;

            case RECORDING_KEY:
                // RECORDING and PSYCHIATRIST set only the main image and leave m_Image2 as it was.
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image = m_Recording;
                break;

            case PSYCHIATRIST_KEY:
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_Documents[(int)type].m_Image = m_PsychiatristCard;
                break;

            // An unknown key is logged, but the document is still delivered with whatever images
            // it already had.
            default:
                Debug.LogError("La key para la imagen no es correcta: " + text);
                break;
        }

        // Delivers the chosen document and holds the queue for the 0.5 bucket.
        StartCoroutine(MonoSingleton<CanvasManager>.Instance.DeliverItem(true, type, null));
        m_Wait = true;
        StartCoroutine(WaitBetweenDialogues(0.5f));
    }

    private IEnumerator Headache()
    {
        // Holds the queue while the headache animations start.
        m_Wait = true;
        MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("headache", true);
        MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetTrigger("activeHeadache");
        MonoSingleton<CameraManager>.Instance.m_PlayerLipsAnimator.SetBool("headache", true);

        yield return MonoSingleton<LoadManager>.Instance.Delay05;
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.HEADACHE_LIGHT);
        yield return MonoSingleton<LoadManager>.Instance.Delay05;

        // The queue is released after two Delay05 waits, while the headache animation flags are
        // still on. The next line can therefore appear during the headache.
        m_Wait = false;
        m_IsActiveDialogueUI = false;
        CheckUIRequest();

        // Turns the headache flags off one Delay10 later.
        yield return MonoSingleton<LoadManager>.Instance.Delay10;
        MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("headache", false);
        MonoSingleton<CameraManager>.Instance.m_PlayerLipsAnimator.SetBool("headache", false);
    }
    #endregion PrivateFunctions

    #region UIFunctions

    private IEnumerator Fade(DialogueActive type, Image image, Text text, bool isIn)
    {
        // Whichever Fade call comes while another runs returns at once without changing alpha or
        // flags.
        if (!m_FadeDIalogue)
        {
            m_FadeDIalogue = true;
            float _time = 0.0f;
            if (isIn)
            {
                // A fade-in clears any skip flag left from the previous bubble.
                m_SecondClickQuitDialogue = false;
            }
            bool changeStateFlagDonnie = false;
            bool deactivateDonnie = true;
            // The assistant panel is kept up while the selector window is called, assistant
            // remarks are queued, or any queued ordered line is a player or in-order assistant
            // line.
            if (MonoSingleton<CanvasManager>.Instance.SelectorWindowCalled || m_DialogueUIRequestDonnie.Count > 0)
            {
                deactivateDonnie = false;
            }
            else
            {
                for (int i = 0; i < m_DialogueUIRequest.Count; i++)
                {
                    if (m_DialogueUIRequest[i].dialogueActive == DialogueActive.PLAYER || m_DialogueUIRequest[i].dialogueActive == DialogueActive.ASSISTANT_IN_ORDER)
                    {
                        deactivateDonnie = false;
                        break;
                    }
                }
            }
            bool fadeDonnie = false;
            // Groups as (fade-in of an assistant type while the panel is hidden) or (fade-out
            // while it is shown and may be closed). Only these cases fade the assistant images and
            // play the radio sound.
            if (isIn && !m_FlagDonieActive && (type == DialogueActive.ASSISTANT || type == DialogueActive.ASSISTANT_IN_ORDER) || !isIn && m_FlagDonieActive && deactivateDonnie)
            {
                fadeDonnie = true;
                MonoSingleton<CameraManager>.Instance.m_PlayerAnimator.SetBool("earphone", isIn);
                MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.RADIO);
            }
            bool done = false;
            while (!done)
            {
                _time += Time.deltaTime;
                // Alpha follows elapsed time over TIME_FADE. At 60 fps each frame adds about
                // 0.083, so a fade-in reaches 1 after about 12 frames.
                float alphaAux = (isIn) ? (_time / TIME_FADE) : (1.0f - (_time / TIME_FADE));
                Color colorAux;
                if (fadeDonnie)
                {
                    changeStateFlagDonnie = true;
                    for (int i = 0; i < m_ImageCanvasAssistantDonie.Length; i++)
                    {
                        colorAux = m_ImageCanvasAssistantDonie[i].color;
                        colorAux.a = alphaAux;
                        m_ImageCanvasAssistantDonie[i].color = colorAux;
                    }
                }
                colorAux = image.color;
                colorAux.a = alphaAux;
                image.color = colorAux;
                colorAux = text.color;
                colorAux.a = alphaAux;
                text.color = colorAux;

                // The final alpha is applied, and the loop still yields one frame before it exits.
                if (isIn && alphaAux >= 1.0f || (!isIn && alphaAux <= 0.0f))
                {
                    done = true;
                }
                yield return null;
            }
            if (changeStateFlagDonnie)
            {
                // Records whether the assistant panel is now shown, so the next fades know which
                // way it must go.
                m_FlagDonieActive = (isIn && true);
            }
            
            m_FadeDIalogue = false;
            // The end of a fade-out is what frees the bubble slot and opens the next queued
            // request.
            if (!isIn)
            {
                m_IsActiveDialogueUI = false;
                CheckUIRequest();
            }
        }
    }



    public IEnumerator AppearText(Text text, string textAux, Customer customer, DialogueActive type)
    {
        // ActiveDialogueUI clears the flag just before it starts this coroutine, so normally this
        // does not wait at all.
        while (m_AppearTextActive)
        {
            yield return null;
        }
        // Resets the skip flag so that a click during the fade-in does not skip this reveal. The
        // reveal flag then stops DeactiveCurrentDialogueUI from closing the bubble early.
        m_SecondClickQuitDialogue = false;
        m_AppearTextActive = true;
        // For customer types on a non-zombie customer, the lip animators are taken from the
        // current customers. The checks below run one frame after that swap.
        if (!MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.IsZombie)
        {
            if (type == DialogueActive.CUSTOMER_ALONE_LEFT || type == DialogueActive.CUSTOMER_RIGHT || type == DialogueActive.COUPLE_LEFT || type == DialogueActive.COUPLE_RIGHT)
            {
                MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.CurrentCustomer.m_AnimatorLips;
                if (MonoSingleton<CameraManager>.Instance.customerRightUI.isActiveAndEnabled)
                {
                    MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips = MonoSingleton<CameraManager>.Instance.customerRightUI.CurrentCustomer.m_AnimatorLips;
                }
                yield return null;
            }
        }
        // If the matching lip animator is not initialized, these defaults stay. With a selected
        // customer the line then uses the MALE_0 voice.
        int cusVoice = 0;
        Customer.eGender cusGender = Customer.eGender.MALE;
        switch (type)
        {
            case DialogueActive.PLAYER:
                if(MonoSingleton<CameraManager>.Instance.m_PlayerLipsAnimator.isInitialized)
                    MonoSingleton<CameraManager>.Instance.m_PlayerLipsAnimator.SetBool("speak", true);
                break;
            case DialogueActive.ASSISTANT:
                if(MonoSingleton<CanvasManager>.Instance.m_AnimatorDonnie.isInitialized)
                    MonoSingleton<CanvasManager>.Instance.m_AnimatorDonnie.SetBool("speak", true);
                break;
            case DialogueActive.ASSISTANT_IN_ORDER:
                if(MonoSingleton<CanvasManager>.Instance.m_AnimatorDonnie.isInitialized)
                    MonoSingleton<CanvasManager>.Instance.m_AnimatorDonnie.SetBool("speak", true);
                break;
            case DialogueActive.CUSTOMER_ALONE_LEFT:
                if(MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.isInitialized)
                {
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.SetBool("speak", true);
                    cusVoice = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.m_Voice;
                    cusGender = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.m_Gender;
                }
                break;
            case DialogueActive.CUSTOMER_RIGHT:
                if (MonoSingleton<CameraManager>.Instance.customerRightUI.gameObject.activeSelf && MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips.isInitialized)
                {
                    MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips.SetBool("speak", true);
                    cusVoice = MonoSingleton<CameraManager>.Instance.customerRightUI.m_Voice;
                    cusGender = MonoSingleton<CameraManager>.Instance.customerRightUI.m_Gender;
                }
                else if(MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.isInitialized)
                {
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.SetBool("speak", true);
                    cusVoice = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.m_Voice;
                    cusGender = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.m_Gender;
                }
                break;
            case DialogueActive.COUPLE_LEFT:
                if(MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.isInitialized)
                {
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.SetBool("speak", true);
                    cusVoice = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.m_Voice;
                    cusGender = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.m_Gender;
                }
                break;
            case DialogueActive.COUPLE_RIGHT:
                if(MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips.isInitialized)
                {
                    MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips.SetBool("speak", true);
                    cusVoice = MonoSingleton<CameraManager>.Instance.customerRightUI.m_Voice;
                    cusGender = MonoSingleton<CameraManager>.Instance.customerRightUI.m_Gender;
                }
                break;
        }
        // The player and the assistant have fixed voices. Customer voices need a selected customer
        // and a voice number from 0 to 2; any other number leaves NONE.
        AudioManager.Conversation voice = AudioManager.Conversation.NONE;
        if (type == DialogueActive.PLAYER)
        {
            voice = AudioManager.Conversation.WARREN;
        }
        else if (type == DialogueActive.ASSISTANT || type == DialogueActive.ASSISTANT_IN_ORDER)
        {
            voice = AudioManager.Conversation.DONNIE;
        }
        else if (customer != null)
        {
            if (cusGender == Customer.eGender.MALE)
            {
                switch (cusVoice)
                {
                    case 0: voice = AudioManager.Conversation.MALE_0;
                        break;
                    case 1: voice = AudioManager.Conversation.MALE_1;
                        break;
                    case 2: voice = AudioManager.Conversation.MALE_2;
                        break;
                }
            }
            else
            {
                switch (cusVoice)
                {
                    case 0: voice = AudioManager.Conversation.FEMALE_0;
                        break;
                    case 1: voice = AudioManager.Conversation.FEMALE_1;
                        break;
                    case 2: voice = AudioManager.Conversation.FEMALE_2;
                        break;
                }
            }
        }
        // Number of characters still owed from a long frame; they are shown without waiting.
        int countExtraChar = 0;
        for (int i = 0; i < textAux.Length; i++)
        {
            if (!m_SecondClickQuitDialogue)
            {
                text.text += textAux[i];
                // A blip plays only for characters outside this list of spaces, newlines and
                // punctuation, so pauses in the text are silent.
                if (textAux[i] != ' ' && textAux[i] != '.' && textAux[i] != ',' && textAux[i] != '\n' &&
                    textAux[i] != ':' && textAux[i] != ';' && textAux[i] != '?' && textAux[i] != '¿' &&
                    textAux[i] != '!' && textAux[i] != '¡' && textAux[i] != '"' && textAux[i] != '\'')
                {
                    MonoSingleton<AudioManager>.Instance.PlayConversation(voice);
                }
            }
            else
            {
                // A skip shows the whole wrapped line at once and ends typing.
                text.text = textAux;
                break;
            }
            // Frame time above the interval is converted into extra characters. At 30 fps a frame
            // is about 0.033 s: 0.033 − 0.01 leaves 0.023, which gives 2 extra characters, so 3
            // characters appear per frame. At 60 fps 0.0067 is left, so 1 character appears per
            // frame.
            if (countExtraChar == 0)
            {
                float timeDelay = 0.0f;
                while (timeDelay < WAIT_TIME_APPEAR_NEXT_CHAR)
                {
                    yield return null;
                    timeDelay += Time.deltaTime;
                }
                timeDelay -= WAIT_TIME_APPEAR_NEXT_CHAR;
                while (timeDelay >= WAIT_TIME_APPEAR_NEXT_CHAR)
                {
                    timeDelay -= WAIT_TIME_APPEAR_NEXT_CHAR;
                    countExtraChar++;
                }
            }
            else
            {
                countExtraChar--;
            }
        }

        // Stops the same lip animator that was started above, using the same fallback for
        // CUSTOMER_RIGHT.
        switch (type)
        {
            case DialogueActive.PLAYER:
                if(MonoSingleton<CameraManager>.Instance.m_PlayerLipsAnimator.isInitialized)
                    MonoSingleton<CameraManager>.Instance.m_PlayerLipsAnimator.SetBool("speak", false);
                break;
            case DialogueActive.ASSISTANT:
                if(MonoSingleton<CanvasManager>.Instance.m_AnimatorDonnie.isInitialized)
                    MonoSingleton<CanvasManager>.Instance.m_AnimatorDonnie.SetBool("speak", false);
                break;
            case DialogueActive.ASSISTANT_IN_ORDER:
                if (MonoSingleton<CanvasManager>.Instance.m_AnimatorDonnie.isInitialized)
                    MonoSingleton<CanvasManager>.Instance.m_AnimatorDonnie.SetBool("speak", false);
                break;
            case DialogueActive.CUSTOMER_ALONE_LEFT:
                if(MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.isInitialized)
                {
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.SetBool("speak", false);
                }
                break;
            case DialogueActive.CUSTOMER_RIGHT:
                if (MonoSingleton<CameraManager>.Instance.customerRightUI.gameObject.activeSelf && MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips.isInitialized)
                    MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips.SetBool("speak", false);
                else if(MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.isInitialized)
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.SetBool("speak", false);
                break;

            case DialogueActive.COUPLE_LEFT:
                if(MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.isInitialized)
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.AnimatorLips.SetBool("speak", false);
                break;
            case DialogueActive.COUPLE_RIGHT:
                if(MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips.isInitialized)
                    MonoSingleton<CameraManager>.Instance.customerRightUI.AnimatorLips.SetBool("speak", false);
                break;
        }
        // Leaves the bubble in the second close stage, so one DeactiveCurrentDialogueUI call or
        // the auto timer's loop then closes it.
        m_SecondClickQuitDialogue = true;
        m_AppearTextActive = false;
    }

    /// <summary>
    /// Wraps the text at spaces so that no line is wider than the limit, then sizes the bubble
    /// image to fit. Each character forces a canvas update, so the cost grows with the text length.
    /// </summary>
    public static void ResizeImage(Text text, Image image, bool imageThought = false)
    {
        // The text needs a ContentSizeFitter. Preferred-size fitting makes the RectTransform width
        // follow the text while measuring.
        var contentSizeFitter = text.GetComponent<ContentSizeFitter>();
        contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        Canvas.ForceUpdateCanvases();

        int i = 0;
        int lasti = 0;

        var s = text.text.ToCharArray();
        // The limit grows with the aspect ratio, not the pixel width. 1920x1080 and 1280x720 both
        // give about 711.
        float maxScaleX = ((float)Screen.width / (float)Screen.height) * SCREEN_PERCENTAGE_SIZE_DIALOGUE;
        text.text = string.Empty;
        for (; i < s.Length; i++)
        {
            // Adds one character at a time and measures the current line after each one.
            text.text += s[i];
            Canvas.ForceUpdateCanvases();

            float textWidth = text.GetComponent<RectTransform>().rect.width;
            // A break is only made at a space already seen on the current line, so lasti != 0. A
            // word wider than the limit with no earlier space is left unbroken.
            if (textWidth > maxScaleX && lasti != 0)
            {
                s[lasti] = '\n';
                text.text = string.Empty;
                // Replaces the last space with a newline and starts measuring again from the next
                // character with the text cleared. For "aa bb cc", if the limit is passed at index
                // 6, s[5] becomes a newline and measuring resumes at index 6.
                i = lasti;
                lasti = 0;
            }
            else if (s[i] == ' ')
            {
                lasti = i;
            }
        }

        // Puts back the whole array with the inserted breaks as the platform newline.
        text.text = new string(s).Replace("\n", Environment.NewLine); ;
        Canvas.ForceUpdateCanvases();
        Vector2 newSize = new Vector2();
        newSize.x = text.GetComponent<RectTransform>().rect.width + MARGIN_DIALOGUE_UI;
        // For example, a 300 by 60 text gives a 400 by 160 thought bubble, or 400 by 235 for any
        // other bubble.
        newSize.y = text.GetComponent<RectTransform>().rect.height + MARGIN_DIALOGUE_UI * (imageThought ? 1.0f : 1.75f);
        image.GetComponent<RectTransform>().sizeDelta = newSize;
        // Fitting is switched off so the measured size stays fixed while AppearText refills the
        // text.
        contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
    }

    public int LastIndex
    {
        get { return lastIndex; }
        set { lastIndex = value; }
    }

    public IEnumerator StartDialogue(LevelManager.Event currentEvent, CustomerState.Action action, LevelManager.eChoice choice = LevelManager.eChoice.NULL, int index = 0, string extraCharacter = "NO", string extraString = "")
    {
        string[] keys = new string[6];
        string key = currentEvent.DialogueKey;
        string aux = string.Empty;
        bool done = false;
        int i = 0;
        var speaker1 = PLAYER_KEY;
        var speaker2 = CUSTOMER_KEY;
        // The action picks the suffix that follows extraString; any action not listed uses
        // extraString alone.
        switch (action)
        {
            case CustomerState.Action.IN:
                aux = extraString + "_IN";
                break;

            case CustomerState.Action.OUT:
                aux = extraString + "_OUT";
                break;

            case CustomerState.Action.MEDIATE:
                aux = extraString + "_ASK";
                break;
            case CustomerState.Action.HIT:
                aux = extraString + "_HIT";
                break;
            case CustomerState.Action.DOC:
                aux = extraString + "_DOC";
                break;
            default:
                aux = extraString;
                break;
        }

        // The choice adds _GOOD or _BAD after the action suffix; NULL adds nothing.
        if (choice == LevelManager.eChoice.GOOD)
        {
            aux += "_GOOD";
        }
        else if (choice == LevelManager.eChoice.BAD)
        {
            aux += "_BAD";
        }

        // A non-zero index continues a run from that line instead of from 0.
        if (index != 0)
        {
            i = index;
        }

        while (!done)
        {
            // Six speaker orders are tried for each line. For example, key "EV", action OUT,
            // choice BAD gives "EV_0_" + PLAYER_KEY + "_CUSTOMER_OUT_BAD" first. With the default
            // extraCharacter, the middle four keys contain "NO".
            keys[0] = key + SEPARATOR + i + SEPARATOR + speaker1 + SEPARATOR + speaker2 + aux;
            keys[1] = key + SEPARATOR + i + SEPARATOR + speaker1 + SEPARATOR + extraCharacter + aux;
            keys[2] = key + SEPARATOR + i + SEPARATOR + extraCharacter + SEPARATOR + speaker1 + aux;
            keys[3] = key + SEPARATOR + i + SEPARATOR + extraCharacter + SEPARATOR + speaker2 + aux;
            keys[4] = key + SEPARATOR + i + SEPARATOR + speaker2 + SEPARATOR + extraCharacter + aux;
            keys[5] = key + SEPARATOR + i + SEPARATOR + speaker2 + SEPARATOR + speaker1 + aux;

            var text = string.Empty;
            var pos = -1;
            for (int j = 0; j < keys.Length; j++)
            {
                text = GetText(keys[j]);
                // The first key with text wins; the later orders are not tried.
                if (!text.Contains(LanguageManager.BAD_KEY))
                {
                    pos = j;
                    break;
                }
            }
            // The run ends at the first index with no key in any order, so a gap in the numbering
            // ends it.
            if (pos == -1)
                break;
            // The first name in the matched key picks the panel. speaker1 gets the player panel,
            // extraCharacter the assistant panel shown in order, and speaker2 the left customer
            // panel.
            if (pos < 2)
            {
                RequestDialogueUI(DialogueActive.PLAYER, keys[pos]);
            }
            else if (pos < 4)
            {
                RequestDialogueUI(DialogueActive.ASSISTANT_IN_ORDER, keys[pos]);
            }
            else
            {
                RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, keys[pos]);
            }
            i++;
        }
        // Stored before waiting, so LastIndex is already set while the lines are still playing.
        lastIndex = i;
        // Waits for every ordered line to close; assistant remarks are not waited for.
        while (IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }
    }

    public IEnumerator StartMultipleDialogue(string key, CustomerState.Action action, bool? good = null, int cont = 0)
    {
        // Compared with the good argument: true adds _GOOD, false adds _BAD, and null adds
        // nothing.
        var goodAux = true;
        string[] keys = new string[6];
        string aux = string.Empty;
        bool done = false;
        int i = 0;
        switch (action)
        {
            case CustomerState.Action.IN:
                aux = "_IN";
                break;
            case CustomerState.Action.OUT:
                aux = "_OUT";
                break;
            case CustomerState.Action.MEDIATE:
                aux = "_ASK";
                break;
            case CustomerState.Action.HIT:
                aux = "_HIT";
                break;
            case CustomerState.Action.DOC:
                aux = "_DOC";
                break;
        }

        if (good.HasValue)
        {
            if (good == goodAux)
            {
                aux += "_GOOD";
            }
            else
            {
                aux += "_BAD";
            }
        }
        // A non-zero cont goes last. For example, IN, good true and cont 2 give "_IN_GOOD_2".
        if (cont != 0)
        {
            aux += "_" + cont;
        }
        var pos = -1;
        while (!done)
        {
            // The six orders pair the player, the customer and the extra customer. The first name
            // in the matched key is the one who speaks.
            keys[0] = key + SEPARATOR + i + SEPARATOR + PLAYER_KEY + SEPARATOR + CUSTOMER_KEY + aux;
            keys[1] = key + SEPARATOR + i + SEPARATOR + CUSTOMER_KEY + SEPARATOR + PLAYER_KEY + aux;
            keys[2] = key + SEPARATOR + i + SEPARATOR + PLAYER_KEY + SEPARATOR + EXTRA_CUSTOMER_KEY + aux;
            keys[3] = key + SEPARATOR + i + SEPARATOR + EXTRA_CUSTOMER_KEY + SEPARATOR + PLAYER_KEY + aux;
            keys[4] = key + SEPARATOR + i + SEPARATOR + EXTRA_CUSTOMER_KEY + SEPARATOR + CUSTOMER_KEY + aux;
            keys[5] = key + SEPARATOR + i + SEPARATOR + CUSTOMER_KEY + SEPARATOR + EXTRA_CUSTOMER_KEY + aux;

            var text = string.Empty;
            for (int j = 0; j < keys.Length; j++)
            {
                text = GetText(keys[j]);
                if (!text.Contains(LanguageManager.BAD_KEY))
                {
                    pos = j;
                    break;
                }
            }
            if (pos != -1)
            {
                switch (pos)
                {
                    case 0:
                        RequestDialogueUI(DialogueActive.PLAYER, keys[0]);
                        break;

                    case 1:
                        RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, keys[1]);
                        break;

                    case 2:
                        RequestDialogueUI(DialogueActive.PLAYER, keys[2]);
                        break;

                    case 3:
                        RequestDialogueUI(DialogueActive.CUSTOMER_RIGHT, keys[3]);
                        break;

                    case 4:
                        // Customer-to-customer lines need the selected customer and its first
                        // group member. They use the couple panels unless that member is waiting
                        // at the door, and then they fall back to the left panel.
                        if (MonoSingleton<GameManager>.Instance.SelectedCustomer.CustomerType == Customer.eCustomerType.COUPLE ||
                            MonoSingleton<GameManager>.Instance.SelectedCustomer.CustomerType == Customer.eCustomerType.FIGHT)
                        {
                            if (!(MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor))
                                RequestDialogueUI(DialogueActive.COUPLE_RIGHT, keys[4]);
                            else
                                RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, keys[4]);
                        }
                        else
                        {
                            RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, keys[4]);
                        }
                        break;

                    case 5:
                        if (MonoSingleton<GameManager>.Instance.SelectedCustomer.CustomerType == Customer.eCustomerType.COUPLE || 
                            MonoSingleton<GameManager>.Instance.SelectedCustomer.CustomerType == Customer.eCustomerType.FIGHT)
                        {
                            if (!(MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].Controller.GetStateMachine().CurrentState is CustomerWaitDoor))
                                RequestDialogueUI(DialogueActive.COUPLE_LEFT, keys[5]);
                            else
                                RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, keys[5]);
                        }
                        else
                        {
                            RequestDialogueUI(DialogueActive.CUSTOMER_ALONE_LEFT, keys[5]);
                        }
                        break;
                }
            }
            else
                break;
            i++;
            // pos lives outside the loop, so it is reset here. Without the reset, the match from
            // this index would carry over and the run would never end.
            pos = -1;
        }
        // Waits for the ordered lines before LastIndex is stored, unlike StartDialogue.
        while (IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }
        lastIndex = i;

        // The action buttons come back only for a selected customer with no special action.
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction == null)
        {
            MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
        }
    }

    public IEnumerator InitEndAssistantDialogue(int day, bool start)
    {
        MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
        // For example, day 5 at the start gives "DIALOGUE_DAY5_0_". At the end it gives
        // "DIALOGUE_DAY5_-1_" when RulesManager reports GoodJob, and "DIALOGUE_DAY5_-2_"
        // otherwise.
        string key = "DIALOGUE_DAY" + day + (start ? "_0_" : MonoSingleton<RulesManager>.Instance.GoodJob ? "_-1_" : "_-2_");
        string key2 = string.Empty;
        int i = 0;

        // Kept so that AssistantElection can build the keys that follow a choice.
        lastKey = key;

        // Input and buttons stay locked until AssistantElection, or the branch below, unlocks
        // them.
        MonoSingleton<InputManager>.Instance.Locked();
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        while (true)
        {
            // The assistant-first key is tested before the player-first key at each index, and the
            // run ends at the first index where neither exists.
            string key1 = key + i + SEPARATOR + ASSISTANT_KEY + SEPARATOR + PLAYER_KEY;
            key2 = key + i + SEPARATOR + PLAYER_KEY + SEPARATOR + ASSISTANT_KEY;

            if (!GetText(key1).Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.ASSISTANT_IN_ORDER, key1);
            }
            else if (!GetText(key2).Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.PLAYER, key2);
            }
            else
            {
                break;
            }
            i++;
        }

        // Options are looked for at the index where the run ended.
        string keyopt = key + i + SEPARATOR + ASSISTANT_KEY + SEPARATOR + PLAYER_KEY + SEPARATOR + OPT;
        keyoptSelected = key + i + SEPARATOR + PLAYER_KEY + SEPARATOR + ASSISTANT_KEY + SEPARATOR + OPT;
        string value = MonoSingleton<LanguageManager>.Instance.GetText(keyopt);
        if (!value.Contains(LanguageManager.BAD_KEY))
        {
            List<string> opts = new List<string>();
            // Collects the choices _OPT_1, _OPT_2 and so on until the first missing number; an
            // option prompt with no choices passes an empty array.
            int j = 1;
            while (true)
            {
                string text = MonoSingleton<LanguageManager>.Instance.GetText(keyopt + SEPARATOR + j);
                if (!text.Contains(LanguageManager.BAD_KEY))
                {
                    opts.Add(keyopt + SEPARATOR + j);
                }
                else
                {
                    break;
                }
                j++;
            }
            MonoSingleton<GameManager>.Instance.ActiveSelectorWindow(keyopt, opts.ToArray(), DialogueActive.ASSISTANT_IN_ORDER);
            // Waits until ordered dialogue is done, the selector window is no longer called, and
            // the left canvas is back to NONE. AssistantElection sets NONE when it unlocks input.
            while (IsActiveDialogueUINotDonnie || MonoSingleton<CanvasManager>.Instance.SelectorWindowCalled || MonoSingleton<CanvasManager>.Instance.LeftCanvas != CanvasManager.LeftCanvasState.NONE)
            {
                yield return null;
            }
        }
        else
        {
            while (IsActiveDialogueUINotDonnie) { yield return null; }
            // Only when GameManager reports CanFightAgainstPlayer is the canvas closed and
            // LevelManager enabled. Input is unlocked only at the start of the day, so after the
            // end-of-day run the level stays disabled and input stays locked.
            if (MonoSingleton<GameManager>.Instance.CanFightAgainstPlayer)
            {
                StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));
                MonoSingleton<LevelManager>.Instance.enabled = start;
                if(start)
                    MonoSingleton<InputManager>.Instance.Unlocked();
            }
        }
    }

    public IEnumerator GameOverAssistantDialogue()
    {
        MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
        string key = string.Empty;
        
        // Below 6 in both allowed and hit people, and also with a BAD_SOCIAL game over below 8
        // allowed people, the same fixed key is used.
        if ((MonoSingleton<StatManager>.Instance.SessionStats.SessionAllowedPeople < 6 &&
            MonoSingleton<StatManager>.Instance.SessionStats.SessionHitPeople < 6))
        {
            key = "DONNIE_GAME_OVER_6_0_";
        }
        else if(MonoSingleton<LoadManager>.Instance.GameOver.Equals(CinematicManager.eGameOver.BAD_SOCIAL) && MonoSingleton<StatManager>.Instance.SessionStats.SessionAllowedPeople < 8)
        {
            key = "DONNIE_GAME_OVER_6_0_"; // Hack. The donnie order is de same than bad_social order
        }
        else
        {
            // Any other game over uses the enum's integer value. For example, a value of 3 gives
            // "DONNIE_GAME_OVER_3_0_".
            key = "DONNIE_GAME_OVER_" + (int)MonoSingleton<LoadManager>.Instance.GameOver + "_0_";
        }

        string key2 = string.Empty;
        int i = 0;

        MonoSingleton<InputManager>.Instance.Locked();
        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
        while (true)
        {
            // Keys here carry only one speaker name, not a pair.
            string key1 = key + i + SEPARATOR + ASSISTANT_KEY;
            key2 = key + i + SEPARATOR + PLAYER_KEY;

            if (!GetText(key1).Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.ASSISTANT_IN_ORDER, key1);
            }
            else if (!GetText(key2).Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.PLAYER, key2);
            }
            else
            {
                break;
            }
            i++;
        }

        // Waits for the ordered lines, then clears the main queue and closes the last bubble.
        while (IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }
        // ClearDialogues runs on its own, so the canvas change and the unlock below happen without
        // waiting for the last bubble to close.
        StartCoroutine(ClearDialogues());
        StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));
        MonoSingleton<InputManager>.Instance.Unlocked();
    }

    public IEnumerator AssistantTutorial(string key, int it = 0, bool unlockInput = false)
    {
        // For example, key "TUT" with it 2 gives the base "TUT_2_", and the lines are "TUT_2_0_"
        // followed by the speaker pair.
        string key0 = key + SEPARATOR + it + SEPARATOR;
        string key2 = string.Empty;
        int i = 0;

        // Locks input; it is unlocked at the end only when unlockInput is true.
        MonoSingleton<InputManager>.Instance.Locked();
        while (true)
        {
            string key1 = key0 + i + SEPARATOR + ASSISTANT_KEY + SEPARATOR + PLAYER_KEY;
            key2 = key0 + i + SEPARATOR + PLAYER_KEY + SEPARATOR + ASSISTANT_KEY;

            if (!GetText(key1).Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.ASSISTANT_IN_ORDER, key1);
            }
            else if (!GetText(key2).Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.PLAYER, key2);
            }
            else
            {
                break;
            }
            i++;
        }

        // Groups as (ordered dialogue active and no tutorial pause) or game pause or black-fade
        // pause. A TUTORIAL_PAUSE line therefore ends the wait early, with its bubble held open,
        // while either pause keeps it waiting.
        while (IsActiveDialogueUINotDonnie && !m_PauseTutorial || MonoSingleton<InputManager>.Instance.Pause || MonoSingleton<BlackFadeManager>.Instance.Pause)
        {
            yield return null;
        }

        if (unlockInput)
        {
            MonoSingleton<InputManager>.Instance.Unlocked();
        }
    }

    public void AssistantReferenceKeyDialogue(string key)
    {
        string key1 = string.Empty;
        string key2 = string.Empty;
        // Reads the starting index from the fourth underscore-separated part. For example,
        // "DIALOGUE_DAY5_0_7" gives 7. Convert.ToInt32 throws if that part is not a number.
        int i = Convert.ToInt32(key.Split('_')[3]);
        // Drops the last character, so "DIALOGUE_DAY5_0_7" becomes the base "DIALOGUE_DAY5_0_" and
        // the run begins at that index.
        key = key.Remove(key.Length - 1);
        while (true)
        {
            key1 = key + i + SEPARATOR + ASSISTANT_KEY + SEPARATOR + PLAYER_KEY;
            key2 = key + i + SEPARATOR + PLAYER_KEY + SEPARATOR + ASSISTANT_KEY;

            if (!GetText(key1).Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.ASSISTANT_IN_ORDER, key1);
            }
            else if (!GetText(key2).Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.PLAYER, key2);
            }
            else
            {
                break;
            }
            i++;
        }

        // Queues the lines without waiting and leaves lastKey unchanged. A choice made here
        // continues from the previous base key.
        string keyopt = key + i + SEPARATOR + ASSISTANT_KEY + SEPARATOR + PLAYER_KEY + SEPARATOR + OPT;
        keyoptSelected = key + i + SEPARATOR + PLAYER_KEY + SEPARATOR + ASSISTANT_KEY + SEPARATOR + OPT;
        string value = MonoSingleton<LanguageManager>.Instance.GetText(keyopt);
        // Opens the selector only when an option prompt exists at the index where the run ended.
        if (!value.Contains(LanguageManager.BAD_KEY))
        {
            List<string> opts = new List<string>();
            int j = 1;
            while (true)
            {
                string text = MonoSingleton<LanguageManager>.Instance.GetText(keyopt + SEPARATOR + j);
                if (!text.Contains(LanguageManager.BAD_KEY))
                {
                    opts.Add(keyopt + SEPARATOR + j);
                }
                else
                {
                    break;
                }
                j++;
            }
            MonoSingleton<GameManager>.Instance.ActiveSelectorWindow(keyopt, opts.ToArray(), DialogueActive.ASSISTANT_IN_ORDER);
        }


    }

    public IEnumerator AssistantElection(int option)
    {
        string key2 = string.Empty;
        // Continues after the option index. For example, "DIALOGUE_DAY5_0_3_" + PLAYER_KEY + "_" +
        // ASSISTANT_KEY + "_OPT" has "3" as part 3, so i starts at 4.
        int i = Convert.ToInt32(keyoptSelected.Split('_')[3]) + 1;
        bool unlockInput = true;
        while (true)
        {
            // For example, lastKey "DIALOGUE_DAY5_0_" with i 4 and option 2 gives
            // "DIALOGUE_DAY5_0_4_" + ASSISTANT_KEY + "_" + PLAYER_KEY + "_OPT_2".
            string key1 = lastKey + i + SEPARATOR + ASSISTANT_KEY + SEPARATOR + PLAYER_KEY + SEPARATOR + OPT + SEPARATOR + option;
            key2 = lastKey + i + SEPARATOR + PLAYER_KEY + SEPARATOR + ASSISTANT_KEY + SEPARATOR + OPT + SEPARATOR + option;
            string text = MonoSingleton<LanguageManager>.Instance.GetText(key1);
            string text2 = MonoSingleton<LanguageManager>.Instance.GetText(key2);
            // A line whose text contains LanguageManager.REFERENCE points to another run instead
            // of being shown. Its second space-separated word is that run's key.
            if (!text.Contains(LanguageManager.BAD_KEY) && text.Contains(LanguageManager.REFERENCE))
            {
                unlockInput = false;
                // The referenced run is queued at once, and this loop then keeps checking later
                // indices.
                string newKey = text.Split(' ')[1];
                AssistantReferenceKeyDialogue(newKey);
            }
            else if (!text.Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.ASSISTANT_IN_ORDER, key1);
            }
            else if (!text2.Contains(LanguageManager.BAD_KEY))
            {
                RequestDialogueUI(DialogueActive.PLAYER, key2);
            }
            else
            {
                break;
            }
            i++;
        }

        while (IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }

        // When a reference was followed, input stays locked and the referenced run's own options
        // take over.
        if (unlockInput)
        {
            MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));
            MonoSingleton<LevelManager>.Instance.enabled = true;
            MonoSingleton<InputManager>.Instance.Unlocked();
        }
    }
    public bool TutorialNotPause
    {
        get { return m_TutorialNotPause; }
        set
        {
            m_TutorialNotPause = value;
            // Disables the options selector on the clipboard while the tutorial flag is set.
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.Selectors[(int)Clipboard.Postit.OPTIONS].interactable = !value;
        }
    }

    public IEnumerator AssistantInitTutorial(LevelManager.Tutorial tutorial)
    {
        // The ENTER tutorial alternates between a dialogue segment and a player action. Each
        // segment ends on a tutorial pause, an arrow marks the target, and the coroutine polls
        // until the action happens and then clears the pause.
        if(tutorial.Ttype == SpecialTutorial.TutotrialType.ENTER)
        {
            MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
            MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
            // Segment 0 returns once its text hits a tutorial pause or its ordered dialogue ends.
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 0));
            // Points at the first queue position and makes the queue clickable with two entries
            // excluded.
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CUSTOMER,true,MonoSingleton<GameManager>.Instance.PositionQueue[0].transform.position);
            MonoSingleton<GameManager>.Instance.ClickableQueue(false, true);
            MonoSingleton<InputManager>.Instance.Unlocked();
            MonoSingleton<GameManager>.Instance.m_ActiveCustomers[1].SetClickableCustomer(false);
            MonoSingleton<GameManager>.Instance.m_ActiveCustomers[5].SetClickableCustomer(false);// clickable false de los que no se deben seleccionar

            // Continues once the player selects a customer.
            while (MonoSingleton<GameManager>.Instance.SelectedCustomer == null)
            {
                yield return null;
            }
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CUSTOMER, false, Vector3.zero);

            // Closes the bubble held by the pause so the next segment can play.
            DeactivePauseTutorial();
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 1));
            MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
            // Waits until CanvasManager reports ArrowIsDeactivate before showing the next arrow.
            while (!MonoSingleton<CanvasManager>.Instance.ArrowIsDeactivate)
            {
                yield return null;
            }
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.ENTER_BUTTON,true);
            MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.ENTER,true);
            // Enables only the enter button and waits until the selected customer's state machine
            // reaches CustomerEnterDiscoState, then until the selection clears.
            while (!(MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerEnterDiscoState))
            {
                yield return null;
            }
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.ENTER_BUTTON, false);
            while (MonoSingleton<GameManager>.Instance.SelectedCustomer != null)
            {
                yield return null;
            }
            // Segment 2 repeats the selection step, now with entry 1 clickable, and leads into the
            // leave step.
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 2));
            MonoSingleton<GameManager>.Instance.ClickableQueue(false, true);
            MonoSingleton<GameManager>.Instance.m_ActiveCustomers[1].SetClickableCustomer(true);
            MonoSingleton<InputManager>.Instance.Unlocked();
            while (!MonoSingleton<CanvasManager>.Instance.ArrowIsDeactivate)
            {
                yield return null;
            }

            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CUSTOMER, true, MonoSingleton<GameManager>.Instance.PositionQueue[0].transform.position);
            while (MonoSingleton<GameManager>.Instance.SelectedCustomer == null)
            {
                yield return null;
            }
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CUSTOMER, false);
            while (!MonoSingleton<CanvasManager>.Instance.ArrowIsDeactivate)
            {
                yield return null;
            }
            // Same pattern for the leave button, which waits for CustomerLeaveState.
            DeactivePauseTutorial();
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 3));
            MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
            while (!MonoSingleton<CanvasManager>.Instance.ArrowIsDeactivate)
            {
                yield return null;
            }
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.BEAT_IT_BUTTON, true);
            MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT,true);
            while (!(MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerLeaveState))
            {
                yield return null;
            }
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.BEAT_IT_BUTTON,false);
            while (MonoSingleton<GameManager>.Instance.SelectedCustomer != null)
            {
                yield return null;
            }
            // If the clipboard is not deactivated, waits out any transition and then closes the
            // left canvas before segment 4.
            if(MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState != Clipboard.State.DEACTIVATE)
            {
                while (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.TRANSITION){ yield return null; }
                yield return MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE);
            }
            MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 4));
            while (!MonoSingleton<CanvasManager>.Instance.ArrowIsDeactivate)
            {
                yield return null;
            }

            // The tutorial flag disables the options selector during the clipboard steps.
            TutorialNotPause = true;

            clickOnClipboard = false;
            clickOnPostIt = false;
            MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CLIPBOARD, true);
            // Continues once clickOnClipboard is true. The flag is cleared just above so an
            // earlier click does not count.
            while (!clickOnClipboard)
            {
                yield return null;
            }
            // Blocks the clipboard and closes the paused bubble without closing the canvas.
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CLIPBOARD, false);
            DeactivePauseTutorial(false);
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 5));
            while (!MonoSingleton<CanvasManager>.Instance.ArrowIsDeactivate)
            {
                yield return null;
            }
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.HELP_TAG, true);
            while (!clickOnPostIt)
            {
                yield return null;
            }
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.HELP_TAG, false);
            DeactivePauseTutorial(false);
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 6));
            // Waits until no assistant bubble is open or queued and an ordered line is being
            // typed.
            while (IsActiveDialogueDonnie || DialogueUIRequestDonnie.Count > 0 || !m_AppearTextActive)
            {
                yield return null;
            }
            // Makes the whole queue clickable, unblocks the clipboard, and waits for a customer to
            // be selected before ending the pause.
            MonoSingleton<GameManager>.Instance.ClickableQueue(true, true);
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
            MonoSingleton<InputManager>.Instance.Unlocked();

            while (MonoSingleton<GameManager>.Instance.SelectedCustomer == null)
            {
                yield return null;
            }
            DeactivePauseTutorial(false);

            // Re-enables the options selector.
            TutorialNotPause = false;
        }
        else if(tutorial.Ttype == SpecialTutorial.TutotrialType.VIP)
        {
            // The VIP and TICKET flows first close an open clipboard, waiting out any transition.
            if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState != Clipboard.State.DEACTIVATE)
            {
                while (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.TRANSITION) { yield return null; }
                yield return MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE);
            }
            // Blocks the clipboard and disables the selector buttons until the end of the flow.
            TutorialNotPause = true;
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
            // The arguments set here are restored with true as the first argument at the end of
            // the flow.
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(false, true);

            MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 0));

            clickOnClipboard = false;
            clickOnPostIt = false;
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CLIPBOARD, true);
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
            // The clipboard is unblocked only while the player is asked to click it.
            while (!clickOnClipboard)
            {
                yield return null;
            }
            DeactivePauseTutorial(true);
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CLIPBOARD, false);
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;

            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 1));

            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.VIP_TAG, true);
            // After the tag click, the pause is cleared and the bubble closed directly, with the
            // same effect as DeactivePauseTutorial(true).
            while (!clickOnPostIt)
            {
                yield return null;
            }
            // Clearing the pause before the close lets DeactiveCurrentDialogueUI fade the bubble
            // out.
            m_PauseTutorial = false;
            DeactiveCurrentDialogueUI(true);
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.VIP_TAG, false);

            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 2));

            MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
            yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));

            MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 3));
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;

            yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));

            // Removes the first event and the first tutorial, so this tutorial must be first in
            // both GameManager lists.
            MonoSingleton<GameManager>.Instance.Events.Remove(MonoSingleton<GameManager>.Instance.Events[0]);
            MonoSingleton<GameManager>.Instance.Tutorials.Remove(MonoSingleton<GameManager>.Instance.Tutorials[0]);

            // Restores the selector buttons and the options selector.
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true, true);
            TutorialNotPause = false;
        }
        else if (tutorial.Ttype == SpecialTutorial.TutotrialType.TICKET)
        {
            // Same opening as VIP, and it also hides the basic rules' next button and page number
            // until the end.
            if (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState != Clipboard.State.DEACTIVATE)
            {
                while (MonoSingleton<CanvasManager>.Instance.m_Clipboard.CurrentState == Clipboard.State.TRANSITION) { yield return null; }
                yield return MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE);
            }
            TutorialNotPause = true;
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
            // The next button and page number are shown again after the last segment.
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.m_NextButton.SetActive(false);
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.m_NumberFoot.gameObject.SetActive(false);
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(false, false);

            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 0));

            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CLIPBOARD, true);
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
            clickOnClipboard = false;
            // Continues once clickOnClipboard is true; it was cleared just above so only a new
            // click counts.
            while (!clickOnClipboard)
            {
                yield return null;
            }
            DeactivePauseTutorial(true);
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.CLIPBOARD, false);
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 1));

            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.HELP_TAG, true);
            while (!clickOnPostIt)
            {
                yield return null;
            }
            DeactivePauseTutorial(true);
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.HELP_TAG, false);
            // The ticket arrows are switched between segments 2, 3 and 4 without waiting for
            // player input.
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.TICKET, true);

            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 2));
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.TICKET, false);

            // Each AssistantTutorial segment returns when its dialogue ends or hits a tutorial
            // pause.
            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 3));
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.TICKET_TEXT, true);

            yield return StartCoroutine(AssistantTutorial(tutorial.DialogueKey, 4));
            MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.TICKET_TEXT, false);
            MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;

            yield return StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));

            // Removes the first event and the first tutorial, as the VIP flow does, before
            // restoring the rules page controls.
            MonoSingleton<GameManager>.Instance.Events.Remove(MonoSingleton<GameManager>.Instance.Events[0]);
            MonoSingleton<GameManager>.Instance.Tutorials.Remove(MonoSingleton<GameManager>.Instance.Tutorials[0]);
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.m_NextButton.SetActive(true);
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.m_BasicRules.m_NumberFoot.gameObject.SetActive(true);

            // Restores the selector buttons with the same second argument used when disabling
            // them.
            MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true, false);

            TutorialNotPause = false;
        }
    }

#endregion UIFunctions
}
