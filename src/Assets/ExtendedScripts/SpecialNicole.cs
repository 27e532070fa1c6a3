using System.Collections;

public class SpecialNicole : Special
{
    public override IEnumerator OnSelect()
    {
        InputManager.Instance.Locked();
        CanvasManager.Instance.SetActiveButtons(false);
        if (!Selected)
        {
            Selected = true;
            yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.COUNT));
            if (m_Event.Selector && ActivateSelector(DialogueManager.Instance.LastIndex))
            {
                yield break;
            }
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnEnterClick()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        AddToTimeLine(CustomerState.Action.IN, m_Event.OnEnter);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.IN));
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
        GameManager.Instance.SetSelectedCustomer(null, true);
    }

    public override IEnumerator OnExitClick()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        AddToTimeLine(CustomerState.Action.OUT, m_Event.OnExit);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.OUT));
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
        GameManager.Instance.SetSelectedCustomer(null, true);
    }

    public override IEnumerator OnMediate()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.MEDIATE));
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnDoc()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.DOC));
        if (m_Event.Doc)
        {
            m_Customer.StartCoroutine(m_Customer.SendDocument());
        }
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnHit()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartDialogue(m_Event, CustomerState.Action.HIT));
        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
        GameManager.Instance.SetSelectedCustomer(null, true);
        AddToTimeLine(CustomerState.Action.HIT, m_Event.OnHit);
        InputManager.Instance.hitflag = false;
    }

    public override IEnumerator OptionSelected(int option)
    {
        GameManager.Instance.SetOptReference(Event.EventID, option);
        string[] keys = new string[4];
        int i = DialogueManager.Instance.LastIndex + 1;
        int pos = -1;
        int lastPos = -1;

        while (true)
        {
            pos = -1;
            keys[0] = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER_OPT_" + option + "_OUT";
            keys[1] = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER_OPT_" + option + "_IN";
            keys[2] = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN_OPT_" + option + "_IN";
            keys[3] = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN_OPT_" + option + "_OUT";

            for (int j = 0; j < keys.Length; j++)
            {
                if (!LanguageManager.Instance.GetText(keys[j]).Contains(LanguageManager.BAD_KEY))
                {
                    pos = j;
                    break;
                }
            }

            if (pos == -1)
            {
                break;
            }

            if (pos < 2)
            {
                DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, keys[pos]);
            }
            else
            {
                DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, keys[pos]);
            }
            lastPos = pos;
            i++;
        }

        DialogueManager.Instance.LastIndex = i;

        while (DialogueManager.Instance.IsActiveDialogueUINotDonnie)
        {
            yield return null;
        }

        // La ultima frase de la opcion dice si entra (_IN) o se va (_OUT)
        if (lastPos == 1 || lastPos == 2)
        {
            AddToTimeLine(CustomerState.Action.IN, m_Event.OnEnter);
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
        }
        else
        {
            AddToTimeLine(CustomerState.Action.OUT, m_Event.OnExit);
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
        }
        GameManager.Instance.SetSelectedCustomer(null, true);
    }
}
