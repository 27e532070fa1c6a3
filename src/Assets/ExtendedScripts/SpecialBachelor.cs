/*
 * Runs a four-customer group event in which each member is matched to a slot by its
 * ScriptableCustomer name, and each slot gets its own dialogue key. The first selection of a group
 * member splits the event's key into a base and a starting digit, builds the four keys and fills
 * the slots; every later selection only looks up the current slot and switches DialogueKey to that
 * slot's key. Entering or being hit empties the member's slot, and exiting or a hit sends every
 * member still in a slot away. The member in slot 3 gets the trophy on entry, and on exit or hit
 * it can pass control to another remaining member.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SpecialBachelor : Special
{


    /// <summary>
    /// Slot of the customer being handled, set by CurrentIndex; it keeps its old value when the
    /// name matches no slot.
    /// </summary>
    int m_CurrentIndex;
    /// <summary>
    /// The event's DialogueKey minus its last character; the "11" and "12" keys used on exit are
    /// built from it.
    /// </summary>
    string m_DialogueKey;
    string[] m_CustomerName = new string[4] { "EVENT_BACH1", "EVENT_BACH2", "EVENT_BACH3", "EVENT_BACH4" };
    /// <summary>
    /// Slot i holds the member named m_CustomerName[i]; it stays null if that member was never
    /// found or has entered or been hit.
    /// </summary>
    Customer[] m_CustomerGroup = new Customer[4];
    string[] m_DialogueKeys = new string[4];
    /// <summary>
    /// Guards the one-time key and slot setup in OnSelect.
    /// </summary>
    bool m_Selected;

    public override IEnumerator OnSelect()
    {
        m_Customer = GameManager.Instance.SelectedCustomer;
        InputManager.Instance.Locked();

        if (m_Customer.CustomerType == Customer.eCustomerType.GROUP)
        {
            if (!m_Selected)
            {
                m_Selected = true;
                // The key's last character must be a digit, or Convert.ToInt32 throws. Example:
                // "X_5" gives base "X_" and keys "X_5", "X_6", "X_7", "X_8"; a starting digit of 7
                // gives "X_7" through "X_10".
                int val = System.Convert.ToInt32(Event.DialogueKey[Event.DialogueKey.Length - 1].ToString());
                m_DialogueKey = Event.DialogueKey.Remove(Event.DialogueKey.Length - 1);
                for (int i = 0; i < m_DialogueKeys.Length; ++i)
                {
                    m_DialogueKeys[i] = m_DialogueKey + (i + val);
                }
                SetCustomers();
            }
            CurrentIndex();
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.COUNT, LevelManager.eChoice.NULL, 0));
        }
        else
        {
            // For a customer that is not a group, only the slot and key are updated and no opening
            // dialogue plays.
            CurrentIndex();
        }
        // Couples keep their buttons off here.
        if (m_Customer.CustomerType != Customer.eCustomerType.COUPLE)
            CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnEnterClick()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.IN, LevelManager.eChoice.NULL, 0));
        // Only a member entering from slot 3 earns the trophy and a GOOD timeline entry.
        if (m_CurrentIndex == 3)
        {
            TrophyManager.Instance.GainTrophy(TrophyManager.eTrophy.BACHELOR_PARTY);
            AddToTimeLine(CustomerState.Action.IN, LevelManager.eChoice.GOOD);
        }
        // The slot is emptied so that later LeaveGroup calls do not send this entered member away.
        m_CustomerGroup[m_CurrentIndex] = null;
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
        InputManager.Instance.Unlocked();
        CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
    }

    public override IEnumerator OnMediate()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.MEDIATE, LevelManager.eChoice.NULL, 0));
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnExitClick()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        // When exactly one slot is still filled, the exit dialogue uses the "11" key.
        if (GroupQueue() == 1)
        {
            Event.DialogueKey = m_DialogueKey + "11";
        }
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.OUT, LevelManager.eChoice.NULL, 0));
        // The current member's slot is still filled on exit, so with more than one slot filled and
        // the member in slot 3, GetGroupCustomer returns a member from slots 0 to 2; the two are
        // regrouped as a couple that each reference the other before the "12" dialogue plays.
        if (GroupQueue() > 1 && m_CurrentIndex == 3)
        {
            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));

            GameManager.Instance.SelectedCustomer = null;
            Customer temp = GetGroupCustomer();
            m_Customer.CustomerType = Customer.eCustomerType.COUPLE;
            temp.CustomerType = Customer.eCustomerType.COUPLE;
            temp.Group.Clear();
            m_Customer.Group.Clear();
            temp.Group.Add(m_Customer);
            m_Customer.Group.Add(temp);
            yield return GameManager.Instance.StartCoroutine(GameManager.Instance.ChangeSelectedCustomer(m_Customer));

            CanvasManager.Instance.SetActiveButtons(false);
            Event.DialogueKey = m_DialogueKey + "12";
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(Event.DialogueKey, CustomerState.Action.OUT));
            CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
        }
        else
        {
            CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
        }
        InputManager.Instance.Unlocked();
        // Every member still in a slot is sent away, including the one who exited, since exit does
        // not empty its slot.
        LeaveGroup();
    }

    public override IEnumerator OnDoc()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.DOC, LevelManager.eChoice.NULL, 0));
        m_Customer.StartCoroutine(m_Customer.SendDocument());
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnHit()
    {
        CanvasManager.Instance.SetActiveButtons(false);
        yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, 0));
        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
        // The slot is emptied after the hit-leave state is set, so LeaveGroup does not replace it
        // with the ordinary leave state.
        m_CustomerGroup[m_CurrentIndex] = null;
        // If members remain and the hit one was in slot 3, the first remaining member is selected
        // and the HIT dialogue continues from the next index.
        if (GroupQueue() > 0 && m_CurrentIndex == 3)
        {
            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
            GameManager.Instance.SelectedCustomer = null;
            Customer temp = GetGroupCustomer();
            GameManager.Instance.SetSelectedCustomer(temp, false);
            yield return GameManager.Instance.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, DialogueManager.Instance.LastIndex + 1));
        }
        InputManager.Instance.Unlocked();
        LeaveGroup();
        CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.Deactivate());
        InputManager.Instance.hitflag = false;
    }

    public override IEnumerator OptionSelected(int option)
    {
        Debug.Log("NO ESTA IMPLEMENTADO TODAVIA");
        yield return null;
    }

    /// <summary>
    /// Group members are matched first, then the selected customer itself; names matching no slot
    /// leave that slot null.
    /// </summary>
    void SetCustomers()
    {
        for (int i = 0; i < m_CustomerName.Length; ++i)
        {
            for (int j = 0; j < m_Customer.Group.Count; ++j)
            {
                if (m_CustomerName[i] == m_Customer.Group[j].Controller.ScriptableCustomer.name)
                {
                    m_CustomerGroup[i] = m_Customer.Group[j];
                    break;
                }
            }
        }
        for (int i = 0; i < m_CustomerName.Length; ++i)
        {
            if (m_CustomerName[i] == m_Customer.Controller.ScriptableCustomer.name)
            {
                m_CustomerGroup[i] = m_Customer;
                break;
            }
        }
    }

    /// <summary>
    /// Also points the event's DialogueKey at the slot's own key, so dialogues started afterwards
    /// use it.
    /// </summary>
    void CurrentIndex()
    {
        for (int i = 0; i < m_CustomerName.Length; ++i)
        {
            if (m_Customer.Controller.ScriptableCustomer.name == m_CustomerName[i])
            {
                m_CurrentIndex = i;
                Event.DialogueKey = m_DialogueKeys[m_CurrentIndex];
                break;
            }
        }
    }

    void LeaveGroup()
    {
        for (int i = 0; i < m_CustomerGroup.Length; ++i)
        {
            if (m_CustomerGroup[i] != null)
                m_CustomerGroup[i].Controller.GetStateMachine().ChangeState(m_CustomerGroup[i].Controller, new CustomerLeaveState());
        }
    }

    /// <summary>
    /// Counts filled slots, from 0 to 4.
    /// </summary>
    int GroupQueue()
    {
        int b = 0;
        for (int i = 0; i < m_CustomerGroup.Length; ++i)
        {
            if (m_CustomerGroup[i] != null)
                ++b;
        }
        return b;
    }

    /// <summary>
    /// Returns the filled slot with the lowest index, or null when all four are empty.
    /// </summary>
    Customer GetGroupCustomer()
    {
        for (int i = 0; i < m_CustomerGroup.Length; ++i)
        {
            if (m_CustomerGroup[i] != null)
                return m_CustomerGroup[i];
        }
        return null;
    }

}
