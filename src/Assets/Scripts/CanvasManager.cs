/*
 * Runs the game's UI canvas as a singleton. The left side switches between the player camera view,
 * the clipboard and a sliding action-button container. The right side slides the selected
 * customer's camera view and its button panel in and out. Side changes go through the
 * ChangeLeftState and ChangeRightState coroutines, which queue callers by ticket and share the
 * m_DoingFadeLeft/m_DoingFadeRight flags; the selector window, document delivery and Deactivate
 * wait on or set those flags rather than racing each other. Moves use FadeMoveElement on world x
 * positions, alpha fades are frame-driven loops, and each finished side change calls
 * DialogueManager.CheckUIRequest. Start must run first, because it caches the cameras, selector
 * children and in-canvas positions that everything else reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
public class CanvasManager : MonoSingleton<CanvasManager>
{
    public static string UI_LAYER = "UI";
    public static string CUSTOMER_UI_LAYER = "CustomerUI";
    public static string CUSTOMER_LAYER = "Customer";
    public static string INSPECTABLE = "Inspectable";
    public static string NOT_RENDER = "Not Render";
    public GameObject ConfirmDialogue;
    /// <summary>
    /// Paler tints that ActiveTicket uses instead of pure green, yellow and red when a ticket is
    /// not correct.
    /// </summary>
    Color GREEN_FAKE = new Color(0.5f, 1f, 0.5f, 1f);
    Color YELLOW_FAKE = new Color(1f, 1f, 0.5f, 1f);
    Color RED_FAKE = new Color(1f, 0.5f, 0.5f, 1f);
    /// <summary>
    /// Pulse range and rate for ScaleClipboardButton: at 0.5 per second, going between 1 and 1.2
    /// takes 0.4 s each way.
    /// </summary>
    private const float MAX_SCALE_CLIPBOARD_BUTTON = 1.2f;
    private const float MIN_SCALE_CLIPBOARD_BUTTON = 1f;
    private const float INCREASE_SCALE_CLIPBOARD_BUTTON = 0.5f;
    public List<Button> Buttons = new List<Button>();
    /// <summary>
    /// World positions that park the player and customer aux cameras out of view; FadeMoveElement
    /// slides them between these x values and 0.
    /// </summary>
    private Vector3 m_posIniPlayerUI = new Vector3(6f, 0f, 0f);
    private Vector3 m_posIniCustomerUI = new Vector3(-12f, 0f, 0f);
    /// <summary>
    /// Canvas camera positions captured in Start, used by CalculateFadeInPosition as the base for
    /// the off-screen offsets.
    /// </summary>
    private Vector3 m_PosAuxIniPlayer;
    private Vector3 m_PosAuxIniCustomer;
    [HideInInspector]
    public Camera m_CanvasCustomerCamera;
    [HideInInspector]
    public Camera m_CanvasPlayerCamera;
    public RectTransform m_ClipboardButton;
    private const float TIME_FADE_BACKGROUND_PAUSE = 0.5f;
    private bool m_DoingFadeLeft;
    private bool m_DoingFadeRight;
    public Image m_BackgroundPause;
    private Color m_ColorBackgroundPause;
    public Image m_ImageDialoguePlayer;
    public Text m_DialoguePlayer;
    public Image m_ImageDialogueThought;
    public Text m_DialogueThought;
    public Image m_ImageDialogueCustomer;
    public Text m_DialogueCustomer;
    public Image m_ImageDialogueAssistant;
    public Image[] m_ImageDialogueAssistantDonie;
    public Animator m_AnimatorDonnie;
    public Text m_DialogueAssistant;
    public Image m_ImageDialogueRight;
    public Text m_DialogueRight;
    public Image m_ImageDialogueLeftFight;
    public Text m_DialogueLeftFight;
    private List<Button> m_DialoguesUIButtons = new List<Button>();
    [HideInInspector]
    public bool hitAnimationActive = false;
    public Sprite m_SpriteLogoTicket1;
    public Sprite m_SpriteLogoTicket2;
    public Sprite m_SpriteLogoTicket3;
    /// <summary>
    /// Both fade durations are in seconds. TIME_FADE_CANVAS also sets the duration of every
    /// FadeMoveElement slide.
    /// </summary>
    private const float TIME_FADE_CHOSE_WINDOW = 0.5f;
    public const float TIME_FADE_CANVAS = 0.2f;
    public List<RectTransform> m_PositionArrows;
    public Animator m_Arrow;
    public Transform m_ContainerArrow;
    public Transform m_ContainerPauseArrow;
    public Clipboard m_Clipboard;
    public GameObject m_DialogueGroupOfButtons;
    public GameObject m_ButtonsContainer;
    public GameObject m_ButtonsImageAtRight;
    public GameObject m_ButtonsContainerPositionOutCanvas;
    public GameObject m_ButtonsImageAtRightPositionOutCanvas;
    /// <summary>
    /// Target x for sliding the containers in, recomputed on each slide from the Start value scaled
    /// by the current screen width.
    /// </summary>
    private float m_ButtonsContainerPositionInCanvas;
    private float m_ButtonsImageAtRightPositionInCanvas;
    private Customer m_CustomerFadeInAux;
    /// <summary>
    /// True while a button container slide started with checkFlag runs; ChangeLeftState waits on it
    /// so containers never get two slides at once.
    /// </summary>
    private bool m_TransitionButtons;
    private bool m_ClipboardBlocked;
    public GameObject m_ContainerDialogues;
    public GameObject m_ContainerSelectorWindow3;
    public GameObject m_ContainerSelectorWindow2;
    public GameObject m_ContainerPause;
    public GameObject m_ContainerNotPause;
    private List<Image> m_ImagesSelectorWindow3 = new List<Image>();
    private List<Text> m_TextSelectorWindow3 = new List<Text>();
    private List<Button> m_ButtonsSelectorWindow3 = new List<Button>();
    private List<Image> m_ImagesSelectorWindow2 = new List<Image>();
    private List<Text> m_TextSelectorWindow2 = new List<Text>();
    private List<Button> m_ButtonsSelectorWindow2 = new List<Button>();
    /// <summary>
    /// Point at either the two-option or the three-option lists. They are set in
    /// ActiveSelectorWindow and read by the fade and deactivate coroutines, so those need an
    /// earlier successful activation.
    /// </summary>
    private List<Image> m_SelectorImageActive;
    private List<Text> m_SelectorTextActive;
    private List<Button> m_SelectorButtonActive;
    private GameObject m_ContainerSelectorActive;
    public Image m_DialogueSelectorImage;
    public Text m_DialogueSelectorText;
    public Image[] m_Background;
    /// <summary>
    /// Screen width at Start; dividing the current width by it rescales the stored container x
    /// positions after a resolution change.
    /// </summary>
    private int WidthIni;
    private float m_PosAuxButtonsContainerPositionInCanvas;
    private float m_PosAuxButtonsImageAtRightPositionInCanvas;
    public RectTransform ArrowSelector;
    public Animator ArrowLeft;
    public Animator ArrowRight;
    const string TICKET_TEXT_KEY = "TICKET_TITLE_";
    /// <summary>
    /// Left-side modes. The _BUTTONS variants mean the action-button container is also slid in;
    /// ChangeLeftState compares old and new variants to decide whether it moves.
    /// </summary>
    public enum LeftCanvasState
    {
        NONE,
        NONE_BUTTONS,
        WARREN,
        CLIPBOARD,
        WARREN_BUTTONS,
        CLIPBOARD_BUTTONS
    }
    public enum RightCanvasState
    {
        NONE,
        ONE_CUSTOMER
    }
    /// <summary>
    /// Alpha applied to every ticket logo colour in ActiveTicket.
    /// </summary>
    const float OPACITTY_LOGO = 0.765f;
    /// <summary>
    /// Reset to false at the end of every ChangeLeftState.
    /// </summary>
    public bool DontReturnBribery = false;
    private LeftCanvasState m_LeftCanvas;
    private RightCanvasState m_RightCanvas;
    /// <summary>
    /// Once set by ExitScaleClipboardButton, the pulse loop finishes its current shrink and stops
    /// at scale 1.
    /// </summary>
    private bool m_ExitScaleClipboardButton;
    /// <summary>
    /// True when layer 0 of the arrow animator is in the "Base Layer.ArrowDeactivate" state,
    /// compared by hash.
    /// </summary>
    public bool ArrowIsDeactivate
    {
        get
        {
            return m_Arrow.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.ArrowDeactivate");
        }
    }
    [HideInInspector]
    public CreditsManager CreditComponent;
    public RectTransform[] ButtonContainers;
    
    public List<Button> ButtonsSelectorWindow3
    {
        get { return m_ButtonsSelectorWindow3; }
    }
    public List<Button> ButtonsSelectorWindow2
    {
        get { return m_ButtonsSelectorWindow2; }
    }
    /// <summary>
    /// SelectorWindowCalled is raised as soon as a selector is requested, even while it still waits
    /// for dialogue. SelectorWindowActive is raised once it actually starts showing.
    /// DeactiveSelectorWindow clears both.
    /// </summary>
    public bool SelectorWindowCalled = false;
    public bool SelectorWindowActive = false;
    [HideInInspector]
    public bool CanSelect = false;
    public bool BlockClipboard
    {
        get { return m_ClipboardBlocked; }
        set
        {
            m_ClipboardBlocked = value;
        }
    }
    /// <summary>
    /// True while ActiveClipBoardDocuments opens the clipboard from a non-WARREN state and fades
    /// its documents in.
    /// </summary>
    public bool FadeBribery = false;
    public LeftCanvasState LeftCanvas { get { return m_LeftCanvas; } }
    public RightCanvasState RightCanvas { get { return m_RightCanvas; } }
    public bool DoingFadeLeft { get { return m_DoingFadeLeft; } }
    public bool DoingFadeRight { get { return m_DoingFadeRight; } }
    /// <summary>
    /// True while either side is mid-transition.
    /// </summary>
    public bool DoingFade { get { return m_DoingFadeRight || m_DoingFadeLeft; } }
    /// <summary>
    /// Sets fixed anchored positions and a 1.5 scale on five button containers. The rest of this
    /// method depends on CameraManager's camera fields already being assigned.
    /// </summary>
    private void Start () {
		if(ButtonContainers != null)
        {
            ButtonContainers[0].anchoredPosition = new Vector2(87, 143);
            ButtonContainers[0].localScale = new Vector3(1.5f, 1.5f, 1f);
            ButtonContainers[1].anchoredPosition = new Vector2(70, 63);
            ButtonContainers[1].localScale = new Vector3(1.5f, 1.5f, 1f);
            ButtonContainers[2].anchoredPosition = new Vector2(35, 138);
            ButtonContainers[2].localScale = new Vector3(1.5f, 1.5f, 1f);
            ButtonContainers[3].anchoredPosition = new Vector2(-16, 54);
            ButtonContainers[3].localScale = new Vector3(1.5f, 1.5f, 1f);
            ButtonContainers[4].anchoredPosition = new Vector2(-44, 125);
            ButtonContainers[4].localScale = new Vector3(1.5f, 1.5f, 1f);
        }
        // Cameras are cached first because their start positions are read right after.
        m_CanvasPlayerCamera = MonoSingleton<CameraManager>.Instance.m_canvasCameraPlayer;
        m_CanvasCustomerCamera = MonoSingleton<CameraManager>.Instance.m_CanvasCameraCustomer;
        m_PosAuxIniPlayer = m_CanvasPlayerCamera.transform.position;
        m_PosAuxIniCustomer = m_CanvasCustomerCamera.transform.position;

        // Keeps the full pause-background colour as the fade target, then starts it fully
        // transparent.
        m_ColorBackgroundPause = m_BackgroundPause.color;
        Color col = m_ColorBackgroundPause;
        col.a = 0f;
        m_BackgroundPause.color = col;

        // Records the in-canvas x of both button containers at the current width, then moves them
        // to their out-of-canvas markers while keeping their own y. ChangeLeftState and
        // ChangeRightState slide them back using these stored values.
        WidthIni = Screen.width;
        m_PosAuxButtonsContainerPositionInCanvas = m_ButtonsContainer.transform.position.x;
        m_PosAuxButtonsImageAtRightPositionInCanvas = m_ButtonsImageAtRight.transform.position.x;
        Vector3 posAux;
        posAux = m_ButtonsContainerPositionOutCanvas.transform.position;
        posAux.y = m_ButtonsContainer.transform.position.y;
        m_ButtonsContainer.transform.position = posAux;
        posAux = m_ButtonsImageAtRightPositionOutCanvas.transform.position;
        posAux.y = m_ButtonsImageAtRight.transform.position.y;
        m_ButtonsImageAtRight.transform.position = posAux;

        m_DialoguesUIButtons.Add(m_ImageDialoguePlayer.gameObject.GetComponent<Button>());
        m_DialoguesUIButtons.Add(m_ImageDialogueCustomer.gameObject.GetComponent<Button>());
        m_DialoguesUIButtons.Add(m_ImageDialogueAssistant.gameObject.GetComponent<Button>());

        // Both aux cameras start parked off-screen, which matches the NONE initial states of
        // m_LeftCanvas and m_RightCanvas.
        MonoSingleton<CameraManager>.Instance.m_PosAuxCameraPlayer.transform.position = m_posIniPlayerUI;
        MonoSingleton<CameraManager>.Instance.m_PosAuxCameraCustomer.transform.position = m_posIniCustomerUI;
        // InitialDeactivate fills the selector lists, so it must run before anything opens a
        // selector window.
        InitialDeactivate();
        m_ContainerSelectorWindow3.SetActive(false);
        m_ContainerSelectorWindow2.SetActive(false);
        CalculateFadeInPosition(false);
        ConfirmDialogue.SetActive(false);
        SetActiveButtons(false);
        ArrowSelector.gameObject.SetActive(false);
    }
    /// <summary>
    /// Caches every Image, Text and Button under both selector windows, in GetComponentsInChildren
    /// order, into the per-window lists. It zeroes image and text alpha and disables the buttons so
    /// FadeSelectorWindow can later fade them from 0. It also empties and hides the speech bubbles.
    /// </summary>
    private void InitialDeactivate()
    {
        Color col;
        Image[] ImgAux = m_ContainerSelectorWindow3.GetComponentsInChildren<Image>();
        for (int i = 0; i < ImgAux.Length; i++)
        {
            col = ImgAux[i].color;
            col.a = 0f;
            ImgAux[i].color = col;
            m_ImagesSelectorWindow3.Add(ImgAux[i]);
        }

        Text[] TxtAux = m_ContainerSelectorWindow3.GetComponentsInChildren<Text>();
        for (int i = 0; i < TxtAux.Length; i++)
        {
            col = TxtAux[i].color;
            col.a = 0f;
            TxtAux[i].color = col;
            m_TextSelectorWindow3.Add(TxtAux[i]);
        }

        // The button index in the list matches the loop index because the list starts empty, which
        // InitialDeactivate relies on by running only once.
        Button[] BtnAux = m_ContainerSelectorWindow3.GetComponentsInChildren<Button>();
        for (int i = 0; i < BtnAux.Length; i++)
        {
            m_ButtonsSelectorWindow3.Add(BtnAux[i]);
            m_ButtonsSelectorWindow3[i].interactable = false;
        }

        ImgAux = m_ContainerSelectorWindow2.GetComponentsInChildren<Image>();
        for (int i = 0; i < ImgAux.Length; i++)
        {
            col = ImgAux[i].color;
            col.a = 0f;
            ImgAux[i].color = col;
            m_ImagesSelectorWindow2.Add(ImgAux[i]);
        }

        TxtAux = m_ContainerSelectorWindow2.GetComponentsInChildren<Text>();
        for (int i = 0; i < TxtAux.Length; i++)
        {
            col = TxtAux[i].color;
            col.a = 0f;
            TxtAux[i].color = col;
            m_TextSelectorWindow2.Add(TxtAux[i]);
        }

        BtnAux = m_ContainerSelectorWindow2.GetComponentsInChildren<Button>();
        for (int i = 0; i < BtnAux.Length; i++)
        {
            m_ButtonsSelectorWindow2.Add(BtnAux[i]);
            m_ButtonsSelectorWindow2[i].interactable = false;
        }

        // All speech bubbles start blank and transparent; ActiveSelectorWindow and the dialogue
        // code fade them in later.
        m_DialogueCustomer.text = string.Empty;
        m_DialoguePlayer.text = string.Empty;
        m_DialogueThought.text = string.Empty;
        m_DialogueAssistant.text = string.Empty;
        m_DialogueRight.text = string.Empty;

        col = m_ImageDialoguePlayer.color;
        col.a = 0f;
        m_ImageDialoguePlayer.color = col;
        col = m_DialoguePlayer.color;
        col.a = 0f;
        m_DialoguePlayer.color = col;
        col = m_DialogueThought.color;
        col.a = 0f;
        m_DialogueThought.color = col;
        col = m_ImageDialogueCustomer.color;
        col.a = 0f;
        m_ImageDialogueCustomer.color = col;
        col = m_DialogueCustomer.color;
        col.a = 0f;
        m_DialogueCustomer.color = col;
        col = m_ImageDialogueAssistant.color;
        col.a = 0f;
        m_ImageDialogueAssistant.color = col;
        for (int i = 0; i < m_ImageDialogueAssistantDonie.Length; i++)
        {
            col = m_ImageDialogueAssistantDonie[i].color;
            col.a = 0f;
            m_ImageDialogueAssistantDonie[i].color = col;
        }
        col = m_DialogueAssistant.color;
        col.a = 0f;
        m_DialogueAssistant.color = col;
        col = m_ImageDialogueLeftFight.color;
        col.a = 0f;
        m_ImageDialogueLeftFight.color = col;
        col = m_DialogueLeftFight.color;
        col.a = 0f;
        m_DialogueLeftFight.color = col;
        col = m_ImageDialogueRight.color;
        col.a = 0f;
        m_ImageDialogueRight.color = col;
        col = m_DialogueRight.color;
        col.a = 0f;
        m_DialogueRight.color = col;

    }
    /// <summary>
    /// Shows a question in the chosen speaker's bubble, then a 2- or 3-option window. Steps: wait
    /// for other dialogue, pick bubble and window, fill texts, size option backgrounds, fade the
    /// bubble in, type the question, fade the options in, then enable the option buttons.
    /// DeactiveSelectorWindow undoes this.
    /// </summary>
    public IEnumerator ActiveSelectorWindow(string questionKey,string[] optionKeys, DialogueManager.DialogueActive target)
    {
        SelectorWindowCalled = true;
        // Waits until no dialogue bubble is on screen. The flag is set again each frame while
        // waiting.
        while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI)
        {
            SelectorWindowCalled = true;
            yield return null;
        }
        SelectorWindowActive = true;
        
        // PLAYER uses the player bubble, both assistant targets use the assistant bubble, and any
        // other target uses the customer bubble.
        if (target == DialogueManager.DialogueActive.PLAYER)
        {
            m_DialogueSelectorImage = m_ImageDialoguePlayer;
            m_DialogueSelectorText = m_DialoguePlayer;
        }else if(target == DialogueManager.DialogueActive.ASSISTANT || target == DialogueManager.DialogueActive.ASSISTANT_IN_ORDER)
        {
            m_DialogueSelectorImage = m_ImageDialogueAssistant;
            m_DialogueSelectorText = m_DialogueAssistant;
        }
        else
        {
            m_DialogueSelectorImage = m_ImageDialogueCustomer;
            m_DialogueSelectorText = m_DialogueCustomer;
        }
        // With any other count an error is logged and the active lists keep what an earlier call
        // set; they are null before any call.
        if (optionKeys.Length == 3)
        {
            m_ContainerSelectorWindow3.SetActive(true);
            m_ContainerSelectorActive = m_ContainerSelectorWindow3;
            m_SelectorImageActive = m_ImagesSelectorWindow3;
            m_SelectorTextActive = m_TextSelectorWindow3;
            m_SelectorButtonActive = m_ButtonsSelectorWindow3;
        }
        else if (optionKeys.Length == 2)
        {
            m_ContainerSelectorWindow2.SetActive(true);
            m_ContainerSelectorActive = m_ContainerSelectorWindow2;
            m_SelectorImageActive = m_ImagesSelectorWindow2;
            m_SelectorTextActive = m_TextSelectorWindow2;
            m_SelectorButtonActive = m_ButtonsSelectorWindow2;
        }
        else
        {
            Debug.LogError("hay que pasar dos o tres parametros como optionkeys");
        }

        // An empty key hides the question text object instead of localising it.
        if (questionKey == string.Empty)
        {
            m_DialogueSelectorText.gameObject.SetActive(false);
        }
        else
        {
            m_DialogueSelectorText.text = MonoSingleton<LanguageManager>.Instance.GetText(questionKey);
        }
        DialogueManager.ResizeImage(m_DialogueSelectorText, m_DialogueSelectorImage, false);

        // Indexes optionKeys by the window's Text children, so the keys must be at least as many
        // as those texts.
        for (int i = 0; i < m_SelectorTextActive.Count; i++)
        {
            m_SelectorTextActive[i].text = MonoSingleton<LanguageManager>.Instance.GetText(optionKeys[i]);
        }
        // Forces a layout pass so the rect widths read next reflect the new option strings.
        Canvas.ForceUpdateCanvases();
        Vector2 rectAux = new Vector2();

        float maxSize = 0f;

        for(int i = 0; i < m_SelectorTextActive.Count; i++)
        {
            if (m_SelectorTextActive[i].rectTransform.rect.width > maxSize)
            {
                maxSize = m_SelectorTextActive[i].rectTransform.rect.width;
            }
        }
        // The option background width is the widest option text plus 200. For example, texts 180,
        // 240 and 210 wide give 440.
        rectAux.x = maxSize + 200f;

        // Resizes only even-indexed images, each keeping its own height.
        for (int i = 0; i < m_SelectorImageActive.Count; i += 2)
        {
            rectAux.y = m_SelectorImageActive[i].rectTransform.rect.height;
            m_SelectorImageActive[i].rectTransform.sizeDelta = rectAux;
        }

        Color colAuxImg = m_DialogueSelectorImage.color;
        float time = 0f;
        float alpha = 0f;
        // Fades only the bubble image over 0.5 s. For example, at 0.25 s the alpha is 0.5; the
        // last frame may step past 1.
        while (alpha < 1f)
        {
            time += Time.deltaTime;
            alpha = time / TIME_FADE_CHOSE_WINDOW;
            colAuxImg.a = alpha;
            m_DialogueSelectorImage.color = colAuxImg;
            yield return null;
        }
        // Blanks the text and makes it opaque so AppearText can reveal the stored string into a
        // visible label.
        string textAux = m_DialogueSelectorText.text;
        m_DialogueSelectorText.text = string.Empty;
        Color colorTextAux = m_DialogueSelectorText.color;
        colorTextAux.a = 1f;
        m_DialogueSelectorText.color = colorTextAux;
        yield return StartCoroutine(MonoSingleton<DialogueManager>.Instance.AppearText(m_DialogueSelectorText, textAux, MonoSingleton<GameManager>.Instance.SelectedCustomer, target));
        // The option window fades in only after the question finishes appearing. The option
        // buttons become clickable, and the main action buttons go off, only after that.
        yield return StartCoroutine(FadeSelectorWindow(true));
        CanSelect = true;
        for (int i = 0; i < m_SelectorButtonActive.Count; i++)
        {
            m_SelectorButtonActive[i].interactable = true;
        }
        SetActiveButtons(false);

    }
    /// <summary>
    /// Disables the option buttons first so no click lands during the fade-out. It then fades the
    /// bubble and options, closes the clipboard if it is open, clears the selector flags and lets
    /// DialogueManager continue.
    /// </summary>
    public IEnumerator DeactiveSelectorWindow()
    {
        CanSelect = false;
        for (int i = 0; i < m_SelectorButtonActive.Count; i++)
        {
            m_SelectorButtonActive[i].interactable = false;
        }      
        // The container is hidden before the fade. The fade still sets every alpha back to 0,
        // ready for the next ActiveSelectorWindow.
        m_ContainerSelectorActive.SetActive(false);
        yield return StartCoroutine(FadeSelectorWindow(false));

        // Skipped while the clipboard is in TRANSITION. Otherwise the toggle maps CLIPBOARD to
        // NONE or WARREN and CLIPBOARD_BUTTONS to WARREN_BUTTONS.
        if (m_Clipboard.CurrentState != Clipboard.State.TRANSITION)
        {
            if (LeftCanvas == LeftCanvasState.CLIPBOARD || LeftCanvas == LeftCanvasState.CLIPBOARD_BUTTONS)
            {
                yield return StartCoroutine(ActivateDeactivateStateClipBoard());
            }
        }
        SelectorWindowCalled = false;
        SelectorWindowActive = false;

        MonoSingleton<DialogueManager>.Instance.CheckUIRequest();
    }
    /// <summary>
    /// Fades the active option images and texts together over 0.5 s. Fading out also takes the
    /// question bubble image and text to 0; fading in leaves the bubble alone, because
    /// ActiveSelectorWindow has already faded it in.
    /// </summary>
    public IEnumerator FadeSelectorWindow(bool fadeIn)
    {
        float time = 0f;
        // Holds one colour per element: images first, then texts offset by the image count, so
        // each element keeps its own RGB while only alpha changes.
        Color[] colorAux = new Color[m_SelectorImageActive.Count + m_SelectorTextActive.Count];
        Color colAuxImg;
        Color colAuxTxt;
        for (int i = 0; i < m_SelectorImageActive.Count; i++)
        {
            colorAux[i] = m_SelectorImageActive[i].color;
        }
        for (int i = 0; i < m_SelectorTextActive.Count; i++)
        {
            colorAux[i + m_SelectorImageActive.Count] = m_SelectorTextActive[i].color;
        }
        bool done = false;
        colAuxImg = m_DialogueSelectorImage.color;
        colAuxTxt = m_DialogueSelectorText.color;

        while (!done)
        {
            time += Time.deltaTime;
            float alpha;
            if (fadeIn)
            {
                alpha = time / TIME_FADE_CHOSE_WINDOW;
            }
            else
            {
                alpha = 1f - (time / TIME_FADE_CHOSE_WINDOW);
                colAuxImg.a = alpha;
                m_DialogueSelectorImage.color = colAuxImg;
                colAuxTxt.a = alpha;
                m_DialogueSelectorText.color = colAuxTxt;
            }
            for (int i = 0; i < m_SelectorImageActive.Count; i++)
            {
                colorAux[i].a = alpha;
                m_SelectorImageActive[i].color = colorAux[i];
            }
            for (int i = 0; i < m_SelectorTextActive.Count; i++)
            {
                colorAux[m_SelectorImageActive.Count + i].a = alpha;
                m_SelectorTextActive[i].color = colorAux[m_SelectorImageActive.Count + i];
            }

            // Ends on the first frame alpha reaches the bound. The value may overshoot slightly,
            // for example 1.03, and is not clamped here.
            if ((fadeIn && alpha >= 1f)|| (!fadeIn && alpha <= 0f))
            {
                done = true;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Hides the confirm popup and gives back input to the clipboard's selector and pause buttons.
    /// </summary>
    public void CancelConfirmDialogue()
    {
        ConfirmDialogue.SetActive(false);
        MenuButtons(true);
    }
    public void ExitConfirmDialogue()
    {
            MonoSingleton<LevelManager>.Instance.GoToMainMenu();
            m_BackgroundPause.gameObject.SetActive(false);
    }
    /// <summary>
    /// Sets interactable on every Button under the clipboard's hidden-selector and pause
    /// containers, in one pass each.
    /// </summary>
    public void MenuButtons(bool activate)
    {
        Button[] aux = m_Clipboard.m_ContainerSelectorsHiden.GetComponentsInChildren<Button>();
        for(int i = 0; i < aux.Length; i++)
        {
            aux[i].interactable = activate;
        }
        aux = m_Clipboard.m_ContainerPause.GetComponentsInChildren<Button>();
        for (int i = 0; i < aux.Length; i++)
        {
            aux[i].interactable = activate;
        }
    }
    /// <summary>
    /// Puts an item, photo, letter or bribe on the clipboard document indexed by its enum value,
    /// then either opens the clipboard showing that document or lets the clipboard deliver it
    /// directly. Nothing happens without a selected customer.
    /// </summary>
    public IEnumerator DeliverItem(bool showClipboard, Clipboard.Document document, Sprite itemSprite = null, bool isPhoto = false, uint money = 0)
    {
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer)
        {
            if (document == Clipboard.Document.ITEM || document == Clipboard.Document.PERSISTENT_ITEM || document == Clipboard.Document.PERSISTENT_ITEM_2)
            {
                // A photo casts that document entry to Bribery to enable its frame, so the entry
                // must be a Bribery. A plain ITEM takes the sprite at native size. Persistent
                // items only get flagged.
                if (isPhoto)
                {
                   ((Bribery)m_Clipboard.m_Documents[(int)document]).m_FramePhoto.enabled = true;
                   m_Clipboard.m_Documents[(int)document].m_Image.sprite = itemSprite;
                }
                else if (document == Clipboard.Document.ITEM)
                {
                    m_Clipboard.m_Documents[(int)document].m_Image.sprite = itemSprite;
                    m_Clipboard.m_Documents[(int)document].m_Image.SetNativeSize();
                }
                else if(document == Clipboard.Document.PERSISTENT_ITEM || document == Clipboard.Document.PERSISTENT_ITEM_2)
                {
                    m_Clipboard.m_Documents[(int)document].m_IsPersistent = true;
                }
            }

            if(document == Clipboard.Document.BRIBERY)
            {
                ((Bribery)m_Clipboard.m_Documents[(int)(Clipboard.Document.BRIBERY)]).ChangeSprite(money);
            }
            // When the clipboard is shown, delivery goes through ActiveClipBoardDocuments;
            // otherwise Clipboard.DeliverItem runs, with the bribe flag passed only for BRIBERY.
            if (showClipboard)
            {
                yield return StartCoroutine(ActiveClipBoardDocuments(MonoSingleton<GameManager>.Instance.SelectedCustomer, new int[] { (int)document }));
            }
            else
            {
                yield return StartCoroutine(m_Clipboard.DeliverItem(document, document == Clipboard.Document.BRIBERY));
            }

            // The letter is marked persistent only after the delivery coroutine has finished.
            if(document == Clipboard.Document.LETTER)
            {
                m_Clipboard.m_Documents[(int)document].m_IsPersistent = true;
            }
        }
    }
    /// <summary>
    /// Opens the clipboard with no new documents, fades document 0 out, toggles the clipboard back,
    /// then starts the next dialogue wait without waiting for it.
    /// </summary>
    public IEnumerator ReturnLetter()
    {
        if (MonoSingleton<GameManager>.Instance.SelectedCustomer)
        {
            yield return StartCoroutine(ActiveClipBoardDocuments(MonoSingleton<GameManager>.Instance.SelectedCustomer, new int[] { }));
            yield return StartCoroutine(m_Clipboard.FadeDocumentation(new int[] { 0 }, false));
            yield return StartCoroutine(ActivateDeactivateStateClipBoard());
            StartCoroutine(MonoSingleton<DialogueManager>.Instance.WaitBetweenDialogues(0));
        }
    }
    /// <summary>
    /// Clears m_ToPlayer on the document at this enum index.
    /// </summary>
    public void DontReturn(Clipboard.Document document)
    {
        m_Clipboard.m_Documents[(int)document].m_ToPlayer = false;
    }

    /// <summary>
    /// Toggles between the clipboard and the other left views. NONE, NONE_BUTTONS and WARREN open
    /// CLIPBOARD; WARREN_BUTTONS and CLIPBOARD_BUTTONS swap with each other. It does nothing while
    /// the clipboard is in TRANSITION or BlockClipboard is set.
    /// </summary>
    public IEnumerator ActivateDeactivateStateClipBoard()
    {
        if (m_Clipboard.CurrentState != Clipboard.State.TRANSITION && !m_ClipboardBlocked)
        {
            if (m_LeftCanvas == LeftCanvasState.NONE || m_LeftCanvas == LeftCanvasState.NONE_BUTTONS || m_LeftCanvas == LeftCanvasState.WARREN)
            {
                yield return StartCoroutine(ChangeLeftState(LeftCanvasState.CLIPBOARD));
            }
            else if (m_LeftCanvas == LeftCanvasState.WARREN_BUTTONS)
            {
                yield return StartCoroutine(ChangeLeftState(LeftCanvasState.CLIPBOARD_BUTTONS));
            }
            else if (m_LeftCanvas == LeftCanvasState.CLIPBOARD)
            {
                // While LevelManager is disabled and a dialogue or selector is showing, closing
                // the clipboard returns to WARREN rather than NONE.
                if (!MonoSingleton<LevelManager>.Instance.enabled)
                {
                    if (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI || SelectorWindowActive)
                    {
                        yield return StartCoroutine(ChangeLeftState(LeftCanvasState.WARREN));
                    }
                    else
                    {
                        yield return StartCoroutine(ChangeLeftState(LeftCanvasState.NONE));
                    }
                }
                else
                {
                    yield return StartCoroutine(ChangeLeftState(LeftCanvasState.NONE));
                }
            }
            else if (m_LeftCanvas == LeftCanvasState.CLIPBOARD_BUTTONS)
            {
                yield return StartCoroutine(ChangeLeftState(LeftCanvasState.WARREN_BUTTONS));
            }
        }
    }
    /// <summary>
    /// True only for the WARREN states.
    /// </summary>
    public bool PlayerInUI
    {
        get { return (m_LeftCanvas == LeftCanvasState.WARREN || m_LeftCanvas == LeftCanvasState.WARREN_BUTTONS); }
    }
    public bool CustomerInUI
    {
        get { return (m_RightCanvas != RightCanvasState.NONE); }
    }
    /// <summary>
    /// Exactly NONE on both sides; NONE_BUTTONS counts as not free.
    /// </summary>
    public bool FreeUI
    {
        get { return (m_LeftCanvas == LeftCanvasState.NONE && m_RightCanvas == RightCanvasState.NONE); }
    }
    /// <summary>
    /// Grabs the customer before the fade so a selection change during it does not change who sends
    /// the document. SendDocument runs on the customer's own component, so its coroutine is tied to
    /// that object, not this manager.
    /// </summary>
    public IEnumerator ChangeDoc()
    {
        Customer custAux = MonoSingleton<GameManager>.Instance.SelectedCustomer;
        yield return StartCoroutine(m_Clipboard.FadeDocumentation(new int[] { 6, 8, 3, 5, 4 }, false));
        yield return custAux.StartCoroutine(custAux.SendDocument());
    }
    /// <summary>
    /// Shows the given document indexes on the clipboard while InputManager.SendingDocs is set. If
    /// the clipboard is closed and no left fade is running, it opens from the current left state.
    /// If the clipboard is already open, the documents are added. In any other case only the flags
    /// are reset.
    /// </summary>
    public IEnumerator ActiveClipBoardDocuments(Customer customer, int[] documents)
    {
        MonoSingleton<InputManager>.Instance.SendingDocs = true;
        if (m_Clipboard.CurrentState == Clipboard.State.DEACTIVATE && !m_DoingFadeLeft)
        {
            m_DoingFadeLeft = true;
            // From WARREN, the player view slides out while the clipboard opens, and the state is
            // set directly instead of going through ChangeLeftState.
            if (m_LeftCanvas == LeftCanvasState.WARREN || m_LeftCanvas == LeftCanvasState.WARREN_BUTTONS)
            {
                StartCoroutine(FadeMoveElement(MonoSingleton<CameraManager>.Instance.m_PosAuxCameraPlayer, m_posIniPlayerUI.x, false));
            }
            if (m_LeftCanvas == LeftCanvasState.WARREN)
            {
                yield return StartCoroutine(m_Clipboard.ActiveClipboard(customer, documents));
                m_LeftCanvas = LeftCanvasState.CLIPBOARD;
            }
            else if (m_LeftCanvas == LeftCanvasState.WARREN_BUTTONS)
            {
                yield return StartCoroutine(m_Clipboard.ActiveClipboard(customer, documents));
                m_LeftCanvas = LeftCanvasState.CLIPBOARD_BUTTONS;
            }
            else
            {
                FadeBribery = true;
                // Must be cleared before ChangeLeftState, which waits while m_DoingFadeLeft is
                // true and would otherwise never start.
                m_DoingFadeLeft = false;// for reset
                yield return StartCoroutine(ChangeLeftState(LeftCanvasState.CLIPBOARD_BUTTONS));
                m_Clipboard.LoadDocuments(customer, documents);
                yield return StartCoroutine(m_Clipboard.FadeDocumentation(documents, true));
                FadeBribery = false;
            }

        }
        else if (m_Clipboard.CurrentState == Clipboard.State.ACTIVATE)
        {
            m_DoingFadeLeft = true;
            yield return StartCoroutine(m_Clipboard.ActiveClipboard(customer, documents));
        }
        // Both flags are cleared on every path, including when neither branch ran.
        m_DoingFadeLeft = false;
        MonoSingleton<InputManager>.Instance.SendingDocs = false;
    }
    public Clipboard.State GetStateClipboard()
    {
        return m_Clipboard.CurrentState;
    }
    public Clipboard.Menu GetMenuClipboard()
    {
        return m_Clipboard.menu;
    }
    /// <summary>
    /// Only acts when the clipboard holds documentation. The first index is PERSISTENT_ITEM_2, or
    /// the one after it if there is second documentation. It is faded out together with the fixed
    /// indexes, and the second-documentation flag is cleared first.
    /// </summary>
    public IEnumerator ReturnDocumentation()
    {
        if (m_Clipboard.HaveDocumentation)
        {
            int docAux = m_Clipboard.HaveSecondDocumentation ? (int)Clipboard.Document.PERSISTENT_ITEM_2 + 1 : (int)Clipboard.Document.PERSISTENT_ITEM_2;
            m_Clipboard.HaveSecondDocumentation = false;
            yield return StartCoroutine(m_Clipboard.FadeDocumentation(new int[] { docAux, 3, 8, 5, 4 }, false));
        }
    }
    public IEnumerator ChangeMenuClipboard(Clipboard.Menu menu)
    {

        // Leaving OPTIONS for another menu re-applies the FX and music volumes stored in the saved
        // options.
        if(m_Clipboard.menu == Clipboard.Menu.OPTIONS && menu != Clipboard.Menu.OPTIONS)
        {
            MonoSingleton<AudioManager>.Instance.SetFXVolume(MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_FXVolume);
            MonoSingleton<AudioManager>.Instance.SetMusicVolume(MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_MusicVolume, true);
        }
        switch (menu)
        {
            case Clipboard.Menu.PRINCIPAL:
                yield return StartCoroutine(m_Clipboard.ActiveMenuPrincipal(true));
                break;
            case Clipboard.Menu.LIST_VIPS:
                yield return StartCoroutine(m_Clipboard.ActiveMenuListVIPS());
                break;
            case Clipboard.Menu.BASIC_RULES:
                yield return StartCoroutine(m_Clipboard.ActiveMenuBasicRules());
                break;
            case Clipboard.Menu.PAUSE:
                yield return StartCoroutine(m_Clipboard.ActiveMenuPause());
                break;
            case Clipboard.Menu.OPTIONS:
                yield return StartCoroutine(m_Clipboard.ActiveMenuOptions());
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Guard that makes concurrent Deactivate calls return at once while one is running.
    /// </summary>
    public bool m_DeactiveCoroutine = false;
    /// <summary>
    /// Turns off the action buttons, waits for non-Donnie dialogue to finish, then closes both
    /// sides. The right close runs alongside the left close, and only the left one is awaited.
    /// While BlockClipboard is set, neither side closes.
    /// </summary>
    public IEnumerator Deactivate()
    {
        if (!m_DeactiveCoroutine)
        {

            m_DeactiveCoroutine = true;

            SetActiveButtons(false);
            while (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUINotDonnie)
            {
                yield return null;
            }
            if (!BlockClipboard)
            {
                StartCoroutine(ChangeRightState(RightCanvasState.NONE));
                yield return StartCoroutine(ChangeLeftState(LeftCanvasState.NONE));
            }
            m_DeactiveCoroutine = false;

        }
    }

    /// <summary>
    /// Ticket counters and FIFO queues that make overlapping ChangeLeftState and ChangeRightState
    /// calls run one at a time in call order.
    /// </summary>
    private uint m_CountCLS = 0;
    private uint m_CountCRS = 0;

    private List<uint> m_CountListCLS = new List<uint>();
    private List<uint> m_CountListCRS = new List<uint>();

    /// <summary>
    /// Moves the left side to leftState once it is this call's turn. It slides the button container
    /// if the _BUTTONS variant changes, then moves the player view or toggles the clipboard as old
    /// and new states require. Finally it stores the state and notifies DialogueManager.
    /// </summary>
    public IEnumerator ChangeLeftState(LeftCanvasState leftState)
    {

        uint countAux = m_CountCLS;
        m_CountCLS++;
        m_CountListCLS.Add(countAux);
        // Runs only when this ticket is first in the queue and no left fade, hit animation or
        // button slide is active. For example, calls holding tickets 0, 1 and 2 run in that order.
        while (m_DoingFadeLeft || hitAnimationActive || m_TransitionButtons || (countAux != m_CountListCLS[0]))
        {
            yield return null;
        }
        // Removes this call's ticket. When the queue empties the counter restarts at 0, so the
        // next caller gets ticket 0 again.
        m_CountListCLS.RemoveAt(0);
        if(m_CountListCLS.Count == 0)
        {
            m_CountCLS = 0;
        }
        m_DoingFadeLeft = true;

        if (leftState == LeftCanvasState.WARREN_BUTTONS || leftState == LeftCanvasState.CLIPBOARD_BUTTONS || leftState == LeftCanvasState.NONE_BUTTONS)
        {
            if (m_LeftCanvas != LeftCanvasState.WARREN_BUTTONS && m_LeftCanvas != LeftCanvasState.CLIPBOARD_BUTTONS && m_LeftCanvas != LeftCanvasState.NONE_BUTTONS)
            {
                // Example: a container stored at x 300 when the width was 1280 slides to 450 at
                // width 1920.
                m_ButtonsContainerPositionInCanvas = m_PosAuxButtonsContainerPositionInCanvas * Screen.width / WidthIni;
                StartCoroutine(FadeMoveElement(m_ButtonsContainer, m_ButtonsContainerPositionInCanvas, true));
            }
        }
        else if (m_LeftCanvas == LeftCanvasState.WARREN_BUTTONS || m_LeftCanvas == LeftCanvasState.CLIPBOARD_BUTTONS || m_LeftCanvas == LeftCanvasState.NONE_BUTTONS)
        {
            StartCoroutine(FadeMoveElement(m_ButtonsContainer, m_ButtonsContainerPositionOutCanvas.transform.position.x, true));
        }
        
        // For a NONE target, the player view slides out to x 6 or the clipboard closes, depending
        // on which was showing.
        if (leftState == LeftCanvasState.NONE || leftState == LeftCanvasState.NONE_BUTTONS)
        {
            if (m_LeftCanvas == LeftCanvasState.WARREN || m_LeftCanvas == LeftCanvasState.WARREN_BUTTONS)
            {
                if (m_LeftCanvas == LeftCanvasState.WARREN)
                {
                    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FADE_OUT);
                }
                yield return StartCoroutine(FadeMoveElement(MonoSingleton<CameraManager>.Instance.m_PosAuxCameraPlayer, m_posIniPlayerUI.x, false));
            }
            else if (m_LeftCanvas == LeftCanvasState.CLIPBOARD || m_LeftCanvas == LeftCanvasState.CLIPBOARD_BUTTONS)
            {
                yield return StartCoroutine(m_Clipboard.ActivateDeactivateState());
            }
        }
        else if (leftState == LeftCanvasState.WARREN || leftState == LeftCanvasState.WARREN_BUTTONS)
        {
            if (m_LeftCanvas == LeftCanvasState.NONE || m_LeftCanvas == LeftCanvasState.NONE_BUTTONS)
            {
                if (leftState == LeftCanvasState.WARREN)
                {
                    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FADE_IN);
                }
                yield return StartCoroutine(FadeMoveElement(MonoSingleton<CameraManager>.Instance.m_PosAuxCameraPlayer, 0, false));
            }
            else if (m_LeftCanvas == LeftCanvasState.CLIPBOARD || m_LeftCanvas == LeftCanvasState.CLIPBOARD_BUTTONS)
            {
                // The clipboard close is awaited only when it holds documentation; otherwise it
                // closes while the player view slides in.
                if (m_Clipboard.HaveDocumentation)
                {
                    yield return StartCoroutine(m_Clipboard.ActivateDeactivateState());
                }
                else
                {
                    StartCoroutine(m_Clipboard.ActivateDeactivateState());
                }
                yield return StartCoroutine(FadeMoveElement(MonoSingleton<CameraManager>.Instance.m_PosAuxCameraPlayer, 0, false));
            }
        }
        else if (leftState == LeftCanvasState.CLIPBOARD || leftState == LeftCanvasState.CLIPBOARD_BUTTONS)
        {
            if (m_LeftCanvas == LeftCanvasState.NONE || m_LeftCanvas == LeftCanvasState.NONE_BUTTONS)
            {
                yield return StartCoroutine(m_Clipboard.ActivateDeactivateState());
            }
            else if (m_LeftCanvas == LeftCanvasState.WARREN || m_LeftCanvas == LeftCanvasState.WARREN_BUTTONS)
            {
                // The player view slides out while the clipboard opens, and only the clipboard is
                // awaited.
                StartCoroutine(FadeMoveElement(MonoSingleton<CameraManager>.Instance.m_PosAuxCameraPlayer, m_posIniPlayerUI.x, false));
                yield return StartCoroutine(m_Clipboard.ActivateDeactivateState());
            }
        }

        // The state is stored only after every awaited move, so LeftCanvas reports the old state
        // during the transition.
        DontReturnBribery = false;
        m_LeftCanvas = leftState;
        m_DoingFadeLeft = false;
        MonoSingleton<DialogueManager>.Instance.CheckUIRequest();

    }

    /// <summary>
    /// Same ticket queue as ChangeLeftState, for the customer side. NONE slides the customer view
    /// and its button panel out and resets both customer animators. ONE_CUSTOMER sets up the
    /// animators for the selected customer and slides both in. Any other pair of states just stores
    /// the new state.
    /// </summary>
    public IEnumerator ChangeRightState(RightCanvasState rightState)
    {
        uint countAux = m_CountCRS;
        m_CountCRS++;
        m_CountListCRS.Add(countAux);

        while (m_DoingFadeRight || hitAnimationActive || countAux != m_CountListCRS[0])
        {
            yield return null;
        }

        m_CountListCRS.RemoveAt(0);

        if (m_CountListCRS.Count == 0)
        {
            m_CountCRS = 0;
        }


        m_DoingFadeRight = true;

        if (rightState == RightCanvasState.NONE)
        {
            if (m_RightCanvas == RightCanvasState.ONE_CUSTOMER)
            {
                // The fade-out sound is skipped while the clipboard is in TRANSITION.
                if (m_Clipboard.CurrentState != Clipboard.State.TRANSITION)
                {
                    MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FADE_OUT);
                }
                // The button panel slides out alongside; only the camera slide is awaited.
                StartCoroutine(FadeMoveElement(m_ButtonsImageAtRight, m_ButtonsImageAtRightPositionOutCanvas.transform.position.x, false));
                yield return StartCoroutine(FadeMoveElement(MonoSingleton<CameraManager>.Instance.m_PosAuxCameraCustomer, m_posIniCustomerUI.x, false));
                if (MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator != null)
                {
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetTrigger("reset");
                }
                if (MonoSingleton<CameraManager>.Instance.customerRightUI.Animator != null)
                {
                    MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.SetTrigger("reset");
                }
            }
        }
        else if (rightState == RightCanvasState.ONE_CUSTOMER)
        {
            if (m_RightCanvas == RightCanvasState.NONE)
            {
                MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FADE_IN);
                ResetCanvasAnimations();
                CustomerUI customerSelected;
                CustomerUI customerPartner;
                // Non-fight customers always use the left UI slot. In a fight, the one with lower
                // x takes the left slot: for example, a selected customer at x 2 with Group[0] at
                // x 5 goes left and the partner right.
                if (MonoSingleton<GameManager>.Instance.SelectedCustomer.CustomerType != Customer.eCustomerType.FIGHT || MonoSingleton<GameManager>.Instance.SelectedCustomer.transform.position.x < MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].transform.position.x)
                {
                    customerSelected = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI;
                    customerPartner = MonoSingleton<CameraManager>.Instance.customerRightUI;
                }
                else
                {
                    customerSelected = MonoSingleton<CameraManager>.Instance.customerRightUI;
                    customerPartner = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI;
                }
                // After ResetCanvasAnimations cleared fight and troubled, only the bool matching
                // the current state machine state is set, at normal speed.
                if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy || MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer)
                {

                    customerSelected.Animator.speed = 1f;
                    customerSelected.Animator.SetBool("fight", true);
                }
                else if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().CurrentState is CustomerTroubledState)
                {
                    customerSelected.Animator.speed = 1f;
                    customerSelected.Animator.SetBool("troubled", true);
                }
                if (MonoSingleton<GameManager>.Instance.SelectedCustomer.CustomerType == Customer.eCustomerType.FIGHT)
                {
                    if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy)
                    {
                        customerPartner.Animator.speed = 1f;
                        customerPartner.Animator.SetBool("fight", true);
                    }
                    else if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Group[0].Controller.GetStateMachine().CurrentState is CustomerTroubledState)
                    {
                        customerPartner.Animator.speed = 1f;
                        customerPartner.Animator.SetBool("troubled", true);
                    }
                }

                // Action buttons are enabled only for an active customer with no SpecialAction.
                if (MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction == null)
                {
                    if(MonoSingleton<GameManager>.Instance.SelectedCustomer.gameObject.activeSelf)
                        SetActiveButtons(true);
                }

                ResetAnimationGetHit();
                
                m_ButtonsImageAtRightPositionInCanvas = m_PosAuxButtonsImageAtRightPositionInCanvas * Screen.width / WidthIni;
                StartCoroutine(FadeMoveElement(m_ButtonsImageAtRight, m_ButtonsImageAtRightPositionInCanvas, false));
                // Snaps the aux camera to the off-screen start so the slide always begins at x
                // -12, even if an earlier move was interrupted.
                MonoSingleton<CameraManager>.Instance.m_PosAuxCameraCustomer.transform.position = m_posIniCustomerUI;
                yield return StartCoroutine(FadeMoveElement(MonoSingleton<CameraManager>.Instance.m_PosAuxCameraCustomer, 0, false));
            }
        }
        m_RightCanvas = rightState;
        m_DoingFadeRight = false;
        MonoSingleton<DialogueManager>.Instance.CheckUIRequest();
    }
    /// <summary>
    /// Re-enables the customer UI animators and clears getHit. The left one is checked only for
    /// initialisation, the right one for null too.
    /// </summary>
    private void ResetAnimationGetHit()
    {
        if (MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.isInitialized)
        {
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.enabled = true;
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("getHit", false);
        }
        if (MonoSingleton<CameraManager>.Instance.customerRightUI.Animator != null && MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.isInitialized)
        {
            MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.enabled = true;
            MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.SetBool("getHit", false);
        }
    }
    /// <summary>
    /// Fades the pause background between transparent and the alpha stored in Start, taking 0.5 s
    /// of real time either way. It uses realtimeSinceStartup, so it still runs when the time scale
    /// is 0.
    /// </summary>
    public IEnumerator FadeBackgroundPause(bool fadeIn)
    {
        float timeInit = Time.realtimeSinceStartup;
        float time = 0f;
        Color colorAux = m_ColorBackgroundPause;
        bool done = false;

        while (!done)
        {
            time = Time.realtimeSinceStartup - timeInit;
            // Scaling elapsed time by the target alpha keeps the duration fixed. With alpha 0.6,
            // at 0.25 s a fade-in gives 0.25*0.6/0.5 = 0.3, and it reaches 0.6 at 0.5 s.
            float timeNormal = time * m_ColorBackgroundPause.a;
            if (!fadeIn)
            {
                colorAux.a = m_ColorBackgroundPause.a - (timeNormal / TIME_FADE_BACKGROUND_PAUSE);
            }
            else
            {
                colorAux.a = timeNormal / TIME_FADE_BACKGROUND_PAUSE;
            }

            if (fadeIn && colorAux.a >= m_ColorBackgroundPause.a)
            {
                colorAux.a = m_ColorBackgroundPause.a;
                done = true;

            }
            else if (!fadeIn && colorAux.a <= 0f)
            {
                colorAux.a = 0f;
                done = true;
            }
            m_BackgroundPause.color = colorAux;
            yield return null;
        }
    }
    /// <summary>
    /// Places the canvas cameras at their start position plus the off-screen offset. The customer
    /// camera moves only when m_CustomerFadeInAux is set, the player camera unless
    /// playerDontDisappear is true.
    /// </summary>
    private void CalculateFadeInPosition(bool playerDontDisappear)
    {
        Vector3 posAux;
        if (m_CustomerFadeInAux != null)
        {
            posAux = m_PosAuxIniCustomer;
            posAux.x += m_posIniCustomerUI.x;
            m_CanvasCustomerCamera.transform.position = posAux;
        }
        if (!playerDontDisappear)
        {
            posAux = m_PosAuxIniPlayer;
            posAux.x += m_posIniPlayerUI.x;
            m_CanvasPlayerCamera.transform.position = posAux;
        }
    }
    /// <summary>
    /// Slides a GameObject's world x to finalPos in frame steps, and stops and snaps when the next
    /// step would pass the target or x becomes NaN. With checkFlag it holds m_TransitionButtons for
    /// the whole slide.
    /// </summary>
    private IEnumerator FadeMoveElement(GameObject element, float finalPos, bool checkFlag = false)
    {
        float initialDistance;
        float aceleration;
        float speed;
        initialDistance = (finalPos - element.transform.position.x);
        // Constants come from the initial gap d and TIME_FADE_CANVAS T: acceleration d/T², speed
        // d/T.
        aceleration = initialDistance / (TIME_FADE_CANVAS * TIME_FADE_CANVAS);
        speed = initialDistance / TIME_FADE_CANVAS;

        if (checkFlag)
        {
            m_TransitionButtons = true;
        }
        bool atRigth = false;

        if (initialDistance < 0f)
        {
            atRigth = true;
        }

        bool done = false;
        Vector3 posAux = Vector3.zero;
        while (!done)
        {
            posAux = element.transform.position;
            
        float time = Time.deltaTime;
            // Both terms use this frame's delta, so at a steady frame rate each step is equal.
            // Moving from 6 to 0 at 60 fps gives -30/60 + 75/3600 ≈ -0.479 per frame, about 13
            // frames or 0.22 s.
            posAux.x = posAux.x - (0.5f * aceleration * time * time) + speed * time;


            // The direction decides which overshoot test applies, so the element never ends beyond
            // finalPos.
            if ((!atRigth && posAux.x > finalPos) || (atRigth && posAux.x < finalPos) || float.IsNaN(posAux.x))
            {
                done = true;
                posAux.x = finalPos;
                if (float.IsNaN(posAux.x))
                {
                    Debug.LogError("NaN");
                }
            }

            element.transform.position = posAux;
            yield return null;
        }

        if (checkFlag)
        {
            m_TransitionButtons = false;
        }
    }
    /// <summary>
    /// Order must match the Buttons list, because SetActiveButtons and SetActiveButton index it by
    /// these values.
    /// </summary>
    public enum ButtonName
    {
        ENTER,
        DOC,
        MEDIATE,
        HIT,
        BEATIT,
        COUNT
    }
    /// <summary>
    /// Sets every action button to active, except where the current level forces one off: MEDIATE
    /// without m_CanMediate, HIT without m_CanHit, and DOC when m_BadAgeMultiplier is negative,
    /// unless m_DayID is 100.
    /// </summary>
    public void SetActiveButtons(bool active)
    {
        for (int i = 0; i < Buttons.Count; i++)
        {
            if ((i == (int)ButtonName.MEDIATE && !MonoSingleton<LevelManager>.Instance.CurrentLevel.m_CanMediate) || (i == (int)ButtonName.HIT && !MonoSingleton<LevelManager>.Instance.CurrentLevel.m_CanHit) || (i == (int)ButtonName.DOC && MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BadAgeMultiplier < 0 && MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID != 100))
            {
                Buttons[i].interactable = false;
            }
            else
            {
                Buttons[i].interactable = active;
            }
        }
    }
    /// <summary>
    /// Sets one button directly, without the level checks that SetActiveButtons applies.
    /// </summary>
    public void SetActiveButton(ButtonName button, bool active)
    {
        Buttons[(int)button].interactable = active;
    }
    /// <summary>
    /// Tints every background image red, or back to white.
    /// </summary>
    public void ChangeCanvasColor(bool red)
    {
        Color color;
        if (red)
        {
            color = Color.red;
        }
        else
        {
            color = Color.white;
        }
        for (int i = 0; i < m_Background.Length; i++)
        {
            m_Background[i].color = color;
        }
    }
    /// <summary>
    /// Gives each initialised customer UI animator a random speed between 0.8 and 1.2 and clears
    /// fight and troubled. ChangeRightState then sets the right bool again.
    /// </summary>
    public void ResetCanvasAnimations()
    {
        if (MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.isInitialized)
        {
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.speed = UnityEngine.Random.Range(0.8f, 1.2f);
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("fight", false);
            MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("troubled", false);
        }
        if (MonoSingleton<CameraManager>.Instance.customerRightUI.Animator != null && MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.isInitialized)
        {
            MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.speed = UnityEngine.Random.Range(0.8f, 1.2f);
            MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.SetBool("fight", false);
            MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.SetBool("troubled", false);
        }
    }
    public void ExitScaleClipboardButton()
    {
        m_ExitScaleClipboardButton = true;
    }
    /// <summary>
    /// Pulses the clipboard button between scales 1 and 1.2. It keeps running until
    /// ExitScaleClipboardButton has been called and the scale is back at 1.
    /// </summary>
    public IEnumerator ScaleClipboardButton()
    {
        bool scaleIn = true;
        // The exit test needs both conditions, so a request during growth still finishes one full
        // shrink first.
        while (!m_ExitScaleClipboardButton || m_ClipboardButton.localScale.x > MIN_SCALE_CLIPBOARD_BUTTON)
        {
            if (scaleIn)
            {
                m_ClipboardButton.localScale += INCREASE_SCALE_CLIPBOARD_BUTTON * Time.deltaTime * Vector3.one;
                if (m_ClipboardButton.localScale.x >= MAX_SCALE_CLIPBOARD_BUTTON)
                {
                    scaleIn = false;
                    m_ClipboardButton.localScale = MAX_SCALE_CLIPBOARD_BUTTON * Vector3.one;
                }
            }
            else
            {
                m_ClipboardButton.localScale -= INCREASE_SCALE_CLIPBOARD_BUTTON * Time.deltaTime * Vector3.one;
                if (m_ClipboardButton.localScale.x <= MIN_SCALE_CLIPBOARD_BUTTON)
                {
                    scaleIn = true;
                    m_ClipboardButton.localScale = MIN_SCALE_CLIPBOARD_BUTTON * Vector3.one;
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Arrow targets. Values other than CUSTOMER, FIGHT, ID and BRIBERY index m_PositionArrows, so
    /// that list must follow this order.
    /// </summary>
    public enum Arrows
    {
        CLIPBOARD,
        VIP_TAG,
        HELP_TAG,
        ENTER_BUTTON,
        DOC_BUTTON,
        MEDIATE_BUTTON,
        HIT_BUTTON,
        BEAT_IT_BUTTON,
        TICKET,
        TICKET_TEXT,
        ID,
        BRIBERY,
        CUSTOMER,
        FIGHT
    }
    /// <summary>
    /// Places the tutorial arrow for the target, then sets the animator's "active" bool. Turning it
    /// off only changes that bool and leaves position and parent as they are.
    /// </summary>
    public void ActiveArrow(Arrows arrow, bool active, Vector3 posAux = new Vector3())
    {
        if (active)
        {
            RectTransform rectAux = m_Arrow.GetComponent<RectTransform>();
            rectAux.anchoredPosition = Vector2.zero;
            if (arrow == Arrows.CUSTOMER || arrow == Arrows.FIGHT)
            {
               
                RectTransform rectAux2 = GetComponent<RectTransform>();
                Vector2 pos = MonoSingleton<CameraManager>.Instance.m_CurrentCamera.WorldToViewportPoint(posAux);
                // Turns viewport 0..1 into coordinates centred on this canvas. On a 1920x1080
                // canvas, viewport (0.75, 0.25) becomes (480, -270) before the fixed offset is
                // added.
                Vector2 ab = new Vector2(pos.x * rectAux2.sizeDelta.x - (rectAux2.sizeDelta.x * 0.5f), pos.y * rectAux2.sizeDelta.y - rectAux2.sizeDelta.y * 0.5f);
                if(arrow == Arrows.CUSTOMER)
                {
                    rectAux.anchoredPosition = ab + new Vector2(69f, 28f);
                }
                else
                {
                    rectAux.anchoredPosition = ab + new Vector2(69f, -235f);
                }

                rectAux.localScale = Vector3.one;
                Quaternion quat = new Quaternion();
                quat.eulerAngles = new Vector3(0f, 0f, -45f);
                rectAux.rotation = quat;
            }
            else if(arrow == Arrows.ID)
            {
                rectAux.position = ((DNI)m_Clipboard.m_Documents[(int)(Clipboard.Document.ID)]).m_ArrowPosition.position;
                rectAux.localScale = ((DNI)m_Clipboard.m_Documents[(int)(Clipboard.Document.ID)]).m_ArrowPosition.localScale;
                rectAux.rotation = ((DNI)m_Clipboard.m_Documents[(int)(Clipboard.Document.ID)]).m_ArrowPosition.rotation;
            }
            else if(arrow == Arrows.BRIBERY)
            {
                // The arrow is re-parented under the bribe document's marker so it follows that
                // document. The old parent is kept in parentAux.
                parentAux = rectAux.parent;
                rectAux.parent = ((Bribery)m_Clipboard.m_Documents[(int)(Clipboard.Document.BRIBERY)]).m_ArrowPosition.parent;

                rectAux.anchoredPosition = ((Bribery)m_Clipboard.m_Documents[(int)(Clipboard.Document.BRIBERY)]).m_ArrowPosition.anchoredPosition;
                rectAux.position = ((Bribery)m_Clipboard.m_Documents[(int)(Clipboard.Document.BRIBERY)]).m_ArrowPosition.position;
                rectAux.localScale = ((Bribery)m_Clipboard.m_Documents[(int)(Clipboard.Document.BRIBERY)]).m_ArrowPosition.localScale;
                rectAux.rotation = ((Bribery)m_Clipboard.m_Documents[(int)(Clipboard.Document.BRIBERY)]).m_ArrowPosition.rotation;
            }
            else
            {
                // Any target using m_PositionArrows puts the arrow back under its saved parent
                // first, so the anchored values apply in the right space.
                if(parentAux != null)
                {
                    rectAux.parent = parentAux;
                    rectAux.position = Vector3.zero;
                    parentAux = null;
                }

                rectAux.anchoredPosition = m_PositionArrows[(int)arrow].anchoredPosition;
                rectAux.localScale = m_PositionArrows[(int)arrow].localScale;
                rectAux.rotation = m_PositionArrows[(int)arrow].rotation;
            }
        }
        m_Arrow.SetBool("active", active);
    }
    /// <summary>
    /// Parent of the arrow before BRIBERY re-parented it; null when no re-parenting is pending.
    /// </summary>
    private Transform parentAux;

    /// <summary>
    /// Styles a ticket for a day from 1 to 12. The colour cycles green, yellow, red every three
    /// days, the logo sprite changes every four days, and an incorrect ticket gets paler colours
    /// and a mirrored logo.
    /// </summary>
    public void ActiveTicket(int day, bool correct, Image logo, Text text1, Text text2)
    {
        Color green = Color.green;
        Color yellow = Color.yellow;
        Color red = Color.red;

        if (!correct)
        {
            green = GREEN_FAKE;
            yellow = YELLOW_FAKE;
            red = RED_FAKE;

            logo.rectTransform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            logo.rectTransform.localScale = new Vector3(1, 1, 1);
        }

        // Out-of-range days are logged but still styled. Day 0 falls through to red and the first
        // sprite.
        if(day > 12)
        {
            Debug.LogError("El día del ticket es incorrecto");
        }else if(day< 1)
        {
            Debug.LogError("No debería de tener ticket");
        }
        Color auxColor;
        // Day 7 is green, day 8 yellow, day 9 red.
        if (day == 1 || day == 4 || day == 7 || day == 10)
        {
            auxColor = green;
        }
        else if (day == 2 || day == 5 || day == 8 || day == 11)
        {
            auxColor = yellow;
        }
        else
        {
            auxColor = red;
        }
        auxColor.a = OPACITTY_LOGO;

        logo.color = auxColor;

        // Days up to 4 use the first sprite, 5 to 8 the second, and later days the third.
        if (day <= 4)
        {
            logo.sprite = m_SpriteLogoTicket1;
        }
        else if (day <= 8)
        {
            logo.sprite = m_SpriteLogoTicket2;
        }
        else
        {
            logo.sprite = m_SpriteLogoTicket3;
        }
        // For day 5 in English, text1 gets TICKET_TITLE_5_B and text2 TICKET_TITLE_5_A; any other
        // language swaps the suffixes.
        text1.GetComponent<GetLocalizeText>().Key = TICKET_TEXT_KEY + day + (MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage() == LanguageManager.Language.ENG ? "_B" : "_A");
        text2.GetComponent<GetLocalizeText>().Key = TICKET_TEXT_KEY + day + (MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage() == LanguageManager.Language.ENG ? "_A" : "_B");
    }

    /// <summary>
    /// True while any clipboard document has not finished its fade; false for an empty list.
    /// </summary>
    public bool FadeDocumentation
    {
        get
        {
            for (int i = 0; i < m_Clipboard.m_Documents.Count; i++)
            {
                if (!m_Clipboard.m_Documents[i].m_FinishFade)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Disables input, waits for the pause background to fade in, then shows and enables the
    /// credits component.
    /// </summary>
    public IEnumerator InitCredit()
    {
        MonoSingleton<InputManager>.Instance.enabled = false;
        yield return StartCoroutine(FadeBackgroundPause(true));
        CreditComponent.gameObject.SetActive(true);
        CreditComponent.enabled = true;
    }
}
