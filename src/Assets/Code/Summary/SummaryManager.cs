/*
 * Drives the end-of-day summary screen and the page where the day's bills are paid. Start resets
 * the UI and launches FadeMoney, which counts the day's earnings and deductions up in steps of 5,
 * adds the result to the day's money, saves, and then enables either the manage button or the
 * next-day and exit buttons. On the manage page, ActiveManage loads old debts and
 * TransitionToManage rebuilds the day's money from the saved timeline. Each pay method then
 * toggles its bill through PayElement, which moves money between StatManager's Day.Money, the
 * per-slot paid amounts and the rent and support debt totals, and refreshes the buttons. Every
 * per-bill list is indexed by the Payment enum. The payment and salary tutorials run dialogue
 * lines one after another until a language key is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reached through MonoSingleton&lt;SummaryManager&gt;.Instance; GetPayment is the public way to
/// read which bills were paid this day.
/// </summary>
public class SummaryManager : MonoSingleton<SummaryManager>
{
    /// <summary>
    /// Number of arrow steps in the salary tutorial; it is also the offset in ArrowPositions where
    /// the payment tutorial's positions begin.
    /// </summary>
    private const int NUM_TUTORIALS_SALARY = 8;
    private const int NUM_TUTORIALS_PAYMENT = 11;
    private const string SALARY_KEY = "TUTORIAL_SALARY";
    private const string PAYMENT_KEY = "TUTORIAL_PAYMENT";
    /// <summary>
    /// Delay between each 5-unit step of the count-up in FadeMoney; 100 money therefore takes 20
    /// steps, about one second.
    /// </summary>
    private const float TIME_WAIT_FADE_MONEY = 0.05f;
    /// <summary>
    /// Pause before and after each arrow step of a tutorial, so the arrow animation can play in and
    /// out.
    /// </summary>
    private const float TIME_WAIT_DEACTIVE_ARROW = 0.6f;

    /// <summary>
    /// When true, UploadButtonText puts the localized cancel label on the line above the remaining
    /// amount on the rent, support and debt buttons.
    /// </summary>
    public bool m_ActiveTextPayInButtons = false;

    public List<Text> m_WorkDayTexts;
    public Animator Arrow;
    public Image[] m_ImagesDonnie;
    public Image m_DialogueImage;
    public Text m_DialogueText;
    public Animator m_DonnieAnimator;
    /// <summary>
    /// Set by the skip input in Update. While a line is being typed it makes SummaryTutorial show
    /// the whole line at once; afterwards it ends the wait for that line. It is cleared at the
    /// start of each line and again after typing.
    /// </summary>
    bool m_SecondClick = false;
    bool m_Pause = false;

    public GameObject SupportUnderline;
    public GameObject MedicineUnderline;

    public GameObject m_SummarySubCanvas;
    public GameObject m_ManageSubCanvas;

    public Button m_NextPageButton;
    public Button m_ManageButton;
    public Button m_ExitButton;

    //summary
    public List<Text> m_Money;
    public Text m_CustomerAmount;
    public Text m_ExtraMoney;
    public Text m_FineMoney;
    public Text m_PenaltyMoney;
    public Text m_HospitalMoney;
    public Text m_GoodJob;
    public Text m_TotalMoney;

    //manage
    List<int> m_QuantityPayed = new List<int>();
    public List<Button> m_PayButton = new List<Button>();
    public List<Text> m_PayButtonText = new List<Text>();
    public List<Image> m_ImagesCheck = new List<Image>();
    /// <summary>
    /// Paid toggle per Payment slot. Slot 4 (PAY_ALL) means instead that the pay-all button is
    /// currently in cancel mode.
    /// </summary>
    List<bool> m_Payed = new List<bool>();
    public Text m_ExpensesText;
    public Text m_TitleWorkDay;
    public GameObject LabelMedicine;

    /// <summary>
    /// The first NUM_TUTORIALS_SALARY entries place the arrow for the salary tutorial and the next
    /// NUM_TUTORIALS_PAYMENT entries place it for the payment tutorial, so the list needs at least
    /// 19 entries.
    /// </summary>
    public List<RectTransform> ArrowPositions = new List<RectTransform>();

    /// <summary>
    /// Running total spent on the manage page. PayElement adds each payment and subtracts each
    /// refund, and UpdateMoney shows it.
    /// </summary>
    int m_Expenses = 0;
    /// <summary>
    /// m_Cooldown locks buttons and payment hotkeys for 0.2 s after an action; m_Cooldown2 only
    /// throttles dialogue skipping.
    /// </summary>
    bool m_Cooldown = false;
    bool m_Cooldown2 = false;

    /// <summary>
    /// Debts from earlier days, loaded in ActiveManage; they stay 0 until the manage page opens.
    /// </summary>
    int m_RentDeb = 0;
    int m_SupportDeb = 0;
    /// <summary>
    /// Latches on the first accepted NextPage, so a save or day change is started at most once per
    /// scene.
    /// </summary>
    bool m_NextDayActive = false;

    /// <summary>
    /// True only while SummaryTutorial is running; Update accepts the skip input only then.
    /// </summary>
    bool dialogueActive = false;

    void Start()
    {
        SupportUnderline.SetActive(false);
        MedicineUnderline.SetActive(false);
        Arrow.gameObject.SetActive(false);

        // The speaker images, the dialogue bubble and the dialogue text start fully transparent,
        // so the tutorial fade-ins begin from invisible.
        for (int i = 0; i < m_ImagesDonnie.Length; i++)
        {
            Color auxColor = m_ImagesDonnie[i].color;
            auxColor.a = 0;
            m_ImagesDonnie[i].color = auxColor;
        }
        Color dialogueColor = m_DialogueImage.color;
        dialogueColor.a = 0;
        m_DialogueImage.color = dialogueColor;

        Color textColor = m_DialogueText.color;
        textColor.a = 0;
        m_DialogueText.color = textColor;

        // Appends the day number as LevelToLoad + 1, so LevelToLoad 4 shows day 5.
        m_TitleWorkDay.text += " " + (MonoSingleton<LevelManager>.Instance.LevelToLoad + 1).ToString();

        m_NextPageButton.gameObject.SetActive(false);
        m_ManageButton.gameObject.SetActive(false);

        //Desactivo botones del summary
        m_NextPageButton.interactable = false;
        m_ManageButton.interactable = false;
        m_ExitButton.interactable = false;

        //Inicializo margenes como si empezara un nuevo dia
        m_CustomerAmount.text = "0";             //money por cliente
        m_ExtraMoney.text = "0";                 //extra
        m_FineMoney.text = "0";                  //multas
        m_PenaltyMoney.text = "0";               //castigos
        m_HospitalMoney.text = "0";              //hospital
        m_GoodJob.text = "0";                    //estrella bien
        m_TotalMoney.text = "0";

        //Añado las estrellas desbloquedas
        MonoSingleton<StatManager>.Instance.SessionStats.GoodJob();

        //Inicializo resto correspondiente
        m_TotalMoney.text = "0";

        //dinero gastado
        m_ExpensesText.text = "0";

        //subcanvas
        m_SummarySubCanvas.gameObject.SetActive(true);
        m_ManageSubCanvas.gameObject.SetActive(false);

        // Creates one paid amount and one paid flag per pay button. This must happen before
        // anything indexes them by Payment, and m_PayButtonText needs at least seven entries
        // because indices up to 6 are used.
        for (int i = 0; i < m_PayButtonText.Count; i++)
        {
            m_QuantityPayed.Add(0);
            m_Payed.Add(false);
        }
        // Index 4, the pay-all button, is skipped and keeps its scene text until UpdateButtons
        // sets its label.
        m_PayButtonText[0].text = string.Empty; //Rent
        m_PayButtonText[1].text = string.Empty; //Support
        m_PayButtonText[2].text = string.Empty; //Gym 
        m_PayButtonText[3].text = string.Empty; //Medicine
        m_PayButtonText[5].text = string.Empty; //Rent debt
        m_PayButtonText[6].text = string.Empty; //Support debt

        if (MonoSingleton<LevelManager>.Instance.HasToManage())
            MonoSingleton<AudioManager>.Instance.PlayMusic(false);

        for (int i = 0; i < m_ImagesCheck.Count; i++)
            m_ImagesCheck[i].enabled = false;

        //Sumo plata al resumen luego de esperar 2 segundos
        StartCoroutine(FadeMoney());
    }

    void Update()
    {
        // The else-if chain acts on at most one input per frame, in this priority order. Skipping
        // also starts a 0.2 s cooldown so a held key doesn't skip several lines at once.
        if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.SKIP_DIALOGUES) && !m_Cooldown2 && dialogueActive)
        {
            StartCoroutine(WaitCooldown(true));
            m_SecondClick = true;
        }
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CONFIRM))
        {
            // Confirm prefers the next-day button. The manage page is only opened while the
            // summary page is visible, so confirm cannot reopen it once the manage page is shown.
            if (m_NextPageButton.interactable)
                NextPage();
            else if (m_ManageButton.interactable && m_SummarySubCanvas.activeSelf)
                ActiveManage();
        }
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.ESC) ||
           MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.PAUSE))
        {
            m_Pause = m_Pause ? false : true;
        }
        else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.CANCEL) && m_ExitButton.gameObject.activeSelf && m_ExitButton.interactable)
        {
            // Cancel behaves like the exit button, but only once that button is both visible and
            // enabled.
            MainMenu();
        }
        else if (!m_Cooldown)
        {
            // Each hotkey checks the same interactable flag a click would. WaitCooldown sets
            // m_Cooldown before its first yield, so the 0.2 s lock is already on when the pay
            // method runs.
            if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RENT) && m_PayButton[(int)Payment.RENT].interactable)
            {
                StartCoroutine(WaitCooldown());
                Rent();
            }
            else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.RENT_DEBT) && m_PayButton[(int)Payment.RENT_DEBT].interactable)
            {
                StartCoroutine(WaitCooldown());
                RentDebt();
            }
            else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.SUPPORT) && m_PayButton[(int)Payment.SUPPORT].interactable)
            {
                StartCoroutine(WaitCooldown());
                Support();
            }
            else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.SUPPORT_DEBT) && m_PayButton[(int)Payment.SUPPORT_DEBT].interactable)
            {
                StartCoroutine(WaitCooldown());
                SupportDebt();
            }
            else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.GYM) && m_PayButton[(int)Payment.GYM].interactable)
            {
                StartCoroutine(WaitCooldown());
                Gym();
            }
            else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.MEDICINE) && m_PayButton[(int)Payment.MEDICINE].interactable)
            {
                StartCoroutine(WaitCooldown());
                Medicine();
            }
            else if (MonoSingleton<InputHandlerManager>.Instance.GetInputAction(InputHandlerManager.eAction.PAY_ALL) && m_PayButton[(int)Payment.PAY_ALL].interactable)
            {
                StartCoroutine(WaitCooldown());
                PayAll();
            }
        }
    }

    /// <summary>
    /// Leaves the summary. On managed days with no game over, it saves the money left after
    /// payments. Otherwise it asks LevelManager for the next day.
    /// </summary>
    public void NextPage()
    {
        if (!m_Cooldown && !m_NextDayActive)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());

            m_NextDayActive = true;
            if (MonoSingleton<LevelManager>.Instance.HasToManage() &&
                MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.NONE)
            {
                // m_Money[5] is written by UpdateMoney from Day.Money, so this stores the amount
                // the manage page last showed, after every payment and refund.
                MonoSingleton<StatManager>.Instance.SessionStats.Day.Money = Convert.ToInt32(m_Money[5].text);
                StartCoroutine(MonoSingleton<SaveLoadData>.Instance.SaveGame(true, true, true, true));
            }
            else
            {
                MonoSingleton<LevelManager>.Instance.NextDay();
            }
        }
    }

    public void MainMenu()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown()); MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.MAIN_MENU, true);
        }
    }

    /// <summary>
    /// Returns whether the given bill is currently marked paid; for PAY_ALL it reports the pay-all
    /// button's cancel mode.
    /// </summary>
    public bool GetPayment(Payment index)
    { return m_Payed[(int)index]; }

    /// <summary>
    /// Opens the manage page. It fills the pay buttons with the prices and the old debts, then sets
    /// the rent and support totals owed before starting the page transition.
    /// </summary>
    public void ActiveManage()
    {
        if (!m_Cooldown)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            StartCoroutine(WaitCooldown());
            m_RentDeb = MonoSingleton<SaveLoadData>.Instance.GetDebt(true, true);
            m_SupportDeb = MonoSingleton<SaveLoadData>.Instance.GetDebt(false, true);

            m_PayButtonText[(int)Payment.RENT].text = MonoSingleton<StatManager>.Instance.RENT_PRICE.ToString();
            m_PayButtonText[(int)Payment.SUPPORT].text = MonoSingleton<StatManager>.Instance.SUPPORT_PRICE.ToString();
            m_PayButtonText[(int)Payment.GYM].text = MonoSingleton<StatManager>.Instance.GYM_PRICE.ToString();
            m_PayButtonText[(int)Payment.MEDICINE].text = MonoSingleton<StatManager>.Instance.MEDICINE_PRICE.ToString();
            m_PayButtonText[(int)Payment.RENT_DEBT].text = m_RentDeb.ToString();
            m_PayButtonText[(int)Payment.SUPPORT_DEBT].text = m_SupportDeb.ToString();

            // Totals owed start as old debt plus today's price; for example, debt 100 plus rent
            // 300 gives 400. UpdatePayment subtracts each payment and PayElement adds it back on
            // cancel, so a total of 0 means the bill is fully paid.
            MonoSingleton<StatManager>.Instance.SessionStats.Day.DebRent = m_RentDeb + MonoSingleton<StatManager>.Instance.RENT_PRICE;
            MonoSingleton<StatManager>.Instance.SessionStats.Day.DebSupport = m_SupportDeb + MonoSingleton<StatManager>.Instance.SUPPORT_PRICE;

            StartCoroutine(TransitionToManage());
        }
    }

    IEnumerator TransitionToManage()
    {
        m_NextPageButton.interactable = false;
        // The next-day button is disabled first and the pages are swapped one frame later.
        yield return null;
        m_NextPageButton.gameObject.SetActive(true);
        m_ManageButton.gameObject.SetActive(false);

        m_SummarySubCanvas.gameObject.SetActive(false);
        m_ManageSubCanvas.gameObject.SetActive(true);

        //Calculo la plata gastada por los ptros dias
        LoadMoney();

        //Actializo la plata de los botones
        UpdateButtons();

        for (int i = 0; i < m_WorkDayTexts.Count; i++)
        {
            // Labels run from the oldest day to the current one. With four labels and LevelToLoad
            // 7, they read days 5, 6, 7 and 8.
            string day = ((MonoSingleton<LevelManager>.Instance.LevelToLoad + 1) - (m_WorkDayTexts.Count - 1 - i)).ToString();
            m_WorkDayTexts[i].text += " " + day + ":";
        }

        // Day 3 plays the payment tutorial, and the next-day button is enabled only after it ends.
        if (MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID == 3)
        {
            yield return TutorialPayment();
        }

        m_NextPageButton.interactable = true;
    }

    /// <summary>
    /// Toggles between paying every bill and cancelling every payment. m_Payed[4] tells which mode
    /// the button is in.
    /// </summary>
    public void PayAll()
    {
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);

        if (!m_Payed[4])
        {
            // Rent is paid before its debt, and support before its debt, because UpdateButtons,
            // which runs inside PayElement, only enables a debt button once the base bill is paid;
            // in the other order the debt would be skipped.
            Rent();
            RentDebt();
            if (MonoSingleton<SaveLoadData>.Instance.Support)
            {
                Support();
                SupportDebt();
            }
                
            Gym();
            Medicine();

            //Texto del cancel all
            m_Payed[4] = true;
            m_PayButtonText[4].text = MonoSingleton<LanguageManager>.Instance.GetText("SUMMARY_" + Label.CANCEL_ALL.ToString());
        }
        else
        {
            // Cancels run debt first. While a debt payment stands, the base button is locked. Once
            // the base is unpaid, the debt button is disabled. So cancelling the base first would
            // leave the debt payment in place.
            if (m_Payed[5])
                RentDebt();

            if (m_Payed[0])
                Rent();

            if (MonoSingleton<SaveLoadData>.Instance.Support)
            {
                if (m_Payed[6])
                    SupportDebt();

                if (m_Payed[1])
                    Support();
            }

            if (m_Payed[2])
                Gym();

            if (m_Payed[3])
                Medicine();

            m_Payed[4] = false;
            m_PayButtonText[4].text = MonoSingleton<LanguageManager>.Instance.GetText("SUMMARY_" + Label.PAY_ALL.ToString());
        }
        
        UpdateButtons();
    }

    /// <summary>
    /// Rent allows partial payment. Afterwards the button shows what is still owed, or the full
    /// price again after a cancel.
    /// </summary>
    public void Rent()
    {
        if (m_PayButton[0].interactable)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            PayElement(0, MonoSingleton<StatManager>.Instance.RENT_PRICE, true);
            UploadButtonText(0, MonoSingleton<StatManager>.Instance.RENT_PRICE);
        }
    }

    public void RentDebt()
    {
        if (m_PayButton[5].interactable)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            PayElement(5, m_RentDeb, true);
            UploadButtonText(5, m_RentDeb);
        }
    }

    public void Support()
    {
        if (m_PayButton[1].interactable)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            PayElement(1, MonoSingleton<StatManager>.Instance.SUPPORT_PRICE, true);
            UploadButtonText(1, MonoSingleton<StatManager>.Instance.SUPPORT_PRICE);
        }
    }

    public void SupportDebt()
    {
        if (m_PayButton[6].interactable)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            PayElement(6, m_SupportDeb, true);
            UploadButtonText(6, m_SupportDeb);
        }
    }

    /// <summary>
    /// Shows what is left of a bill. For example, rent 300 with 120 paid shows 180. A full payment
    /// shows 0, and nothing paid shows the full amount.
    /// </summary>
    public void UploadButtonText(int i, int debt)
    {
        int balance = debt - m_QuantityPayed[i];
        if (m_ActiveTextPayInButtons)
            m_PayButtonText[i].text = MonoSingleton<LanguageManager>.Instance.GetText("SUMMARY_" + Label.CANCEL.ToString()) + "\n";
        else
            m_PayButtonText[i].text = string.Empty;

        if (balance > 0)
        {
            if (balance < debt)
            {
                m_PayButtonText[i].text += balance.ToString();
            }
            else
            {
                m_PayButtonText[i].text += debt.ToString();
            }
        }
        else
        {
            m_PayButtonText[i].text += "0";
        }
    }

    /// <summary>
    /// Gym never allows partial payment and doesn't check its button here; PayElement's own
    /// interactable check still applies.
    /// </summary>
    public void Gym()
    {
        MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
        PayElement(2, MonoSingleton<StatManager>.Instance.GYM_PRICE, false);
    }

    /// <summary>
    /// Medicine only acts while its button object is active, and it doesn't allow partial payment.
    /// </summary>
    public void Medicine()
    {
        if (m_PayButton[3].gameObject.activeSelf)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.BUTTON);
            PayElement(3, MonoSingleton<StatManager>.Instance.MEDICINE_PRICE, false);
        }
    }

    /// <summary>
    /// Toggles one bill between paid and unpaid, moving money between Day.Money, m_QuantityPayed,
    /// m_Expenses and the debt totals, then refreshes the display and the buttons.
    /// </summary>
    void PayElement(int i, int price, bool parcialPay)
    {
        if (m_PayButton[i].interactable)
        {
            if (!m_Payed[i])
            {
                // Full payment. The price is taken and recorded so a later cancel can refund
                // exactly that amount.
                if (MonoSingleton<StatManager>.Instance.SessionStats.Day.Money >= price)
                {
                    m_QuantityPayed[i] = price;
                    MonoSingleton<StatManager>.Instance.SessionStats.Day.Money -= price;
                    m_Expenses += price;
                    UpdatePayment(i);
                    m_PayButtonText[i].text = "0";
                }
                else if (parcialPay)
                {
                    // Partial payment takes everything left. For example, with 80 money and rent
                    // 300, the bill records 80, money drops to 0, and 220 stays owed.
                    m_QuantityPayed[i] = MonoSingleton<StatManager>.Instance.SessionStats.Day.Money;
                    m_Expenses += MonoSingleton<StatManager>.Instance.SessionStats.Day.Money;
                    MonoSingleton<StatManager>.Instance.SessionStats.Day.Money = 0;
                    UpdatePayment(i);
                }

                // The slot is marked paid after either branch, and the pay-all button switches to
                // cancel mode.
                m_Payed[i] = true;
                CancelButtonPayAll();
            }
            else
            {
                // Cancel: refunds what was taken and restores the price text. It also adds the
                // amount back to the matching debt total so the check mark logic stays consistent.
                MonoSingleton<StatManager>.Instance.SessionStats.Day.Money += m_QuantityPayed[i];
                m_Expenses -= m_QuantityPayed[i];
                m_PayButtonText[i].text = price.ToString();
                m_Payed[i] = false;

                if (i == 5 || i == 6) //RentDebt o SupportDebt
                {
                    if (i == 5)
                        MonoSingleton<StatManager>.Instance.SessionStats.Day.DebRent += m_QuantityPayed[i];
                    else if (i == 6)
                        MonoSingleton<StatManager>.Instance.SessionStats.Day.DebSupport += m_QuantityPayed[i];

                    // Debt slots share the check image of their base bill (5 uses 0, 6 uses 1),
                    // because UpdatePayment shows the rent or support check only on those images.
                    m_ImagesCheck[i - 5].enabled = false;
                }
                else
                {
                    m_ImagesCheck[i].enabled = false;
                    if (i == 0)
                        MonoSingleton<StatManager>.Instance.SessionStats.Day.DebRent += m_QuantityPayed[i];
                    else if (i == 1)
                        MonoSingleton<StatManager>.Instance.SessionStats.Day.DebSupport += m_QuantityPayed[i];
                }

                m_QuantityPayed[i] = 0;
            }

            // Refreshes the money and expense texts, then the buttons, which can unlock or lock
            // the debt and pay-all buttons.
            UpdateMoney();
            UpdateButtons();
        }
    }

    //Cambia el dinero de la deuda segun el pago
    void UpdatePayment(int i)
    {
        // Rent and rent debt payments both reduce DebRent; support and support debt both reduce
        // DebSupport.
        if (i == 0 || i == 5)
            MonoSingleton<StatManager>.Instance.SessionStats.Day.DebRent -= m_QuantityPayed[i];
        else if (i == 1 || i == 6)
            MonoSingleton<StatManager>.Instance.SessionStats.Day.DebSupport -= m_QuantityPayed[i];

        // Gym and medicine show their check as soon as they are paid.
        if (i == (int)Payment.GYM || i == (int)Payment.MEDICINE)
        {
            m_ImagesCheck[i].enabled = true;
        }
        else if (i == (int)Payment.RENT || i == (int)Payment.RENT_DEBT || i == (int)Payment.SUPPORT || i == (int)Payment.SUPPORT_DEBT)
        {
            // Rent and support show a check only once their whole total reaches exactly 0. With
            // debt 100 and rent 300, paying the rent leaves 100 and no check; paying the debt then
            // shows it.
            if ((i == (int)Payment.RENT || i == (int)Payment.RENT_DEBT) && MonoSingleton<StatManager>.Instance.SessionStats.Day.DebRent == 0)
                m_ImagesCheck[(int)Payment.RENT].enabled = true;
            else if ((i == (int)Payment.SUPPORT || i == (int)Payment.SUPPORT_DEBT) && MonoSingleton<StatManager>.Instance.SessionStats.Day.DebSupport == 0)
                m_ImagesCheck[(int)Payment.SUPPORT].enabled = true;
        }
        
    }

    /// <summary>
    /// Recomputes which pay buttons can be clicked after every change. Paid bills stay clickable so
    /// they can be cancelled, and pay-all is re-evaluated at the end.
    /// </summary>
    void UpdateButtons()
    {
        //Boton de alquiler
        if (!m_Payed[5]) //5 es el pago alquiler y 0 el alquiler
        {
            // A price of 1 means the rent button is enabled with any positive money, because rent
            // may be paid in part.
            ActiveDeactiveButton((int)Payment.RENT, 1);
        }
        else
        {
            // While the rent debt payment stands, the rent button is locked, so rent can't be
            // cancelled underneath its debt.
            m_PayButton[(int)Payment.RENT].interactable = false;
        }

        //Boton de soporte
        if (!MonoSingleton<SaveLoadData>.Instance.PreviousDebtSupport)
        {
            if (!m_Payed[6])
            {
                ActiveDeactiveButton((int)Payment.SUPPORT, 1);
            }
            else
            {
                m_PayButton[(int)Payment.SUPPORT].interactable = false;
            }
        }
        else
        {
            // With a previous support debt flagged in the save, both support buttons show 0 and
            // are locked.
            SupportUnderline.SetActive(true);
            m_PayButtonText[(int)Payment.SUPPORT].text = "0";
            m_PayButtonText[(int)Payment.SUPPORT_DEBT].text = "0";
            m_PayButton[(int)Payment.SUPPORT].interactable = false;
            m_PayButton[(int)Payment.SUPPORT_DEBT].interactable = false;
        }

        //Boton de gym
        ActiveDeactiveButton((int)Payment.GYM, MonoSingleton<StatManager>.Instance.GYM_PRICE);

        // Boton de medicina
        if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID < 11 || MonoSingleton<StatManager>.Instance.MEDICINE_PRICE == 0)
        {
            // Before day 11, or when medicine costs nothing, medicine counts as paid and can't be
            // clicked. After day 5 this is shown with the underline; earlier it is shown with the
            // check.
            m_Payed[(int)Payment.MEDICINE] = true;
            m_PayButton[(int)Payment.MEDICINE].interactable = false;
            if (MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayID > 5)
                MedicineUnderline.SetActive(true);
            else
                m_ImagesCheck[(int)Payment.MEDICINE].enabled = true;
        }
        else
        {
            ActiveDeactiveButton((int)Payment.MEDICINE, MonoSingleton<StatManager>.Instance.MEDICINE_PRICE);
        }

        //Boton de alquiler de deuda
        if (m_Payed[(int)Payment.RENT] && m_RentDeb > 0)
        {
            // The rent debt button opens only when rent is paid and there is old debt; again any
            // positive money is enough.
            ActiveDeactiveButton((int)Payment.RENT_DEBT, 1);
        }
        else
        {
            m_PayButton[(int)Payment.RENT_DEBT].interactable = false;
        }

        //Boton de soporte de deuda
        if (!MonoSingleton<SaveLoadData>.Instance.PreviousDebtSupport)
        {
            if (m_Payed[(int)Payment.SUPPORT] && m_SupportDeb > 0)
            {
                ActiveDeactiveButton((int)Payment.SUPPORT_DEBT, 1);
            }
            else
            {
                m_PayButton[(int)Payment.SUPPORT_DEBT].interactable = false;
            }
        }

        //Boton de pagar todo
        PayAllCancelButton();
    }

    /// <summary>
    /// Disables an unpaid bill's button when the money is below its price. A paid bill always stays
    /// enabled so it can be cancelled.
    /// </summary>
    void ActiveDeactiveButton(int i, int price)
    {
        if (!m_Payed[i] && MonoSingleton<StatManager>.Instance.SessionStats.Day.Money < price)
            m_PayButton[i].interactable = false;
        else
            m_PayButton[i].interactable = true;
    }

    /// <summary>
    /// After any single payment, turns the pay-all button into a cancel button with the CANCEL
    /// label; it only acts while the button is not already in cancel mode.
    /// </summary>
    void CancelButtonPayAll()
    {
        if (!m_Payed[(int)Payment.PAY_ALL])
        {
            m_PayButton[(int)Payment.PAY_ALL].interactable = true;
            m_Payed[(int)Payment.PAY_ALL] = true;
            m_PayButtonText[(int)Payment.PAY_ALL].text = MonoSingleton<LanguageManager>.Instance.GetText("SUMMARY_" + Label.CANCEL.ToString());
        }
    }

    /// <summary>
    /// Returns the button to pay-all mode only when none of rent, support, gym, or medicine with a
    /// price, is paid. Pay-all is enabled only if the money covers every bill at once. For example,
    /// rent 300, debt 100, gym 50 and medicine 0 without support total 450, so 400 money leaves it
    /// disabled.
    /// </summary>
    void PayAllCancelButton()
    {
        if (!m_Payed[(int)Payment.RENT] && !m_Payed[(int)Payment.SUPPORT] && !m_Payed[(int)Payment.GYM] && (!m_Payed[(int)Payment.MEDICINE] || MonoSingleton<StatManager>.Instance.MEDICINE_PRICE == 0))
        {
            int totalAmount = MonoSingleton<StatManager>.Instance.RENT_PRICE;
            totalAmount += m_RentDeb;
            totalAmount += MonoSingleton<StatManager>.Instance.GYM_PRICE;
            totalAmount += MonoSingleton<StatManager>.Instance.MEDICINE_PRICE;
            if (MonoSingleton<SaveLoadData>.Instance.Support)
            {
                totalAmount += m_SupportDeb;
                totalAmount += MonoSingleton<StatManager>.Instance.SUPPORT_PRICE;
            }

            if (totalAmount > MonoSingleton<StatManager>.Instance.SessionStats.Day.Money)
                m_PayButton[(int)Payment.PAY_ALL].interactable = false;
            else
                m_PayButton[(int)Payment.PAY_ALL].interactable = true;

            m_Payed[(int)Payment.PAY_ALL] = false;
            m_PayButtonText[(int)Payment.PAY_ALL].text = MonoSingleton<LanguageManager>.Instance.GetText("SUMMARY_" + Label.PAY_ALL.ToString());
        }
    }

    /// <summary>
    /// Rebuilds the day's money from the last five saved days and shows the gain between each pair
    /// of them. CurrentTimeLine must hold at least four entries, because the last four are always
    /// read.
    /// </summary>
    void LoadMoney()
    {
        int count = MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine.Count;
        int day_0 = 0;
        // With only four saved days there is no earlier day, so day_0 stays 0.
        if (count > 4)
            day_0 = MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine[count - 5].Day.Money;
        int day_1 = MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine[count - 4].Day.Money;
        int day_2 = MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine[count - 3].Day.Money;
        int day_3 = MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine[count - 2].Day.Money;
        int day_4 = MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine[count - 1].Day.Money;

        int ganancia_01 = UpdateMoney(day_0, day_1);
        int ganancia_12 = UpdateMoney(day_1, day_2);
        int ganancia_23 = UpdateMoney(day_2, day_3);
        int ganancia_34 = UpdateMoney(day_3, day_4);

        m_Money[0].text = ganancia_01.ToString();
        m_Money[1].text = ganancia_12.ToString();
        m_Money[2].text = ganancia_23.ToString();
        m_Money[3].text = ganancia_34.ToString();
        // With exactly four saved days, a fixed 100 is added to the current money and shown as the
        // start amount.
        if (count == 4)
        {
            MonoSingleton<StatManager>.Instance.SessionStats.Day.Money += 100;
            m_Money[4].text = 100.ToString();
        }
        else
        {
            // Otherwise the money becomes the oldest day plus the four gains. For example, with
            // days 50, 80, 120, 100 and 140 the gains are 30, 40, −20 and 40, giving 140.
            MonoSingleton<StatManager>.Instance.SessionStats.Day.Money = day_0 + ganancia_01 + ganancia_12 + ganancia_23 + ganancia_34;
            m_Money[4].text = day_0.ToString();
        }

        UpdateMoney();
    }

    /// <summary>
    /// Gain between two saved amounts. With equal signs it returns the difference; with different
    /// signs it returns the sum. Math.Sign gives 0 for 0, so 200→350 gives 150, 0→120 gives 120,
    /// and −50→100 gives 50.
    /// </summary>
    int UpdateMoney(int day0, int day1)
    {
        if (Math.Sign(day0) != Math.Sign(day1))
            return day1 + day0;
        else
            return day1 - day0;
    }

    /// <summary>
    /// Writes the current money and the expenses to their texts; NextPage later reads the money
    /// text back.
    /// </summary>
    void UpdateMoney()
    {
        m_Money[5].text = MonoSingleton<StatManager>.Instance.SessionStats.Day.Money.ToString();
        m_ExpensesText.text = m_Expenses.ToString();
    }

    /// <summary>
    /// Counts each category up in steps of 5 after a two-second delay. Earnings add to the running
    /// total and penalties, fines and hospital costs subtract from it. The total then becomes
    /// SessionMoney and is added to the day's money, and the game is saved before buttons are
    /// enabled.
    /// </summary>
    IEnumerator FadeMoney()
    {
        yield return new WaitForSeconds(2.0f);
        uint totalPeopleMoney = MonoSingleton<StatManager>.Instance.SessionStats.SessionPeopleMoney;
        uint totalExtra = MonoSingleton<StatManager>.Instance.SessionStats.SessionExtraMoney;
        uint totalStarsMoney = MonoSingleton<StatManager>.Instance.SessionStats.Day.StarsMoney;
        uint totalPenalty = MonoSingleton<StatManager>.Instance.SessionStats.SessionPenaltyMoney;
        uint totalFine = MonoSingleton<StatManager>.Instance.SessionStats.SessionFineMoney;
        uint totalHospital = MonoSingleton<StatManager>.Instance.SessionStats.SessionHospitalMoney;

        int peopleMoney = 0;
        int extra = 0;
        int starsMoney = 0;
        int penalty = 0;
        int fine = 0;
        int hospital = 0;

        int money = 0;

        // Counting in steps of 5 rounds each category up to the next multiple of 5. For example, a
        // total of 23 counts 5, 10, 15, 20, 25, and 25 is what enters the running total.
        while (peopleMoney < totalPeopleMoney)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.MONEY_COUNT);
            peopleMoney += 5;
            money += 5;
            m_CustomerAmount.text = peopleMoney.ToString();
            m_TotalMoney.text = money.ToString();
            yield return new WaitForSeconds(TIME_WAIT_FADE_MONEY);
        }

        // A short pause before a category only happens when that category has something to count.
        if (totalStarsMoney > 0)
            yield return new WaitForSeconds(0.1f);

        while (starsMoney < totalStarsMoney)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.MONEY_COUNT);
            starsMoney += 5;
            money += 5;
            m_GoodJob.text = starsMoney.ToString();
            m_TotalMoney.text = money.ToString();
            yield return new WaitForSeconds(TIME_WAIT_FADE_MONEY);
        }

        if (starsMoney > 0)
            yield return new WaitForSeconds(0.1f);

        // Adds the raw stars total, not the rounded counted amount, to SessionRulesMoney.
        MonoSingleton<StatManager>.Instance.SessionStats.SessionRulesMoney += totalStarsMoney;

        if (totalExtra > 0)
            yield return new WaitForSeconds(0.1f);

        while (extra < totalExtra)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.MONEY_COUNT);
            extra += 5;
            money += 5;
            m_ExtraMoney.text = extra.ToString();
            m_TotalMoney.text = money.ToString();
            yield return new WaitForSeconds(TIME_WAIT_FADE_MONEY);
        }

        if (totalPenalty > 0)
            yield return new WaitForSeconds(0.1f);

        while (penalty < totalPenalty)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.MONEY_REST);
            penalty += 5;
            money -= 5;
            m_PenaltyMoney.text = penalty.ToString();
            m_TotalMoney.text = money.ToString();
            yield return new WaitForSeconds(TIME_WAIT_FADE_MONEY);
        }

        if (totalFine > 0)
            yield return new WaitForSeconds(0.1f);

        while (fine < totalFine)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.MONEY_REST);
            fine += 5;
            money -= 5;
            m_FineMoney.text = fine.ToString();
            m_TotalMoney.text = money.ToString();
            yield return new WaitForSeconds(TIME_WAIT_FADE_MONEY);
        }

        if (totalHospital > 0)
            yield return new WaitForSeconds(0.1f);

        while (hospital < totalHospital)
        {
            MonoSingleton<AudioManager>.Instance.PlayFX(AudioManager.FXSounds.MONEY_REST);
            hospital += 5;
            money -= 5;
            m_HospitalMoney.text = hospital.ToString();
            m_TotalMoney.text = money.ToString();
            yield return new WaitForSeconds(TIME_WAIT_FADE_MONEY);
        }

        // The animated total, including its rounding, is what gets stored and added to Day.Money.
        MonoSingleton<StatManager>.Instance.SessionStats.SessionMoney = money;
        MonoSingleton<StatManager>.Instance.SessionStats.Day.Money += MonoSingleton<StatManager>.Instance.SessionStats.SessionMoney;

        // Managed days save and then unlock the manage and exit buttons. Other days save with
        // different flags, show next-day and exit, and on day 0 play the salary tutorial before
        // unlocking.
        if (MonoSingleton<LevelManager>.Instance.HasToManage())
        {
            if (MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.NONE)
                yield return StartCoroutine(MonoSingleton<SaveLoadData>.Instance.SaveGame(true, false, false, false));
            
            m_ManageButton.gameObject.SetActive(true);

            m_ManageButton.interactable = true;
            m_ExitButton.interactable = true;
        }
        else
        {
            if (MonoSingleton<LoadManager>.Instance.GameOver == CinematicManager.eGameOver.NONE)
                yield return StartCoroutine(MonoSingleton<SaveLoadData>.Instance.SaveGame(true, false, true, false));

            m_NextPageButton.gameObject.SetActive(true);
            m_ExitButton.gameObject.SetActive(true);

            if (MonoSingleton<StatManager>.Instance.SessionStats.Day.DayID == 0)
            {
                yield return TutorialSalary();
            }

            m_NextPageButton.interactable = true;
            m_ExitButton.interactable = true;
        }
    }

    /// <summary>
    /// Holds the chosen cooldown flag for 0.2 s of real time, so time scale doesn't change it. The
    /// guard only tests m_Cooldown, so while the button cooldown runs, a skip request sets no skip
    /// cooldown.
    /// </summary>
    IEnumerator WaitCooldown(bool coolDwn2 = false)
    {
        if (!m_Cooldown)
        {
            if (coolDwn2)
                m_Cooldown2 = true;
            else
                m_Cooldown = true;

            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + 0.2f)
            {
                yield return null;
            }

            if (coolDwn2)
                m_Cooldown2 = false;
            else
                m_Cooldown = false;
        }
    }

    IEnumerator TutorialSalary()
    {
        Arrow.gameObject.SetActive(true);

        // Starting at −deltaTime makes the first frame's alpha 0, so the fade begins from
        // invisible.
        float time = -Time.deltaTime;

        while (time < 0.2f)
        {
            time += Time.deltaTime;

            float alpha = time / 0.2f;
            for (int i = 0; i < m_ImagesDonnie.Length; i++)
            {
                Color auxColor = m_ImagesDonnie[i].color;
                auxColor.a = alpha;
                m_ImagesDonnie[i].color = auxColor;
            }
            yield return null;
        }

        // Line group 0 is the introduction. Each arrow step i then plays line group i + 1, so
        // groups 1 to 8 belong to arrow positions 0 to 7.
        yield return StartCoroutine(SummaryTutorial(SALARY_KEY,0));
        yield return new WaitForSeconds(TIME_WAIT_DEACTIVE_ARROW);
        RectTransform arrowRT = Arrow.GetComponent<RectTransform>();
        for (int i = 0; i < NUM_TUTORIALS_SALARY; i++)
        {
            arrowRT.anchoredPosition = ArrowPositions[i].anchoredPosition;
            arrowRT.rotation = ArrowPositions[i].rotation;

            Arrow.SetBool("active", true);

            yield return new WaitForSeconds(TIME_WAIT_DEACTIVE_ARROW);

            yield return StartCoroutine(SummaryTutorial(SALARY_KEY,i + 1));

            Arrow.SetBool("active", false);

            yield return new WaitForSeconds(TIME_WAIT_DEACTIVE_ARROW);
        }
        time = -Time.deltaTime;

        while (time < 0.2f)
        {
            time += Time.deltaTime;

            float alpha = 1 - time / 0.2f;
            for (int i = 0; i < m_ImagesDonnie.Length; i++)
            {
                Color auxColor = m_ImagesDonnie[i].color;
                auxColor.a = alpha;
                m_ImagesDonnie[i].color = auxColor;
            }
            yield return null;
        }
    }

    IEnumerator TutorialPayment()
    {
        Arrow.gameObject.SetActive(true);

        float time = -Time.deltaTime;

        while (time < 0.2f)
        {
            time += Time.deltaTime;

            float alpha = time / 0.2f;
            for (int i = 0; i < m_ImagesDonnie.Length; i++)
            {
                Color auxColor = m_ImagesDonnie[i].color;
                auxColor.a = alpha;
                m_ImagesDonnie[i].color = auxColor;
            }
            yield return null;
        }

        // Same flow as the salary tutorial, using the payment keys.
        yield return StartCoroutine(SummaryTutorial(PAYMENT_KEY,0));
        yield return new WaitForSeconds(TIME_WAIT_DEACTIVE_ARROW);
        RectTransform arrowRT = Arrow.GetComponent<RectTransform>();
        for (int i = 0; i < NUM_TUTORIALS_PAYMENT; i++)
        {
            // Payment arrow positions follow the salary ones in ArrowPositions.
            arrowRT.anchoredPosition = ArrowPositions[NUM_TUTORIALS_SALARY + i].anchoredPosition;
            arrowRT.rotation = ArrowPositions[NUM_TUTORIALS_SALARY + i].rotation;

            Arrow.SetBool("active", true);

            yield return new WaitForSeconds(TIME_WAIT_DEACTIVE_ARROW);

            yield return StartCoroutine(SummaryTutorial(PAYMENT_KEY, i + 1));

            Arrow.SetBool("active", false);

            yield return new WaitForSeconds(TIME_WAIT_DEACTIVE_ARROW);
        }
        // Group 12 is a closing group shown after the last arrow step.
        yield return StartCoroutine(SummaryTutorial(PAYMENT_KEY, NUM_TUTORIALS_PAYMENT+1));

        time = -Time.deltaTime;
        
        while (time < 0.2f)
        {
            time += Time.deltaTime;

            float alpha = 1 - time / 0.2f;
            for (int i = 0; i < m_ImagesDonnie.Length; i++)
            {
                Color auxColor = m_ImagesDonnie[i].color;
                auxColor.a = alpha;
                m_ImagesDonnie[i].color = auxColor;
            }
            yield return null;
        }
    }

    public IEnumerator SummaryTutorial(string subKey, int index, string aux = "")
    {
        dialogueActive = true;
        string keyAux = subKey + index + "_";
        float time = 0;
        float alpha = 0;
        int count = 0;
        while (true)
        {
            m_SecondClick = false;
            Color auxColor = m_DialogueText.color;
            auxColor.a = 1;
            m_DialogueText.color = auxColor;
            m_DialogueText.text = string.Empty;
            string key = keyAux + count + aux;
            string text = MonoSingleton<LanguageManager>.Instance.GetText(key);
            if (!text.Contains(LanguageManager.BAD_KEY))
            {
                m_DialogueText.text = text;
                // The full text is set first so the bubble can be sized for it. The text is then
                // read back, so the string typed out is what the label holds after sizing.
                DialogueManager.ResizeImage(m_DialogueText, m_DialogueImage, false);
                text = m_DialogueText.text;
                m_DialogueText.text = string.Empty;

                time = 0;
                // The bubble fades in over 0.2 s; a skip jumps it to fully visible.
                while (time < 0.2f)
                {
                    time += Time.deltaTime;
                    if (m_SecondClick)
                        time = 0.2f;
                    auxColor = m_DialogueImage.color;
                    auxColor.a = time / 0.2f;
                    m_DialogueImage.color = auxColor;

                    yield return null;
                }
                m_DonnieAnimator.SetBool("speak", true);
                // Types one character every 0.01 s and plays a speech sound only for letters and
                // other non-punctuation; a skip shows the rest at once.
                for (var i = 0; i < text.Length; ++i)
                {
                    if (!m_SecondClick)
                    {
                        m_DialogueText.text += text[i];
                        if (text[i] != ' ' && text[i] != '.' &&
                           text[i] != ',' && text[i] != '\n' &&
                           text[i] != ':' && text[i] != ';' &&
                           text[i] != '?' && text[i] != '¿' &&
                           text[i] != '!' && text[i] != '¡' &&
                           text[i] != '\"' && text[i] != '\'')
                        {
                            MonoSingleton<AudioManager>.Instance.PlayConversation(AudioManager.Conversation.DONNIE);
                        }
                    }
                    else
                    {
                        m_DialogueText.text = text;
                        break;
                    }
                    yield return new WaitForSeconds(0.01f);
                }
                m_DonnieAnimator.SetBool("speak", false);
                m_SecondClick = false;
                time = 0;
                // The auto-advance wait grows with the line length: a per-character time plus an
                // extra time.
                float totalTimeWait = DialogueManager.TIME_EXIST_DIALOGUE_FOR_CHAR * text.Length + DialogueManager.EXTRA_TIME_DIALOGUE;
                while (true)
                {
                    if (m_SecondClick)
                        break;

                    // When text mode index is 0, the line advances on its own after the wait; any
                    // other mode waits for a skip press.
                    if (MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex == 0)
                    {
                        if (time >= totalTimeWait)
                            break;

                        time += Time.deltaTime;
                    }
                    yield return null;
                }
                time = 0;
                // The bubble and the text fade out together over 0.2 s before the next line.
                while (time < 0.2f)
                {
                    time += Time.deltaTime;

                    alpha = 1-(time / 0.2f);
                    auxColor = m_DialogueImage.color;
                    auxColor.a = alpha;
                    m_DialogueImage.color = auxColor;
                    auxColor = m_DialogueText.color;
                    auxColor.a = alpha;
                    m_DialogueText.color = auxColor;

                    yield return null;
                }
            }
            else
                break;

            count++;
        }
        dialogueActive = false;
   }

    #region Enums

    /// <summary>
    /// The order matters. The values index m_PayButton, m_PayButtonText, m_Payed, m_QuantityPayed
    /// and m_ImagesCheck, and the literal indices 0 to 6 elsewhere in the class assume exactly this
    /// order.
    /// </summary>
    public enum Payment
    {
        RENT,
        SUPPORT,
        GYM,
        MEDICINE,
        PAY_ALL,
        RENT_DEBT,
        SUPPORT_DEBT
    }
    /// <summary>
    /// Names are turned into language keys as "SUMMARY_" plus the name; the shown code uses
    /// PAY_ALL, CANCEL and CANCEL_ALL.
    /// </summary>
    private enum Label
    {
        PAY_ALL,
        CURRENT_MONEY,
        PAY,
        CANCEL,
        CANCEL_ALL
    }

    #endregion
}
