/*
 * Runs a paired event whose dialogue keys are built from a base and a trailing digit, choosing the
 * digit by whether the current customer is the one named by RANDAL. The first OnSelect plays the
 * COUNT dialogue, derives the base key and index, and may open an option selector. Each later
 * action plays base + getCoupleDialogueIndex(). Enter, exit and hit clear changePartner, and after
 * that OnSelect only tracks the customer and partner. OptionSelected plays a chain of numbered
 * option lines and, for option 1, splits the couple and sets one customer fighting the player.
 */
using System.Collections;
using UnityEngine;

public class SpecialRandall : Special
{
    /// <summary>
    /// Taken from Group[0] on each OnSelect when a group exists; OnHit and OptionSelected reassign
    /// it.
    /// </summary>
    private Customer partner;
    /// <summary>
    /// Trailing digit of the event key plus one; e.g. a key ending in "_1" gives 2, so the RANDAL
    /// customer uses base + "2" and the other uses base + "3".
    /// </summary>
    private int index;
    private string dialogueKey = string.Empty;
    /// <summary>
    /// Set to "_OPT_" when the selector opens, and inserted into every option key built in
    /// OptionSelected.
    /// </summary>
    private string m_ExtrakeyOption = string.Empty;
    /// <summary>
    /// Cleared once the player enters, exits or hits; from then on OnSelect only locks input and
    /// refreshes m_Customer and partner.
    /// </summary>
    private bool changePartner = true;
    private const string RANDAL = "EVENT_RANDAL";
    private const string MATT = "EVENT_MAT";
    
    public override IEnumerator OnSelect()
    {        
        // Input locked here is unlocked in this class only at the end of OptionSelected.
        m_Customer = GameManager.Instance.SelectedCustomer;        
        InputManager.Instance.Locked();
        
        if(m_Customer.NotNullGroup)
        {
            partner = m_Customer.Group[0];
        }
        
        if (changePartner) 
        {
            // Selected is the base-class flag, so the COUNT dialogue and the key split happen once
            // per instance.
            if (!Selected)
            {
                Selected = true;
                CanvasManager.Instance.SetActiveButtons(false);
                index = System.Convert.ToInt32(Event.DialogueKey[Event.DialogueKey.Length - 1].ToString()) + 1;               
                dialogueKey = m_Event.DialogueKey;
                dialogueKey = dialogueKey.Remove(dialogueKey.Length - 1);
                yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.COUNT));
                
                
                if(m_Event.Selector)
                {
                    // When the selector opens, the buttons are left off here; OptionSelected turns
                    // them back on at its end.
                    if(ActivateSelector(DialogueManager.Instance.LastIndex, CustomerState.Action.COUNT,false))
                    {
                        m_ExtrakeyOption = "_OPT_";
                    }
                }
                else CanvasManager.Instance.SetActiveButtons(true);
            } 
            else if(m_Customer.NotNullGroup) 
            {
                // On later selects, the buttons come back only when a partner is present.
                CanvasManager.Instance.SetActiveButtons(true);
            }
        }
    }
    public override IEnumerator OnEnterClick()
    {
        changePartner = false;

        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(dialogueKey + getCoupleDialogueIndex(), CustomerState.Action.IN));

        // The customer enters. For a couple, the link is broken on both sides and the partner is
        // selected with a false second argument; otherwise selection is cleared.
        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());

        if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE) 
        {
            m_Customer.BreakCoupleFight();
            partner.BreakCoupleFight();
            GameManager.Instance.SetSelectedCustomer(partner, false);
        }
        else
        {
            GameManager.Instance.SetSelectedCustomer(null);
        }

        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnExitClick()
    {
        changePartner = false;

        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(dialogueKey + getCoupleDialogueIndex(), CustomerState.Action.OUT));

        // For a couple, both customers leave, the partner's state change first.
        if (m_Customer.CustomerType == Customer.eCustomerType.COUPLE)
        {
            m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerLeaveState());
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
        }
        else
        {
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
        }
        
        // The extra Donnie message is waited on before selection is cleared.
        yield return GameManager.Instance.StartCoroutine(ExtraMessageDonnie(CustomerState.Action.OUT));
        GameManager.Instance.SetSelectedCustomer(null);
        
    }

    public override IEnumerator OnDoc()
    {
        CanvasManager.Instance.SetActiveButtons(false);

        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(dialogueKey + getCoupleDialogueIndex(), CustomerState.Action.DOC));

        // SendDocument is started without waiting, so the buttons return while it runs.
        m_Customer.StartCoroutine(m_Customer.SendDocument());

        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnMediate()
    {                
        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(dialogueKey + getCoupleDialogueIndex(), CustomerState.Action.MEDIATE));
        CanvasManager.Instance.SetActiveButtons(true);
    }

    public override IEnumerator OnHit()
    {
        changePartner = false;

        yield return m_Customer.StartCoroutine(DialogueManager.Instance.StartMultipleDialogue(dialogueKey + getCoupleDialogueIndex(), CustomerState.Action.HIT));

        // Stores the hit side's key in the event, so the follow-up StartDialogue(Event, ...) reads
        // that side's HIT lines.
        Event.DialogueKey = dialogueKey + getCoupleDialogueIndex();

        yield return GameManager.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());

        m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());  
        
        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));

        partner.BreakCoupleFight();

        GameManager.Instance.SetSelectedCustomer(partner,false);
        // From here the partner is the active customer; the loop waits until a selection is
        // actually set before the right canvas switches to one customer.
        m_Customer = partner;

        while (GameManager.Instance.SelectedCustomer == null)
        {
            yield return null;
        }
        yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));

        // ++LastIndex advances the shared counter before passing it, so the partner's line follows
        // the last one played.
        yield return partner.StartCoroutine(DialogueManager.Instance.StartDialogue(Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, ++DialogueManager.Instance.LastIndex, "NO", string.Empty));
        partner.Controller.GetStateMachine().ChangeState(partner.Controller, new CustomerLeaveState());
        GameManager.Instance.SetSelectedCustomer(null);
        InputManager.Instance.hitflag = false;
    }

    public override IEnumerator OptionSelected(int option)
    {
        m_OptionSelected = option;

        string[] keys = new string[4];

        int i = DialogueManager.Instance.LastIndex + 1;

        int pos = -1;
        string aux =  m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + "_OUT";

        if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY)) aux = "_OUT";
        else
        {
            aux = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + "_OUT";
            if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY)) aux = "_OUT";
            else
            {
                aux = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option + "_IN";
                if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY)) aux = "_IN";
                else
                {
                    aux = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option + "_IN";
                    if (!LanguageManager.Instance.GetText(aux).Contains(LanguageManager.BAD_KEY)) aux = "_IN";
                    else
                    {
                        aux = string.Empty;
                    }
                }
            }
        }

        // At each index i, starting from LastIndex + 1, the four speaker patterns are tried in
        // order, and the first with real text (no BAD_KEY) sets the UI. Patterns 0 and 2 go to
        // PLAYER, 1 to CUSTOMER_ALONE_LEFT and 3 to CUSTOMER_RIGHT. The walk stops at the first
        // index with no line; e.g. LastIndex 4 with lines at 5 and 6 stops at 7.
        while (true)
        {
            pos = -1;
            keys[0] = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER" + m_ExtrakeyOption + option;
            keys[1] = m_Event.DialogueKey + "_" + i + "_CUSTOMER_WARREN" + m_ExtrakeyOption + option;
            keys[2] = m_Event.DialogueKey + "_" + i + "_WARREN_CUSTOMER1" + m_ExtrakeyOption + option;
            keys[3] = m_Event.DialogueKey + "_" + i + "_CUSTOMER1_WARREN" + m_ExtrakeyOption + option;

            string s = string.Empty;
            
            for(int j = 0; j < keys.Length; j++)
            {
                s = LanguageManager.Instance.GetText(keys[j]);                
                if (!s.Contains(LanguageManager.BAD_KEY))
                {
                    pos = j;
                    break;
                }
            }
            
            if (pos == -1)
            {
                break;
            }
            if(pos == 0 || pos == 2)
                DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, keys[pos]);
            else if(pos == 1)
                DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, keys[pos]);
            else DialogueManager.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_RIGHT, keys[pos]);
            i++;
        }
        // LastIndex becomes the first index that had no line, not the last one shown.
        DialogueManager.Instance.LastIndex = i;
        
        // The lines above were only requested; this waits until the non-Donnie dialogue UI has
        // closed.
        while (DialogueManager.Instance.IsActiveDialogueUINotDonnie)
        {
            yield return null;            
        }

        if (option == 1)
        {
            // If the selected customer is the one named MATT, the roles are swapped: m_Customer
            // becomes the partner and partner becomes that customer's Group[0], so the fight below
            // is started by the other one.
            if(m_Customer.Controller.ScriptableCustomer.name == MATT)
            {
                m_Customer = partner;
                partner = m_Customer.Group[0];
            }

            // The canvas is cleared, the couple is split and one customer is selected before the
            // fight state starts and the canvas color changes.
            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
            m_Customer.BreakCoupleFight();
            partner.BreakCoupleFight();
            GameManager.Instance.SetSelectedCustomer(m_Customer, false);
            
            yield return CanvasManager.Instance.StartCoroutine(CanvasManager.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));
            m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerFightVSPlayer());
            CanvasManager.Instance.ChangeCanvasColor(true);
        }

        CanvasManager.Instance.SetActiveButtons(true);
        InputManager.Instance.Unlocked();
    }

    /// <summary>
    /// The RANDAL customer reads index and anyone else reads index + 1; for a key ending in "_1"
    /// that gives 2 and 3.
    /// </summary>
    private int getCoupleDialogueIndex()
    {
        // Ok cuando seleccionó la primera opción o tras una pelea
        if(m_Customer.Controller.ScriptableCustomer.name == RANDAL) return index;
        // Ok cuando seleccionó la segunda opción antes de una pelea 
        else return index + 1;
    }
}
