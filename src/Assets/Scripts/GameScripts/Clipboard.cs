/*
 * Drives a sliding clipboard panel that holds a customer's documents and a set of menu pages
 * (principal, VIP list, basic rules, pause, options). The panel moves between an off-canvas x and
 * its resting x, and m_State tracks this: DEACTIVATE, then TRANSITION while a slide runs, then
 * ACTIVATE. Sliding in can chain FadeDocumentation to fade loaded documents onto the board, and
 * sliding out first returns them through ReturnDocumentation. Every page switch goes through
 * DeactiveAllMenus, then shows one container and raises its selector tab. Option is polled to move
 * a highlight over the options page and act on its entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Clipboard : MonoBehaviour
{
    /// <summary>
    /// TRANSITION is set by FadeClipboard and DeactiveClipboard while a slide is running;
    /// ActiveClipboard waits for it to end before loading anything.
    /// </summary>
    public enum State
    {
        ACTIVATE,
        DEACTIVATE,
        TRANSITION
    };

    /// <summary>
    /// Every lookup casts these values to int, so m_Documents must be ordered exactly like this in
    /// the inspector, for example ID is 6, ID2 is 7 and UNIVERSITY is 8.
    /// </summary>
    public enum Document
    {
        LETTER,
        PERSISTENT_ITEM_2,
        PERSISTENT_ITEM,
        FLYER,
        BRIBERY,
        ITEM,
        ID,
        ID2,
        UNIVERSITY
    };      //Indices del array de documentos

    public enum Menu
    {
        PRINCIPAL,
        LIST_VIPS,
        BASIC_RULES,
        PAUSE,
        OPTIONS,
        HELP,
        VOID
    }

    public enum Postit
    {
        PRINCIPAL_MENU,
        LIST_VIPS,
        BASIC_RULES,
        OPTIONS
    }   //Indices de Selectors

    /// <summary>
    /// Anchored x the panel is parked at while hidden; Start moves it here and fade-outs slide back
    /// to it.
    /// </summary>
    private const float POS_CLIPBOARD_OUT_CANVAS        = -609.0f;
    private const float MIN_DISTANCE_MOVE               = 1.0f;
    /// <summary>
    /// Duration in seconds of a slide; WaitCooldown and WaitCooldown2 also reuse it as their input
    /// delay.
    /// </summary>
    private const float TIME_FADE_CANVAS                = 0.2f;

    public Image        imgR1;
    public Image        imgR2;

    /// <summary>
    /// Its anchored position is copied into every document as the point where items are handed to
    /// the customer.
    /// </summary>
    public RectTransform                            m_PositionDocumentCustomer;

    public DocumentClipboard                        m_ID1;
    public DocumentClipboard                        m_ID2;
    public DocumentClipboard                        m_ID3;

    /// <summary>
    /// Set false here before FadeDocumentation waits on it; only another component setting it true
    /// ends that wait.
    /// </summary>
    public bool                                     m_FinishDocumentsClipboard;

    private Menu                                    m_Menu                      = Menu.VOID;

    /// <summary>
    /// Resting x of the panel, read once in Start before the panel is pushed off-canvas.
    /// </summary>
    private float                                   m_PosInitialCanvas;
    private State                                   m_State                     = State.DEACTIVATE;

    private RectTransform                           m_rectTransform;

    public BasicRules                               m_BasicRules;

    public GameObject                               m_ContainerPositionsInClipboard;

    public List<DocumentClipboard>                  m_Documents                 = new List<DocumentClipboard>();

    /// <summary>
    /// Each array comes from GetComponentsInChildren, so entry 0 is the container itself and
    /// document slots start at entry 1.
    /// </summary>
    private List<RectTransform[]>                   m_PositionsInClipboard      = new List<RectTransform[]>();

    /// <summary>
    /// Selector tabs; one at a time is reparented to m_ContainerSelectorsOver to show which page is
    /// open, the others stay under the hidden container.
    /// </summary>
    private List<RectTransform>                     m_Selectors                 = new List<RectTransform>();

    /// <summary>
    /// Localized texts gathered in Start from the VIP, pause, options and basic rules pages so
    /// ChangeLanguage can refresh them all.
    /// </summary>
    private List<GetLocalizeText>                   m_TextClipboard             = new List<GetLocalizeText>();

    /// <summary>
    /// True while a FadeClipboard slide owns the panel; a second FadeClipboard waits in a loop
    /// until it is cleared.
    /// </summary>
    private bool                                    m_FadeClipboard;
    /// <summary>
    /// Handles kept so DeactiveClipboard can stop a slide or document fade that is still running.
    /// </summary>
    private Coroutine                               m_FadeClipboardCoroutine;
    private Coroutine                               m_FadeDocumentationCoroutine;

    /// <summary>
    /// When true the VIP list and basic rules pages refuse to open.
    /// </summary>
    private bool                                    m_TutorialId;
    private bool                                    m_HaveSecondDocumentation;
    private bool                                    m_HaveDocumentation;

    private Customer                                m_CustomerDoc;

    public GameObject                               m_ContainerPrincipal;
    public GameObject                               m_ContainerListVIPS;
    public GameObject                               m_ContainerBasicRules;
    public GameObject                               m_ContainerOptions;
    public GameObject                               m_ContainerPause;

    public GameObject                               m_ContainerSelectorsHiden;
    public GameObject                               m_ContainerSelectorsOver;

    public RectTransform                            m_PosIniMoney;
    public RectTransform                            m_PosFinishMoney;

    public List<Button> Selectors;                  // Buttons para el clipboard

    public Text[]                                   m_NamesListVIPs;

    public Button[]                                 OptionsButtons;
    public Text[]                                    OptionsTexts;

    /// <summary>
    /// Option rows are numbered 1 to 6; starting at 6 puts the highlight on the language row, and
    /// m_TotalOptionsButtons is the wrap bound.
    /// </summary>
    private int                                     m_CurrentOptionIndex        = 6;
    private int                                     m_TotalOptionsButtons       = 7;

    public Image                                    m_ImgPadVip;
    public Image                                    m_ImgPadRules;

    public GameObject                               Quality;
    public GameObject                               Language;
    public GameObject                               Windowed;
    public GameObject                               Resolution;

    public GameObject                               LabelLanguage;

    /// <summary>
    /// Raised for a single frame by DeactiveClipboard when it interrupts a transition.
    /// </summary>
    public bool                                     m_FinishFade;

    /// <summary>
    /// m_Cooldown gates the option actions and highlight block, m_Cooldown2 gates up and down
    /// navigation, so each has its own 0.2 second delay.
    /// </summary>
    private bool                                    m_Cooldown                  = false;
    private bool                                    m_Cooldown2                 = false;

    /*
     * GETTERS/SETTERS
     */ 
    public Menu menu
    {
        get
        {
            return m_Menu;
        }
    }

    public State CurrentState
    {
        get
        {
            return m_State;
        }
    }

    public bool TutorialId
    {
        set
        {
            m_TutorialId = value;
        }
    }
    public bool HaveSecondDocumentation
    {
        get
        {
            return m_HaveSecondDocumentation;
        }
        set
        {
            m_HaveSecondDocumentation = value;
        }
    }
    public bool HaveDocumentation
    {
        get
        {
            return m_HaveDocumentation;
        }
        set
        {
            m_HaveDocumentation = value;
        }
    }

    public Customer CustomerDoc
    {
        get
        {
            return m_CustomerDoc;
        }
        set
        {
            m_CustomerDoc = value;
        }
    }

    /// <summary>
    /// True when either ID slot reports being shown.
    /// </summary>
    public bool HasID
    {
        get
        {
            if (m_Documents[(int)Document.ID].m_IsShowed || m_Documents[(int)Document.ID2].m_IsShowed)
                return true;

            return false;
        }
    }

    public bool HasBribery
    {
        get
        {
            // && binds tighter than ||, so this reads as (first image exists and is enabled) or
            // (second image exists and is enabled).
            if (m_Documents[(int)Document.BRIBERY].m_Image != null && m_Documents[(int)Document.BRIBERY].m_Image.enabled || m_Documents[(int)Document.BRIBERY].m_Image2 != null && m_Documents[(int)Document.BRIBERY].m_Image2.enabled)
                return true;

            return false;
        }
    }
    /*
     * FUNCIONES PRINCIPALES
     */
    private void Start()
    {
        // Start runs once and wires everything, ending with the panel off-canvas and the principal
        // page showing.
        imgR1.enabled = false;
        imgR2.enabled = false;

        // The array includes the container itself at index 0, which the loop skips. With more than
        // five entries only odd indices are kept, e.g. nine entries give selectors at 1, 3, 5 and
        // 7; with five or fewer every entry from 1 on is kept.
        RectTransform[] aux = m_ContainerSelectorsHiden.GetComponentsInChildren<RectTransform>();

        for (int i = 1; i < aux.Length; i++)        //De esta forma no se guarda el padre (no me mola que se guarde)
        {
            if (i % 2 != 0 || aux.Length <= 5)      //Cuando el .length == 5 significa que solo se está usando en la escena el contenedor para los prefabs de los selectores y no quiero que agarre el 0
                m_Selectors.Add(aux[i]);
        }

        m_rectTransform = GetComponent<RectTransform>();
        // Record the resting x first, then move the panel off-canvas so the first fade-in slides
        // it from -609 back to that x.
        Vector2 aux2 = m_rectTransform.anchoredPosition;
        m_PosInitialCanvas = aux2.x;
        aux2.x = POS_CLIPBOARD_OUT_CANVAS;
        m_rectTransform.anchoredPosition = aux2;

        //Guardando posiciones en el clipboard (en las que los documentos pueden aparecer)
        m_PositionsInClipboard.Add(m_ContainerPositionsInClipboard.GetComponentsInChildren<RectTransform>());

        // Each document gets the hand-off point, its RectTransform, its starting position and a
        // back reference to this clipboard, and starts hidden. The position set stored just above
        // is what AssignPositions later picks from.
        for (int i = 0; i < m_Documents.Count; i++)
        {
            m_Documents[i].m_PositionDocumentCustomer = m_PositionDocumentCustomer.anchoredPosition;
            m_Documents[i].RectTrans = m_Documents[i].GetComponent<RectTransform>();
            m_Documents[i].m_PosIni = m_Documents[i].RectTrans.anchoredPosition;
            StartCoroutine(m_Documents[i].RestartPosition());
            m_Documents[i].m_Clipboard = this;
            m_Documents[i].ActiveElements(false);
        }

        // The three ID variants are not all in m_Documents, as LoadDocument swaps one of them into
        // the ID slot, so they are wired separately here.
        DocumentClipboard[] idAux = new DocumentClipboard[3];
        idAux[0] = m_ID1;
        idAux[1] = m_ID2;
        idAux[2] = m_ID3;

        for(int i = 0; i < idAux.Length; i++)
        {
            idAux[i].m_PositionDocumentCustomer = m_PositionDocumentCustomer.anchoredPosition;
            StartCoroutine(idAux[i].RestartPosition());
            idAux[i].RectTrans = idAux[i].GetComponent<RectTransform>();
            idAux[i].m_Clipboard = this;
            idAux[i].ActiveElements(false);
        }

        // On day 25 the letter is loaded with no customer and pinned as persistent, so
        // AssignPositions and RestartPositionDocuments leave it where it is.
        if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 25)
        {
            LoadDocument(null, (int)Document.LETTER);
            AssignPositions();
            m_Documents[(int)Document.LETTER].GetComponent<RectTransform>().anchoredPosition = m_Documents[(int)Document.LETTER].m_PosIni;
            m_Documents[(int)Document.LETTER].m_IsShowed = true;
            m_Documents[(int)Document.LETTER].m_Image.enabled = true;
            m_Documents[(int)Document.LETTER].m_IsPersistent = true;
        }

        // ActiveMenuPrincipal only acts when m_Menu differs from PRINCIPAL; m_Menu starts as VOID,
        // so this always opens the principal page, and false skips the flip sound.
        DeactiveAllMenus();
        StartCoroutine(ActiveMenuPrincipal(false));

        //------------------------------------
        //---------ARREGLAR TEXTOS------------
        //------------------------------------
        List<GetLocalizeText[]> aux3 = new List<GetLocalizeText[]>();

        // Gather the localized texts of three pages plus those of BasicRules, which must first
        // build its own list through UploadGetLocalizesTexts.
        aux3.Add(m_ContainerListVIPS.GetComponentsInChildren<GetLocalizeText>());
        aux3.Add(m_ContainerPause.GetComponentsInChildren<GetLocalizeText>());
        aux3.Add(m_ContainerOptions.GetComponentsInChildren<GetLocalizeText>());

        for (int i = 0; i < aux3.Count; i++)
        {
            for (int j = 0; j < aux3[i].Length; j++)
            {
                m_TextClipboard.Add(aux3[i][j]);
            }
        }

        m_BasicRules.UploadGetLocalizesTexts();

        for (int i = 0; i < m_BasicRules.GetLocalizesTexts.Length; i++)
        {
            m_TextClipboard.Add(m_BasicRules.GetLocalizesTexts[i]);
        }

        // Refreshes all gathered texts and stores the current language in the saved options.
        ChangeLanguage();

        //Dependiendo del dia la ayuda no estará disponible
        if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 100 && m_ImgPadRules != null)
        {
            // On day 100 the rules pad and its selector tab (index 2) are hidden.
            m_ImgPadRules.gameObject.SetActive(false);
            Selectors[2].gameObject.SetActive(false);
        }

        // With no VIPs the VIP pad and selector tab 1 are hidden; otherwise each name i is written
        // into text slot i.
        if(MonoSingleton<LevelManager>.Instance.CurrentLevel.m_VIPList.Count == 0)
        {
            m_ImgPadVip.gameObject.SetActive(false);

            Selectors[1].gameObject.SetActive(false);
        }
        else
        {
            Selectors[1].gameObject.SetActive(true);

            // Logged when the level lists more VIP names than there are text slots to show them.
            if(m_NamesListVIPs.Length < MonoSingleton<LevelManager>.Instance.CurrentLevel.m_VIPList.Count)
            {
                Debug.LogError("El número de nombres de la lista de VIP´s es mayor que los prefabs puestos en el clipboard para mostrar esos nombres");
            }

            for (int i = 0; i < MonoSingleton<LevelManager>.Instance.CurrentLevel.m_VIPList.Count; i++)
            {
                m_NamesListVIPs[i].text = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_VIPList[i];
            }

        }

        // Quality, windowed and resolution controls are hidden, and the remaining texts and
        // buttons are given fixed anchored positions to fill the page.
        Quality.SetActive(false);
        Windowed.SetActive(false);
        Resolution.SetActive(false);
        OptionsTexts[1].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(89f, 31f);
        OptionsTexts[2].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(52f, -37f);
        if (OptionsTexts.Length > 3)
        {
            OptionsTexts[3].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(109f, 126f);
        }
       
        // Buttons 1 and 2 take button 0's sprite and resize to it; button 1 is also tilted to
        // -35.686 degrees around z.
        Sprite auxSprite = OptionsButtons[0].image.sprite;
        OptionsButtons[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(2f, -95f);
        OptionsButtons[1].image.sprite = auxSprite;
        OptionsButtons[1].image.SetNativeSize();
        OptionsButtons[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(-45f, -169f);
        Quaternion rotation = OptionsButtons[1].GetComponent<RectTransform>().rotation;
        rotation = Quaternion.Euler(rotation.eulerAngles.x, rotation.eulerAngles.y, -35.686f);
        OptionsButtons[1].GetComponent<RectTransform>().rotation = rotation;

        OptionsButtons[2].image.sprite = auxSprite;
        OptionsButtons[2].image.SetNativeSize();
        OptionsButtons[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-98f, -237f);
    }


    /// <summary>
    /// Toggles the panel: when open it may re-enable the DOC button and then slides out; when
    /// closed it slides in; during TRANSITION it does nothing.
    /// </summary>
    public IEnumerator ActivateDeactivateState()
    {
        if (m_State == State.ACTIVATE)
        {
            if (MonoSingleton<GameManager>.Instance.SelectedCustomer != null && MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.GetStateMachine().IsInStableState)
            {
                // The DOC button is re-enabled only for a selected customer in a stable state,
                // when time is nonzero or on day 100, and when the customer has no special action
                // and either the bad age multiplier is positive or it is day 100.
                if(MonoSingleton<LevelManager>.Instance.CurrentTime != 0 || MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 100)
                { 
                    MonoSingleton<GameManager>.Instance.SelectedCustomer.ResetDocFlag();
                    if (MonoSingleton<GameManager>.Instance.SelectedCustomer.SpecialAction == null)
                    {
                        if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BadAgeMultiplier > 0 || MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID == 100)
                            MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, true);
                    }
                }
            }

            yield return StartCoroutine(DeactiveClipboard());
        }
        else if (m_State == State.DEACTIVATE)
        {
            // On this path the list only decides which fake-ID and photo overlays are hidden;
            // documents fade in only if m_HaveDocumentation is already set.
            yield return m_FadeClipboardCoroutine = StartCoroutine(FadeClipboard(true, new int[] { (int)Document.ID, (int)Document.FLYER, (int)Document.ITEM, (int)Document.UNIVERSITY, (int)Document.BRIBERY }));
        }
    }

    /// <summary>
    /// Waits for any running slide to finish, loads the requested documents, then either slides the
    /// panel in (which fades the documents after it) or, if it is already open, fades only the
    /// documents.
    /// </summary>
    public IEnumerator ActiveClipboard(Customer customer, int[] documents)
    {
        while (m_State == State.TRANSITION)
        {
            yield return null;
        }

        LoadDocuments(customer, documents);

        if (m_State == State.DEACTIVATE)
            yield return m_FadeClipboardCoroutine = StartCoroutine(FadeClipboard(true, documents));
        else
            yield return m_FadeDocumentationCoroutine = StartCoroutine(FadeDocumentation(documents, true));
    }

    /// <summary>
    /// Slides the panel out; customerOut is passed on to FadeClipboard.
    /// </summary>
    public IEnumerator DeactiveClipboard(bool customerOut = false)
    {
        // When called mid-transition, the running fades are stopped, the slide lock is released,
        // m_FinishFade is pulsed for one frame, and the state is forced to ACTIVATE.
        if (m_State == State.TRANSITION)
        {
            if (m_FadeClipboardCoroutine != null)
                StopCoroutine(m_FadeClipboardCoroutine);
            if (m_FadeDocumentationCoroutine != null)
                StopCoroutine(m_FadeDocumentationCoroutine);
            m_FadeClipboard = false;
            m_FinishFade = true;
            m_State = State.ACTIVATE;
            yield return null;
            m_FinishFade = false;
            StopCoroutine("DeactiveClipboard");
        }

        // With documents on the board they are returned first and the panel slides out afterwards;
        // without them the panel slides out and then flips back to the principal page.
        if (m_State == State.ACTIVATE)
        {
            m_State = State.TRANSITION;

            if (m_HaveDocumentation)
            {
                yield return StartCoroutine(ReturnDocumentation());

                // FadeClipboard ignores the document array when sliding out, so an array of zeros
                // is enough here.
                yield return m_FadeClipboardCoroutine = StartCoroutine(FadeClipboard(false, new int[6], customerOut));
            }
            else
            {
                yield return m_FadeClipboardCoroutine = StartCoroutine(FadeClipboard(false, new int[6], customerOut));

                yield return StartCoroutine(ActiveMenuPrincipal());
            }

        }
    }

    /// <summary>
    /// Flips to the principal page, then fades the customer's documents back off the board.
    /// </summary>
    public IEnumerator ReturnDocumentation()
    {
        yield return StartCoroutine(ActiveMenuPrincipal());

        if (m_HaveDocumentation)
        {
            // Only one ID slot is handed back: ID2 when a second documentation was given,
            // otherwise ID.
            int docAux = m_HaveSecondDocumentation ? (int)Document.ID2 : (int)Document.ID;

            // The flags are cleared before the fade starts, so anything checking them during the
            // fade already sees the board as empty.
            m_HaveSecondDocumentation = false;
            m_HaveDocumentation = false;
            CustomerDoc = null;

            // When the customer does not take the bribe back, RulesManager receives it (unless
            // credits are running), the bribery document stays out of the fade list and its
            // collider is turned off.
            if (MonoSingleton<CanvasManager>.Instance.DontReturnBribery)                        // El cliente no coge el soborno
            {
                if (!MonoSingleton<GameManager>.Instance.Credits)
                {
                    MonoSingleton<RulesManager>.Instance.GetBribery(MonoSingleton<GameManager>.Instance.SelectedCustomer.Bribery, false);
                }

                yield return m_FadeDocumentationCoroutine = StartCoroutine(FadeDocumentation(new int[] { docAux, (int)Document.FLYER, (int)Document.ITEM, (int)Document.UNIVERSITY }, false));
                if (((Bribery)m_Documents[(int)Document.BRIBERY]).m_Collider != null)
                    ((Bribery)m_Documents[(int)Document.BRIBERY]).m_Collider.enabled = false;
            }
            else
            {
                yield return m_FadeDocumentationCoroutine = StartCoroutine(FadeDocumentation(new int[] { docAux, (int)Document.FLYER, (int)Document.ITEM, (int)Document.UNIVERSITY, (int)Document.BRIBERY }, false));
            }
        }
    }

    /// <summary>
    /// A non-empty list marks the board as holding documentation and records the selected customer
    /// from GameManager, not the customer argument; an empty list leaves both untouched.
    /// </summary>
    public void LoadDocuments(Customer customer, int[] documents)
    {
        if (documents.Length > 0)
        {
            m_HaveDocumentation = true;
            CustomerDoc = MonoSingleton<GameManager>.Instance.SelectedCustomer;
        }

        for (int i = 0; i < documents.Length; i++)
        {
            LoadDocument(customer, documents[i]);
        }
    }

    /// <summary>
    /// Fills one document slot from the customer's data. LETTER never reads the customer, which is
    /// why Start can pass null; indices with no case here are left as they are.
    /// </summary>
    private void LoadDocument(Customer customer, int index)
    {
        switch (index)
        {
            case (int)Document.ID:
                // NumID 0, 1 or 2 picks which ID variant is placed in the ID slot; any other value
                // keeps the one already there.
                switch(customer.NumID)
                {
                    case 0:
                        m_Documents[(int)Document.ID] = m_ID1;
                        break;
                    case 1:
                        m_Documents[(int)Document.ID] = m_ID2;
                        break;
                    case 2:
                        m_Documents[(int)Document.ID] = m_ID3;
                        break;
                }
                ((DNI)m_Documents[(int)Document.ID]).m_IsCorrect = !customer.BadAge;
                ((DNI)m_Documents[(int)Document.ID]).LoadSprite();
                break;
            case (int)Document.ID2:
                ((DNI)m_Documents[(int)Document.ID2]).m_IsCorrect = !customer.BadAge;
                ((DNI)m_Documents[(int)Document.ID2]).LoadSprite();
                break;
            case (int)Document.FLYER:
                ((Flyer)m_Documents[(int)Document.FLYER]).m_IsCorrect = !customer.BadTicket;
                ((Flyer)m_Documents[(int)Document.FLYER]).LoadSprite();
                break;
            case (int)Document.UNIVERSITY:
                ((UniversityCard)m_Documents[(int)Document.UNIVERSITY]).m_IsCorrect = !customer.BadStudentCard;
                ((UniversityCard)m_Documents[(int)Document.UNIVERSITY]).LoadSprite();
                break;
            case (int)Document.BRIBERY:
                ((Bribery)m_Documents[(int)Document.BRIBERY]).SetAmount(customer.Bribery);
                ((Bribery)m_Documents[(int)Document.BRIBERY]).LoadSprite();
                break;
            case (int)Document.LETTER:
                ((Letter)m_Documents[(int)Document.LETTER]).LoadSprite();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Switches tab buttons 0 and 3, plus button 1 when VIP is false or button 2 when VIP is true.
    /// </summary>
    public void SelectorButtons(bool enable, bool VIP)
    {
        Selectors[0].interactable = enable;
        if (VIP == false)
        {
            Selectors[1].interactable = enable;
        }
        else
        {
            Selectors[2].interactable = enable;
        }
        Selectors[3].interactable = enable;
    }

    /// <summary>
    /// Only tabs that are active in the hierarchy are changed, so tabs hidden in Start stay as they
    /// were.
    /// </summary>
    public void SelectorButtons(bool enable)
    {
        for (int i = 0; i < Selectors.Count; i++)
        {
            if (Selectors[i].gameObject.activeSelf)
                Selectors[i].interactable = enable;
        }
    }

    /// <summary>
    /// Animates one document from the money start point toward the money end point, then hides it
    /// and puts it back where it was; it does nothing without a selected customer.
    /// </summary>
    public IEnumerator DeliverItem(Document document, bool isMoney = false)
    {
        Customer customer = MonoSingleton<GameManager>.Instance.SelectedCustomer;
        if (customer)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FADE_DOCUMENTS);

            // Position, hand-off point and parent are saved here so they can be restored once the
            // fade is done.
            Vector2 posAux = m_Documents[(int)document].GetComponent<RectTransform>().anchoredPosition;
            Vector2 posIniAux = m_Documents[(int)document].m_PositionDocumentCustomer;
            Transform parent = m_Documents[(int)document].transform.parent;

            // Moving it under the CanvasManager object takes it out of the clipboard hierarchy
            // while it travels.
            m_Documents[(int)document].transform.SetParent(MonoSingleton<CanvasManager>.Instance.transform);
            m_Documents[(int)document].GetComponent<RectTransform>().anchoredPosition = m_PosIniMoney.anchoredPosition;
            // m_PosIni is overwritten with the money end point before Fade runs.
            m_Documents[(int)document].m_PosIni = m_PosFinishMoney.anchoredPosition;

            yield return StartCoroutine(m_Documents[(int)document].Fade(true, true, isMoney));

            m_Documents[(int)document].m_Image.enabled = false;
            m_Documents[(int)document].ActiveElements(false);
            m_Documents[(int)document].GetComponent<RectTransform>().anchoredPosition = posAux;
            m_Documents[(int)document].m_PositionDocumentCustomer = posIniAux;
            m_Documents[(int)document].transform.SetParent(parent);
        }
    }

    /// <summary>
    /// Leaves pause, hides every page, then shows the principal page and all documents, which
    /// DeactiveAllMenus had hidden.
    /// </summary>
    public IEnumerator ActiveMenuPrincipal(bool fleepSheet = true)
    {
        if (m_Menu != Menu.PRINCIPAL)
        {
            yield return StartCoroutine(MonoSingleton<InputManager>.Instance.ExitPause());
            DeactiveAllMenus();
            m_Menu = Menu.PRINCIPAL;
            m_ContainerPrincipal.gameObject.SetActive(true);

            // Selector reset sits inside the loop, so with an empty document list selector 0 is
            // not raised.
            for (int i = 0; i < m_Documents.Count; i++)
            {
                m_Documents[i].gameObject.SetActive(true);
                HideAllSelectors();
                m_Selectors[0].SetParent(m_ContainerSelectorsOver.transform);
            }

            if(fleepSheet)
                MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FLIP_SHEET);
        }
            
    }

    public IEnumerator ActiveMenuListVIPS()
    {
        // Blocked while the tutorial ID flag is set or when this page is already open.
        if (m_Menu != Menu.LIST_VIPS && !m_TutorialId)
        {
            yield return StartCoroutine(MonoSingleton<InputManager>.Instance.ExitPause());
            DeactiveAllMenus();
            m_Menu = Menu.LIST_VIPS;
            m_ContainerListVIPS.gameObject.SetActive(true);
            HideAllSelectors();
            m_Selectors[1].SetParent(m_ContainerSelectorsOver.transform);
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FLIP_SHEET);
        }
    }

    public IEnumerator ActiveMenuBasicRules()
    {
        if (m_Menu != Menu.BASIC_RULES && !m_TutorialId)
        {
            yield return StartCoroutine(MonoSingleton<InputManager>.Instance.ExitPause());
            DeactiveAllMenus();
            m_Menu = Menu.BASIC_RULES;
            m_ContainerBasicRules.gameObject.SetActive(true);
            HideAllSelectors();
            m_Selectors[2].SetParent(m_ContainerSelectorsOver.transform);
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FLIP_SHEET);
        }
    }

    public IEnumerator ActiveMenuPause()
    {
        // Unlike the other pages this one enters pause rather than leaving it, and shares selector
        // tab 3 with the options page.
        if (m_Menu != Menu.PAUSE)
        {
            yield return StartCoroutine(MonoSingleton<InputManager>.Instance.EnterInPause());
            DeactiveAllMenus();
            m_Menu = Menu.PAUSE;
            m_ContainerPause.gameObject.SetActive(true);

            HideAllSelectors();
            m_Selectors[3].SetParent(m_ContainerSelectorsOver.transform);
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FLIP_SHEET);
        }
    }

    /// <summary>
    /// Does not change pause; it saves the current option values through InputManager and shows the
    /// side arrows Option moves around.
    /// </summary>
    public IEnumerator ActiveMenuOptions()
    {
        if (m_Menu != Menu.OPTIONS)
        {
            DeactiveAllMenus();
            m_Menu = Menu.OPTIONS;
            MonoSingleton<InputManager>.Instance.SaveValues();

            m_ContainerOptions.gameObject.SetActive(true);
            HideAllSelectors();
            m_Selectors[3].SetParent(m_ContainerSelectorsOver.transform);

            MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", true);
			MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", true);

			yield return null;
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FLIP_SHEET);
        }
    }



    /// <summary>
    /// Hides all five page containers and every document; each ActiveMenu method calls this before
    /// showing its own page.
    /// </summary>
    public void DeactiveAllMenus()
    {
        m_ContainerPause.gameObject.SetActive(false);
        m_ContainerOptions.gameObject.SetActive(false);
        m_ContainerListVIPS.gameObject.SetActive(false);
        m_ContainerPrincipal.gameObject.SetActive(false);
        m_ContainerBasicRules.gameObject.SetActive(false);

        for (int i = 0; i < m_Documents.Count; i++)
        {
            m_Documents[i].gameObject.SetActive(false);
        }
    }

    public void ChangeLanguage()
    {
        for (int i = 0; i < m_TextClipboard.Count; i++)
		{
            // Null entries are skipped.
            if (m_TextClipboard[i] != null)
            {
                m_TextClipboard[i].ReLocalize();
            }

		}
		//Changing language
		MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_Language = MonoSingleton<LanguageManager>.Instance.GetCurrentLanguage();
    }
    /*
     * FUNCIONES AUX
     */ 
    private IEnumerator FadeClipboard(bool FadeIn, int[] documents, bool customerOut = false)
    {
        // State goes to TRANSITION before the lock is taken, so callers see the panel as busy even
        // while this waits for another slide.
        m_State = State.TRANSITION;

        while (m_FadeClipboard)
        {
            yield return null;
        }

        m_FadeClipboard = true;

        float posFinal;

        if (FadeIn)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FADE_IN);
            // Fade-in hides the photo frame on ITEM, cast as Bribery, and the fake-ID overlay on
            // ID and ID2.
            for (int i = 0; i < documents.Length; i++)
            {
                if (documents[i] == (int)Document.ITEM)
                {
                    if(((Bribery)m_Documents[documents[i]]).m_FramePhoto != null)
                        ((Bribery)m_Documents[documents[i]]).m_FramePhoto.gameObject.SetActive(false);
                }
                if (documents[i] == (int)Document.ID)
                {
                    ((DNI)m_Documents[documents[i]]).m_ImageFakeId.gameObject.SetActive(false);
                }
                if (documents[i] == (int)Document.ID2)
                {
                    ((DNI)m_Documents[documents[i]]).m_ImageFakeId.gameObject.SetActive(false);
                }                    
            } 

            posFinal = m_PosInitialCanvas;
        }
        else
        {
            if(!MonoSingleton<CanvasManager>.Instance.DoingFadeRight)
                MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FADE_OUT);

            posFinal = POS_CLIPBOARD_OUT_CANVAS;
        }

        // d is the signed distance to the target, T is 0.2 s, a = d/T² and v = d/T. For a slide
        // from -609 to a resting x of 0: d = 609, v = 3045, a = 15225.
        float distIni = posFinal - m_rectTransform.anchoredPosition.x;

        float aceleration = distIni / (TIME_FADE_CANVAS * TIME_FADE_CANVAS);
        float speed = distIni / TIME_FADE_CANVAS;

        bool done = false;

        while (!done)
        {
            Vector2 posAux = m_rectTransform.anchoredPosition;

            float time = Time.deltaTime;
            // Each frame adds v·dt - ½·a·dt². At 60 fps that is 50.75 - 2.11 ≈ 48.6 units, about
            // 13 frames for 609; sliding out, d is negative so the step is negative too. It uses
            // scaled deltaTime, so with Time.timeScale at 0 the panel does not advance.
            posAux.x += (-(0.5f * aceleration * time * time) + (speed * time));

            // Once the step reaches or passes the target, x is clamped to it and the loop ends
            // after this frame.
            if (!FadeIn && posAux.x <= posFinal || FadeIn && posAux.x >= posFinal)
            {
                posAux.x = posFinal;
                done = true;
            }

            m_rectTransform.anchoredPosition = posAux;
            yield return null;
        }

        // Fade-in chains the document fade before reporting ACTIVATE; fade-out resets
        // non-persistent documents and clears the documentation before reporting DEACTIVATE, and
        // the lock is released last in both cases.
        if (FadeIn)
        {
            if (m_HaveDocumentation)
                yield return m_FadeDocumentationCoroutine = StartCoroutine(FadeDocumentation(documents, true));
            
            m_State = State.ACTIVATE;
        }
        else
        {
            yield return StartCoroutine(RestartPositionDocuments());

            m_HaveDocumentation = false;
            CustomerDoc = null;
            m_State = State.DEACTIVATE;
        }

        m_FadeClipboard = false;
    }

    /// <summary>
    /// Moves the listed documents to the board (toPlayer true) or back to the customer (false),
    /// then waits for completion. It does nothing without a selected customer.
    /// </summary>
    public IEnumerator FadeDocumentation(int[] documents, bool toPlayer = false)
    {
        Customer customer = MonoSingleton<GameManager>.Instance.SelectedCustomer;
        if (customer)
        {
            yield return ActiveMenuPrincipal(true);

            if (documents.Length > 0)
            {
                MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.FADE_DOCUMENTS);
            }

            // New random slots are assigned only when documents come onto the board.
            if (toPlayer)
            {
                AssignPositions();
            }

            for (int i = 0; i < documents.Length; i++)
            {
                if (m_Documents[documents[i]].m_ToPlayer)
                {
                    StartCoroutine(m_Documents[documents[i]].Fade(toPlayer));
                }
                else
                {
                    // A document whose m_ToPlayer is false is skipped this time and set true, so
                    // it fades on the next call.
                    m_Documents[documents[i]].m_ToPlayer = true;
                }
            }

            yield return null;

            // The one-frame wait comes before the reset, then the loop runs until another
            // component sets the flag; this also happens when the list is empty.
            m_FinishDocumentsClipboard = false;
            while (!m_FinishDocumentsClipboard)
            {             
                yield return null;
            }

            // After a delivery, documentation counts as present if any delivered document is not
            // persistent, e.g. delivering only the persistent letter leaves the board marked
            // empty.
            m_HaveDocumentation = false;
            CustomerDoc = null;

            if(toPlayer)
            {
                for (int i = 0; i < documents.Length; i++)
                {
                    if (!m_Documents[documents[i]].m_IsPersistent)
                        m_HaveDocumentation = true;
                }
            
                if (m_HaveDocumentation)
                    CustomerDoc = MonoSingleton<GameManager>.Instance.SelectedCustomer;
            }
        }
    }

    /// <summary>
    /// Starts a reset on each non-persistent document without waiting for them, then yields once.
    /// </summary>
    public IEnumerator RestartPositionDocuments()
    {
        for (int i = 0; i < m_Documents.Count; i++)
        {
            if(!m_Documents[i].m_IsPersistent)
                StartCoroutine(m_Documents[i].RestartPosition());
        }

        yield return null;
    }

    /// <summary>
    /// Picks one stored position set at random; Start stores a single set, so Random.Range(0, 1)
    /// always gives 0.
    /// </summary>
    public void AssignPositions()
    {
        int aux = UnityEngine.Random.Range(0, m_PositionsInClipboard.Count);

        for (int i = 0; i < m_Documents.Count; i++)
        {
            if (!m_Documents[i].m_IsPersistent)
            {
                // Document i takes entry i + 1, because entry 0 is the container itself;
                // persistent documents keep their position. The set must hold at least one more
                // entry than m_Documents.
                m_Documents[i].m_PosIni = m_PositionsInClipboard[aux][i + 1].anchoredPosition;
            }
        }
    }

    /// <summary>
    /// Reparents every tab under the hidden container, so the caller can then raise just one.
    /// </summary>
    private void HideAllSelectors()
    {
        for (int i = 0; i < m_Selectors.Count; i++)
        {
            m_Selectors[i].SetParent(m_ContainerSelectorsHiden.transform);
        }
    }
    /// <summary>
    /// Polled input handler for the options page: up and down move the highlight, and the
    /// highlighted row reads left, right or confirm.
    /// </summary>
    public void Option()
    {
        if(!m_Cooldown2)
        {
            if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.DOWN))
            {
                StartCoroutine(WaitCooldown2());

                m_CurrentOptionIndex++;

                // Moving down from 6 gives 7, which wraps to 1; moving up from 1 gives 0, which
                // wraps to 6, so row 0 is never selected.
                if (m_CurrentOptionIndex >= m_TotalOptionsButtons)
                {
                    m_CurrentOptionIndex = 1;
                }
            }
            else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.UP))
            {
                StartCoroutine(WaitCooldown2());
                m_CurrentOptionIndex--;

                if (m_CurrentOptionIndex < 1)
                {
                    m_CurrentOptionIndex = m_TotalOptionsButtons - 1;
                }
            }
        }       

        // While m_Cooldown is running, the highlight is not redrawn and no row acts, but
        // navigation still works under its own cooldown.
        if (!m_Cooldown)
        {
            // Texts are cleared from index 1 on, matching the rows that use OptionsTexts[1] to
            // [3]; all buttons go back to white.
            for (int i = 1; i < OptionsTexts.Length; i++)
            {
                OptionsTexts[i].color = Color.black;

            }

            for (int i = 0; i < OptionsButtons.Length; i++)
            {
                ColorBlock cb = OptionsButtons[i].colors;
                cb.normalColor = Color.white;
                OptionsButtons[i].colors = cb;
            }

            switch (m_CurrentOptionIndex)
            {
                case 1:

                    OptionsTexts[1].color = Color.red;
                    MoverArrow(OptionsTexts[1].transform.parent.position, OptionsTexts[1].transform.parent.rotation, 180);


                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT))
                    {
                        // Volume rows have no cooldown, so holding right or left changes the
                        // slider by 0.01 on every call.
                        MonoSingleton<InputManager>.Instance.m_SliderVolumeFX.value += 0.01f;
                        MonoSingleton<InputManager>.Instance.changeVolumeFX();
                    }
                    else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT))
                    {
                        MonoSingleton<InputManager>.Instance.m_SliderVolumeFX.value -= 0.01f;
                        MonoSingleton<InputManager>.Instance.changeVolumeFX();
                    }
                    break;

                case 2:

                    OptionsTexts[2].color = Color.red;
                    MoverArrow(OptionsTexts[2].transform.parent.position, OptionsTexts[2].transform.parent.rotation, 180);

                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT))
                    {
                        MonoSingleton<InputManager>.Instance.m_SliderMusicVolume.value += 0.01f;
                        MonoSingleton<InputManager>.Instance.changeVolumeMusic();
                    }
                    else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT))
                    {
                        MonoSingleton<InputManager>.Instance.m_SliderMusicVolume.value -= 0.01f;
                        MonoSingleton<InputManager>.Instance.changeVolumeMusic();
                    }
                    break;

                case 3:

                    ColorBlock colors = OptionsButtons[0].colors;
                    colors.normalColor = Color.red;
                    OptionsButtons[0].colors = colors;
                    MoverArrow(OptionsButtons[0].transform.position, OptionsButtons[0].transform.rotation, 180);

                    // Rows 3 to 5 are buttons 0 to 2 and act on confirm: restore defaults, apply
                    // changes (hiding the arrows) and return to pause.
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                    {
                        MonoSingleton<InputManager>.Instance.RestoreDefaultValues();
                        StartCoroutine(WaitCooldown());                        
                    }
                    break;

                case 4:

                    ColorBlock colors2 = OptionsButtons[1].colors;
                    colors2.normalColor = Color.red;
                    OptionsButtons[1].colors = colors2;
                    MoverArrow(OptionsButtons[1].transform.position, OptionsButtons[1].transform.rotation, 180);

                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                    {
						MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", false);
						MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", false);
						MonoSingleton<InputManager>.Instance.ApplyChanges(true);
						StartCoroutine(WaitCooldown());
					}
                    break;

                case 5:

                    ColorBlock colors3 = OptionsButtons[2].colors;
                    colors3.normalColor = Color.red;
                    OptionsButtons[2].colors = colors3;
                    MoverArrow(OptionsButtons[2].transform.position, OptionsButtons[2].transform.rotation, 180);

                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
                    {
                        MonoSingleton<InputManager>.Instance.ClipboardGoToPause();
                        StartCoroutine(WaitCooldown());
						MonoSingleton<CanvasManager>.Instance.ArrowLeft.SetBool("active", false);
						MonoSingleton<CanvasManager>.Instance.ArrowRight.SetBool("active", false);

					}
                    break;
                case 6:

                    OptionsTexts[3].color = Color.red;
                    MoverArrow(OptionsTexts[3].transform.parent.position, OptionsTexts[3].transform.parent.rotation, 180);

                    // The language row cycles forward on right and backward on left, with a 0.2 s
                    // cooldown between steps.
                    if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RIGHT))
                    {
                        MonoSingleton<InputManager>.Instance.Languages(true);
                        StartCoroutine(WaitCooldown());
                    }
                    else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.LEFT))
                    {
                        MonoSingleton<InputManager>.Instance.Languages(false);
                        StartCoroutine(WaitCooldown());
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so the delay still runs out while the game is paused with
    /// timeScale at 0.
    /// </summary>
    IEnumerator WaitCooldown()
    {
        m_Cooldown = true;

        float start = Time.realtimeSinceStartup + TIME_FADE_CANVAS;
        while (Time.realtimeSinceStartup < start)
        {
            yield return null;
        }
        m_Cooldown = false;
    }
    /// <summary>
    /// Same 0.2 s real-time delay, but for the navigation flag.
    /// </summary>
    IEnumerator WaitCooldown2()
    {
        m_Cooldown2 = true;

        float start = Time.realtimeSinceStartup + TIME_FADE_CANVAS;
        while (Time.realtimeSinceStartup < start)
        {
            yield return null;
        }
        m_Cooldown2 = false;
    }

    /// <summary>
    /// Puts the selector arrow on the target's world position and rotation, then sets the
    /// horizontal offsets of the left arrow's parent to -offset and the right arrow's parent to
    /// +offset, keeping their y offsets.
    /// </summary>
    void MoverArrow(Vector3 position, Quaternion rotation, float offset)
    {
        MonoSingleton<CanvasManager>.Instance.ArrowSelector.position = position;
        MonoSingleton<CanvasManager>.Instance.ArrowSelector.rotation = rotation;
        MonoSingleton<CanvasManager>.Instance.ArrowLeft.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(-offset, MonoSingleton<CanvasManager>.Instance.ArrowLeft.transform.parent.GetComponent<RectTransform>().offsetMin.y);
        MonoSingleton<CanvasManager>.Instance.ArrowLeft.transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(-offset, MonoSingleton<CanvasManager>.Instance.ArrowLeft.transform.parent.GetComponent<RectTransform>().offsetMax.y);
        MonoSingleton<CanvasManager>.Instance.ArrowRight.transform.parent.GetComponent<RectTransform>().offsetMin = new Vector2(offset, MonoSingleton<CanvasManager>.Instance.ArrowRight.transform.parent.GetComponent<RectTransform>().offsetMin.y);
        MonoSingleton<CanvasManager>.Instance.ArrowRight.transform.parent.GetComponent<RectTransform>().offsetMax = new Vector2(offset, MonoSingleton<CanvasManager>.Instance.ArrowRight.transform.parent.GetComponent<RectTransform>().offsetMax.y);
    }
}
