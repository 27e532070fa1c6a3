/*
 * Abstract base for behaviour tied to one customer's special event; concrete handlers implement
 * the coroutines run for selection, enter, exit, mediate, documentation, hit and selector choices.
 * Init must be called before any handler runs, because the helpers read the customer and the event
 * it stores. AddToTimeLine writes at most one session timeline entry per event ID.
 * ActivateSelector builds localisation keys from the event's dialogue key and opens the option
 * window. ExtraMessageDonnie plays a follow-up dialogue when the event lists the action.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class Special
{
    protected Customer m_Customer;
    protected int m_OptionSelected;
    protected LevelManager.Event m_Event;

    public bool IsInFightQueue;

    public LevelManager.Event Event { get { return m_Event; } }

    public bool Selected;

    public abstract IEnumerator OnSelect();
    public abstract IEnumerator OnEnterClick();
    public abstract IEnumerator OnExitClick();
    public abstract IEnumerator OnMediate();
    public abstract IEnumerator OnDoc();
    public abstract IEnumerator OnHit();
    public abstract IEnumerator OptionSelected(int option);

    public void Init(Customer customer, LevelManager.Event ev)
    {
        m_Customer = customer;
        m_Event = ev;
    }

    /// <summary>
    /// With the default empty ID the entry is named after this event and deduplicated by that name.
    /// A later call for an ID already present is ignored, so the first recorded action and choice
    /// for an ID are kept.
    /// </summary>
    public void AddToTimeLine(CustomerState.Action action, LevelManager.eChoice choice = LevelManager.eChoice.NULL, string ID = "")
    {
        var timePoint = new TimeLine();
        if (ID == string.Empty)
        {
            timePoint.EventName = Event.EventID;
            ID = Event.EventID;
        }
        else
        {
            timePoint.EventName = ID;
        }
        timePoint.Action = action;
        timePoint.Choice = choice;
        bool Add = true;                                          // Se comprueba si el id ya aparece en el timeEvent.
        for (int i = 0; i < StatManager.Instance.SessionStats.TimeLineEvents.Count; i++)
        {
            if (StatManager.Instance.SessionStats.TimeLineEvents[i].EventName == ID)
            {
                Add = false;
                break;
            }
        }
        if (Add)
        {
            StatManager.Instance.SessionStats.TimeLineEvents.Add(timePoint);      // Si no aparece, se añade, en caso contrario no.
        }
    }

    /// <summary>
    /// Example with DialogueKey "K", index 2 and the default action: the prompt is
    /// "K_2_WARREN_CUSTOMER_OPT" and the options are "K_2_WARREN_CUSTOMER_OPT_1", "_2" and so on.
    /// An action such as IN adds "IN_" before "OPT". Returns false, opening nothing, when neither
    /// speaker order has a prompt text.
    /// </summary>
    protected bool ActivateSelector(int index, CustomerState.Action action = CustomerState.Action.COUNT, bool extraCustomer = false)
    {
        string extraPerson = "_CUSTOMER_";
        string actionKey = string.Empty;
        if (action != CustomerState.Action.COUNT)
            actionKey = action.ToString() + "_";

        string key = Event.DialogueKey + "_" + index + "_WARREN" + extraPerson + actionKey + "OPT_";
        string dialogue = Event.DialogueKey + "_" + index + "_WARREN" + extraPerson + actionKey + "OPT";
        DialogueManager.DialogueActive active = DialogueManager.DialogueActive.PLAYER;

        // When the player-first prompt has no text, the customer-first key order is tried, with
        // the customer shown on the left.
        if (LanguageManager.Instance.GetText(dialogue).Contains(LanguageManager.BAD_KEY))
        {
            active = DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT;
            dialogue = Event.DialogueKey + "_" + index + extraPerson + "WARREN_" + actionKey + "OPT";
            key = Event.DialogueKey + "_" + index + extraPerson + "WARREN_" + actionKey + "OPT_";

            if (LanguageManager.Instance.GetText(dialogue).Contains(LanguageManager.BAD_KEY))
            {
                return false;
            }
        }

        List<string> options = new List<string>();
        // Option numbers start at 1 and stop at the first number with no text, so a gap ends the
        // list; if option 1 is missing, the window opens with no options.
        int i = 1;
        while (true)
        {
            var optionText = LanguageManager.Instance.GetText(key + i);
            if (optionText.Contains(LanguageManager.BAD_KEY))
            {
                break;
            }
            options.Add(key + i);
            ++i;
        }

        // The left customer UI is flipped for every prompt except this single dialogue key.
        if (dialogue != "DIALOGUE_DAY18_5_6_CUSTOMER_WARREN_OPT")
        {
            CameraManager.Instance.customerAloneLeftUI.FlipX(false, false);
        }
        GameManager.Instance.ActiveSelectorWindow(dialogue, options.ToArray(), active);
        return true;
    }

    /// <summary>
    /// Does nothing, and leaves input and selection as they are, unless the event lists the action
    /// among its DonnieActions.
    /// </summary>
    protected IEnumerator ExtraMessageDonnie(CustomerState.Action action)
    {
        if (Event.DonnieActions.Contains(action))
        {
            // The left canvas change is started without waiting, while the right canvas change is
            // awaited before the dialogue begins.
            CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));
            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
            // The dialogue continues from the dialogue manager's last index, with "DONNIE" as the
            // extra argument.
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, action, LevelManager.eChoice.NULL, DialogueManager.Instance.LastIndex, "DONNIE"));
            CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.NONE));
            GameManager.Instance.SelectedCustomer = null;
            InputManager.Instance.Unlocked();
        }
    }
}
