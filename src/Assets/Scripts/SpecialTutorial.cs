/*
 * Runs scripted tutorial steps for one customer's special action. Every handler except
 * OptionSelected switches on the tutorial type in m_Tutorial and drives dialogue, button and arrow
 * UI, level settings and customer state-machine changes through MonoSingleton managers.
 * SetTutorial must therefore run before any handler. A typical step works like this: OnSelect
 * locks input, disables all buttons, plays an assistant dialogue page and then enables only the
 * button the player should press next; that button's handler plays the next page (index 1, 2, 3)
 * and enables the following button. Calls share state through Selected, which guards one-time
 * setup, bully and bullied, which OnSelect fills for the fight tutorials, and Checked, which gates
 * Inspect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Subclass of Special. m_Customer, m_Event, Event, Selected and AddToTimeLine come from Special.
/// Each overridden coroutine branches on m_Tutorial.Ttype. A handler whose switch has no case for
/// the current type does nothing there, apart from the work OnSelect and OnExitClick do outside
/// their switch.
/// </summary>
public class SpecialTutorial : Special
{
    public SpecialTutorial() : base() { }

    /// <summary>
    /// Tutorial kinds used as switch labels across the handlers. ENTER is special-cased in
    /// OnSelect: that handler skips all work, including the input lock, for this value.
    /// </summary>
    public enum TutotrialType
    {
        BAD_AGE,
        UNI_FIGHT,
        BI_FIGHT,
        BAG,
        COUPLE,
        INSPECT,
        VIP,
        GROUP,
        FAKE_ID,
        BRIBERY,
        PASSWORD,
        OTHER_ID,
        TICKET,
        STUDENT_ID,
        ENTER,
        COUNT
    }

    /// <summary>
    /// Tutorial descriptor set through SetTutorial. Ttype selects the branch, and DialogueKey is
    /// passed to AssistantTutorial together with a page index. It stays null until SetTutorial
    /// runs, and every handler dereferences it.
    /// </summary>
    private LevelManager.Tutorial m_Tutorial;

    /// <summary>
    /// Inspect acts only while this is false, and each matching inspection sets it to true, so a
    /// follow-up dialogue plays once per tutorial. OnExitClick also sets it for GROUP. It is
    /// public, so other code can read or reset it.
    /// </summary>
    public bool Checked = false;

    /// <summary>
    /// Roles in the fight tutorials. They are assigned only in OnSelect's first pass for UNI_FIGHT
    /// or BI_FIGHT, and OnMediate and OnHit dereference them, so those handlers need that first
    /// pass to have run.
    /// </summary>
    private Customer bully;
    private Customer bullied;

    /// <summary>
    /// Read-only view of the descriptor stored by SetTutorial.
    /// </summary>
    public LevelManager.Tutorial Tutorial
    {
        get { return m_Tutorial; }
    }

    /// <summary>
    /// Must be called before any handler, because each switch reads m_Tutorial.Ttype with no null
    /// check.
    /// </summary>
    public void SetTutorial(LevelManager.Tutorial tutorial)
    {
        m_Tutorial = tutorial;
    }

    /// <summary>
    /// Coroutine for selecting the tutorial customer. Most branches play assistant page 0, or a
    /// longer intro, and then enable exactly the button or arrow for the next step. Later steps
    /// continue in OnDoc, OnMediate, OnHit or Inspect depending on the type.
    /// </summary>
    public override IEnumerator OnSelect()
    {
        // ENTER needs no setup on selection; its work is all in OnEnterClick and OnExitClick.
        if(m_Tutorial.Ttype != TutotrialType.ENTER)
        {
            // Input stays locked from here on. In this class, only the UNI_FIGHT branch of
            // OnMediate calls Unlocked again.
            MonoSingleton<InputManager>.Instance.Locked();
            // All buttons go off first, so each case below can switch on just the ones its step
            // allows.
            MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);

            switch (m_Tutorial.Ttype)
            {
                // Age-check lesson: keep the dialogue from pausing the tutorial, hide the
                // clipboard selectors, play page 0, then point at and enable only DOC. OnDoc
                // continues this tutorial.
                case TutotrialType.BAD_AGE:
                    MonoSingleton<DialogueManager>.Instance.TutorialNotPause = true;
                    MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(false);
                    // Yielding on a coroutine started on the customer makes the arrow wait until
                    // the whole dialogue has finished. Because the coroutine is hosted by the
                    // customer, Unity stops it if that object is disabled or destroyed.
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey));
                    // The level multiplier is set only after the dialogue ends, not while it is on
                    // screen.
                    MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BadAgeMultiplier = 1f;
                    MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.DOC_BUTTON, true, new Vector3());
                    MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, true);
                    break;
                // Bag lesson: after page 0, both BEATIT and MEDIATE are offered. OnMediate turns
                // MEDIATE off and BEATIT back on, and OnExitClick sends the customer away.
                case TutotrialType.BAG:
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey));
                    MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                    MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, true);
                    break;
                // Single-sided fight. The guarded block runs only on the first selection. It hides
                // the FIGHT arrow, plays the event's multi-line dialogue, and records this
                // customer as bully and the first group member as bullied. Later selections go
                // straight to assistant page 1.
                case TutotrialType.UNI_FIGHT:
                    if (Selected == false)
                    {
                        MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.FIGHT, false, new Vector3());
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.COUNT));
                        // Buttons are disabled again after the dialogue, so at the end of this
                        // case MEDIATE is the only one switched on.
                        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);

                        bully = m_Customer;
                        // Requires at least one member in Group. OnMediate uses Group[0] as the
                        // same bullied customer.
                        bullied = m_Customer.Group[0];

                        Selected = true;
                    }
                    // Page 1 plays on every selection, not only the first, and always ends by
                    // offering MEDIATE with its arrow.
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 1));
                    MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, true);
                    MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.MEDIATE_BUTTON, true, new Vector3());
                    break;
                // Two-sided fight. The role assignment is guarded the same way as UNI_FIGHT, but
                // here roles depend on who the customer is, so selecting either member gives the
                // same bully.
                case TutotrialType.BI_FIGHT:
                    if (Selected == false)
                    {
                        MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.FIGHT, false, new Vector3());
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.COUNT));
                        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);

                        // Whichever of the pair has this name id becomes bully. For example,
                        // selecting the other member puts it in bullied and makes Group[0] the
                        // bully.
                        if (m_Customer.Controller.ScriptableCustomer.m_NameId == "Timothy")
                        {
                            bully = m_Customer;
                            bullied = m_Customer.Group[0];
                        }
                        else
                        {
                            bullied = m_Customer;
                            bully = m_Customer.Group[0];
                        }
                    }
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 1));

                    // The button offered depends on the bully's state. On the first selection the
                    // bully is not yet in CustomerFightVSPlayer, so MEDIATE is shown. After
                    // OnMediate switches the bully to that state, reselecting shows HIT instead,
                    // matching the step OnHit handles.
                    if (!(bully.Controller.GetStateMachine().CurrentState is CustomerFightVSPlayer))
                    {
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.MEDIATE_BUTTON, true, new Vector3());
                        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, true);
                    }
                    else
                    {
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.HIT_BUTTON, true, new Vector3());
                        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.HIT, true);
                    }
                    Selected = true;
                    break;
                // Inspection lesson: page 0, then BEATIT. Inspect with GUN plays page 1 and
                // enables BEATIT again.
                case TutotrialType.INSPECT:
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey));
                    MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                    break;
                case TutotrialType.COUPLE:
                    // The left-side customer UI is flipped on every selection, before the Selected
                    // check.
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.FlipX(false, true);

                    // Selected is set before the yield, so a second selection while the dialogue
                    // is still running skips this block instead of repeating it.
                    if (Selected == false)
                    {
                        Selected = true;
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 0, true));
                        // Clearing SpecialAction on both partners detaches them from this special.
                        // Patience 30 each and a 20 percent couples share are then written into
                        // customer and level data.
                        m_Customer.SpecialAction = null;
                        m_Customer.Group[0].SpecialAction = null;
                        m_Customer.CurrentPatience = 30;
                        m_Customer.Group[0].CurrentPatience = 30;
                        MonoSingleton<LevelManager>.Instance.CurrentLevel.m_CouplesPercentage = 20;
                        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
                    }
                    break;
                // Any group member can be selected, so m_Customer is replaced with GameManager's
                // current selection. Every later GROUP handler then acts on that member.
                case TutotrialType.GROUP:
                    m_Customer = MonoSingleton<GameManager>.Instance.SelectedCustomer;

                    // The intro dialogues play only when CurrentGroupTutorial is false. Either
                    // way, all buttons are enabled at the end.
                    if(!MonoSingleton<GameManager>.Instance.CurrentGroupTutorial)
                    {
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey));
                        // Reads SpecialAction.Event from the newly selected member, which must
                        // therefore still have a non-null SpecialAction.
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.COUNT, LevelManager.eChoice.NULL, 0, "NO"));
                    }

                    MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
                    break;
                // Fake ID lesson. The customer is marked with a fake ID and bad age but not a fake
                // photo, and shown nervous. The level's m_BadAge and m_FakeID are set to 50. The
                // flow then continues like BAD_AGE through DOC, OnDoc and Inspect with ID_DATA.
                case TutotrialType.FAKE_ID:
                    m_Customer.FakePhoto = false;
                    m_Customer.FakeID = true;
                    m_Customer.BadAge = true;
                    MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("nervous", true);
                    MonoSingleton<LevelManager>.Instance.CurrentLevel.m_BadAge = 50;
                    MonoSingleton<LevelManager>.Instance.CurrentLevel.m_FakeID = 50;
                    MonoSingleton<DialogueManager>.Instance.TutorialNotPause = true;
                    MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(false);
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey));
                    MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.DOC_BUTTON, true, new Vector3());
                    MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, true);
                    break;
                // Bribery lesson. The clipboard is blocked and in ID-tutorial mode. The left
                // canvas switch to WARREN_BUTTONS finishes before the event dialogue for
                // Action.COUNT, which in turn finishes before assistant page 0.
                case TutotrialType.BRIBERY:
                    MonoSingleton<CanvasManager>.Instance.m_Clipboard.TutorialId = true;
                    MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
                    MonoSingleton<DialogueManager>.Instance.TutorialNotPause = true;
                    MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(false);
                    // This coroutine runs on CanvasManager rather than the customer, and its
                    // completion is awaited before any dialogue starts.
                    yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN_BUTTONS));
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.COUNT, LevelManager.eChoice.NULL, 0, "NO"));
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey));
                    MonoSingleton<InputManager>.Instance.CanCheckMoney = false;
                    MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
                    MonoSingleton<InputManager>.Instance.CanCheckMoney = true;
                    // The BRIBERY arrow is the only prompt left, and Inspect with
                    // KindInspection.BRIBERY handles the next step.
                    MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.BRIBERY, true, new Vector3());
                    break;
                // Other-person ID lesson: picks a random photo of someone else and marks it as a
                // fake photo with a bad age, then prompts for DOC.
                case TutotrialType.OTHER_ID:
                    MonoSingleton<DialogueManager>.Instance.TutorialNotPause = true;
                    MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(false);
                    // The folder path is built from three random picks: 2 genders, 3 builds and 9
                    // styles, giving 54 combinations. Integer Random.Range excludes its upper
                    // bound. For example, picks 1, 2 and 5 give "FEMALE/NORMAL/PREPPY/".
                    string path = UnityEngine.Random.Range(0, 2) == 0 ? "MALE/" : "FEMALE/";
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 0:
                            path += "SKINNY/";
                            break;
                        case 1:
                            path += "FAT/";
                            break;
                        case 2:
                            path += "NORMAL/";
                            break;
                    }
                    switch (UnityEngine.Random.Range(0, 9))
                    {
                        case 0:
                            path += "EMO/";
                            break;
                        case 1:
                            path += "GUIDO/";
                            break;
                        case 2:
                            path += "HOMELESS/";
                            break;
                        case 3:
                            path += "JUNKIE/";
                            break;
                        case 4:
                            path += "NORMAL/";
                            break;
                        case 5:
                            path += "PREPPY/";
                            break;
                        case 6:
                            path += "PUNK/";
                            break;
                        case 7:
                            path += "ROCKER/";
                            break;
                        case 8:
                            path += "YUPPIE/";
                            break;
                    }
                    // id falls in 0 to count minus one, where count is what SizeCustomer reports
                    // for that path's OLD subfolder.
                    int id = UnityEngine.Random.Range(0, LoadManager.Instance.SizeCustomer("Customers/" + path + "OLD/"));
                    // Continuing the example, this loads
                    // "Customers/FEMALE/NORMAL/PREPPY/OLD/Customer_<id>" into m_CustomerBadPhoto.
                    m_Customer.m_CustomerBadPhoto = LoadManager.Instance.LoadCustomer("Customers/" + path + "OLD/Customer_" + id, false, true, false);
                    m_Customer.FakePhoto = true;
                    m_Customer.FakeID = false;
                    m_Customer.BadAge = true;
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey));
                    MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.DOC_BUTTON, true, new Vector3());
                    MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, true);
                    break;
                // Student ID lesson. Besides the usual DOC prompt, clipboard opening is switched
                // off in InputManager until OnExitClick for STUDENT_ID turns it back on.
                case TutotrialType.STUDENT_ID:
                    MonoSingleton<DialogueManager>.Instance.TutorialNotPause = true;
                    MonoSingleton<InputManager>.Instance.CanOpenClipboard = false;
                    MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(false);
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey));
                    MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.DOC_BUTTON, true, new Vector3());
                    MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, true);
                    break;
            }
        }
    }

    /// <summary>
    /// Coroutine for letting the customer in. For GROUP it detaches the entering member from the
    /// group. For BRIBERY it undoes OnSelect's clipboard and dialogue settings. For ENTER it admits
    /// the customer and moves on.
    /// </summary>
    public override IEnumerator OnEnterClick()
    {
        switch(m_Tutorial.Ttype)
        {
            case TutotrialType.GROUP:
                // This uses the same CurrentGroupTutorial test as OnSelect. When it is true, the
                // generic IN and IN_ANS lines are shown without waiting, instead of the event
                // dialogue.
                if (!MonoSingleton<GameManager>.Instance.CurrentGroupTutorial)
                {
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.IN, LevelManager.eChoice.NULL, 0, "NO"));
                }
                else
                {
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.IN), "-1");
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.IN_ANS), "-1");
                }

                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                // The entering customer is removed from its own Group list and then from every
                // remaining member's list. For example, with lists holding A, B and C, admitting A
                // leaves B and C, each listing only each other.
                m_Customer.Group.Remove(m_Customer);

                for (int i = 0; i < m_Customer.Group.Count; ++i)
                {
                    m_Customer.Group[i].Group.Remove(m_Customer);
                }

                // Only when the entering customer's own list ends up empty is a GOOD IN entry
                // added to the timeline. In the A, B and C example, that happens only for the last
                // member admitted.
                if (m_Customer.Group.Count == 0)
                {
                    AddToTimeLine(CustomerState.Action.IN, LevelManager.eChoice.GOOD, string.Empty);
                }

                // Deselection comes last, after the group lists are updated.
                MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
                break;
            case TutotrialType.BRIBERY:
                // Buttons are disabled and the clipboard unblocked before the IN dialogue.
                // TutorialNotPause and the clipboard selectors are restored afterwards, reversing
                // what OnSelect for BRIBERY set.
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.IN, LevelManager.eChoice.NULL, 0, "NO"));
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
                MonoSingleton<DialogueManager>.Instance.TutorialNotPause = false;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true);
                break;
            // No dialogue plays. The customer enters and loses its special action, and m_Customer
            // is then pointed at m_ActiveCustomers[1], which needs at least two active customers.
            case TutotrialType.ENTER:
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerEnterDiscoState());
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                m_Customer.SpecialAction = null;
                m_Customer = MonoSingleton<GameManager>.Instance.m_ActiveCustomers[1];
                MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
                break;
        }
    }

    /// <summary>
    /// Coroutine for turning the customer away. Each case plays exit lines, switches the customer
    /// to CustomerLeaveState, and reverses the UI and tutorial flags its OnSelect branch changed.
    /// Deselection after the switch runs for every type.
    /// </summary>
    public override IEnumerator OnExitClick()
    {
        switch (m_Tutorial.Ttype)
        {
            // Reverses the BAD_AGE setup: unblocks the clipboard, hides the BEAT_IT arrow, shows
            // the generic OUT lines, sends the customer away, and restores TutorialNotPause and
            // the clipboard selectors.
            case TutotrialType.BAD_AGE:
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.BEAT_IT_BUTTON, false, new Vector3());
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT), "-1");
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT_ANS), "-1");
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                MonoSingleton<DialogueManager>.Instance.TutorialNotPause = false;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true);
                break;
            case TutotrialType.BAG:
                // The event's OUT dialogue is awaited before the customer starts leaving.
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.OUT, LevelManager.eChoice.NULL, 0, "NO"));
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                break;
            case TutotrialType.INSPECT:
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT), "-1");
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT_ANS), "-1");
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                break;
            // Same as BAD_AGE, plus clearing the nervous animation that OnSelect set for FAKE_ID.
            case TutotrialType.FAKE_ID:
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.BEAT_IT_BUTTON, false, new Vector3());
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT), "-1");
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT_ANS), "-1");
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("nervous", false);
                MonoSingleton<DialogueManager>.Instance.TutorialNotPause = false;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true);
                break;
            case TutotrialType.GROUP:
                // Dialogue choice follows the same CurrentGroupTutorial test as the other GROUP
                // handlers.
                if (!MonoSingleton<GameManager>.Instance.CurrentGroupTutorial)
                {
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.OUT, LevelManager.eChoice.NULL, 0, "NO"));
                }
                else
                {
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT), "-1");
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT_ANS), "-1");
                }

                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());

                // Special actions are cleared on everyone still in m_Customer's Group list. Unlike
                // OnEnterClick, this case does not remove the customer from any list.
                for (int i = 0; i < m_Customer.Group.Count; ++i)
                    m_Customer.Group[i].SpecialAction = null;

                // Marks the group as checked and records a BAD OUT entry on every GROUP exit.
                Checked = true;
                AddToTimeLine(CustomerState.Action.OUT, LevelManager.eChoice.BAD, string.Empty);
                break;
            case TutotrialType.BRIBERY:
                // Mirrors the BRIBERY branch of OnEnterClick, but plays the OUT dialogue and uses
                // CustomerLeaveState.
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.OUT, LevelManager.eChoice.NULL, 0, "NO"));
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                MonoSingleton<DialogueManager>.Instance.TutorialNotPause = false;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true);
                break;
            case TutotrialType.ENTER:
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                break;
            // Restores clipboard opening, which OnSelect for STUDENT_ID had switched off, along
            // with the pause flag and the selectors.
            case TutotrialType.STUDENT_ID:
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT), "-1");
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.OUT_ANS), "-1");
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<DialogueManager>.Instance.TutorialNotPause = false;
                MonoSingleton<InputManager>.Instance.CanOpenClipboard = true;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true);
                break;
            case TutotrialType.OTHER_ID:
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerLeaveState());
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<DialogueManager>.Instance.TutorialNotPause = false;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true);
                break;
        }

        // Runs after any awaited dialogue in the switch, and also for types with no case.
        MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
    }

    /// <summary>
    /// Coroutine for asking for documents. For BAD_AGE, FAKE_ID, OTHER_ID and STUDENT_ID, it
    /// removes the DOC prompt, waits for the document, plays assistant page 1, and points at the
    /// next action.
    /// </summary>
    public override IEnumerator OnDoc()
    {
        switch(m_Tutorial.Ttype)
        {
            case TutotrialType.GROUP:
                if (!MonoSingleton<GameManager>.Instance.CurrentGroupTutorial)
                {
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.DOC, LevelManager.eChoice.NULL, 0, "NO"));
                }
                else
                {
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.DOCS), "-1");
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.CUSTOMER_ALONE_LEFT, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.DOCS_ANS), "-1");
                }

                // The document is sent without waiting, so the coroutine ends while SendDocument
                // is still running on the customer.
                m_Customer.StartCoroutine(m_Customer.SendDocument());
                break;
            case TutotrialType.FAKE_ID:
                // Puts the clipboard in ID-tutorial mode and blocks it before the document
                // arrives. Inspect with ID_DATA later clears TutorialId.
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.TutorialId = true;
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.DOC_BUTTON, false, new Vector3());
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.DOCS), "-1");
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
                // Waiting here means page 1 starts only after the document has been handed over.
                yield return m_Customer.StartCoroutine(m_Customer.SendDocument());
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 1));
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.ID, true, new Vector3());
                break;
            case TutotrialType.OTHER_ID:
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.DOC_BUTTON, false, new Vector3());
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
                // Unlike FAKE_ID, SendDocument is not awaited here, so page 1 runs at the same
                // time as the handover.
                m_Customer.StartCoroutine(m_Customer.SendDocument());
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 1));
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                break;
            case TutotrialType.STUDENT_ID:
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                // The customer flag and the level's 70 and 30 student card values are written
                // before SendDocument starts.
                m_Customer.FakeStudentCard = true;
                MonoSingleton<LevelManager>.Instance.CurrentLevel.m_OtherStudentCard = 70;
                MonoSingleton<LevelManager>.Instance.CurrentLevel.m_NoStudentCard = 30;
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.DOC_BUTTON, false, new Vector3());
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
                yield return m_Customer.StartCoroutine(m_Customer.SendDocument());
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 1));
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                break;
            // Same sequence as FAKE_ID. It ends on the ID arrow, which Inspect with ID_DATA picks
            // up.
            case TutotrialType.BAD_AGE:
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.TutorialId = true;
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.DOC_BUTTON, false, new Vector3());
                MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.DOCS), "-1");
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = true;
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
                yield return m_Customer.StartCoroutine(m_Customer.SendDocument());
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 1));
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.ID, true, new Vector3());
                break;
        }
    }

    /// <summary>
    /// Coroutine for mediating. BAG offers BEATIT after the dialogue. UNI_FIGHT ends the fight and
    /// resumes normal play. BI_FIGHT calms only the bullied customer and turns the bully on the
    /// player. GROUP re-enables the buttons.
    /// </summary>
    public override IEnumerator OnMediate()
    {
        switch(m_Tutorial.Ttype)
        {
            case TutotrialType.BAG:
                // MEDIATE is disabled before the dialogue, so it cannot be pressed again.
                // Afterwards only BEATIT is switched back on.
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.MEDIATE, LevelManager.eChoice.NULL, 0, "NO"));
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                break;
            case TutotrialType.UNI_FIGHT:
                // Fight and troubled animations are cleared on both the in-world animators and the
                // UI copies before the mediation dialogue.
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.SetBool("fight", false);
                m_Customer.Controller.Animator.SetBool("fight", false);

                MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("troubled", false);
                m_Customer.Group[0].Controller.Animator.SetBool("troubled", false);

                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.MEDIATE_BUTTON, false, new Vector3());
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.MEDIATE));

                // Here m_Customer is the same object as bully and Group[0] as bullied, both
                // assigned in OnSelect. Both lose the special action and go idle, and the bully's
                // next action becomes TAUNT_LEAVE.
                m_Customer.SpecialAction = null;
                m_Customer.Group[0].SpecialAction = null;

                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerIdleState());
                m_Customer.NextAction = CustomerStateMachine.eAction.TAUNT_LEAVE;

                m_Customer.Group[0].Controller.GetStateMachine().ChangeState(m_Customer.Group[0].Controller, new CustomerIdleState());

                MonoSingleton<GameManager>.Instance.SetNormalSpeed();

                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 2));

                // Waits for the selection to be cleared before BreakCoupleFight runs on either
                // customer.
                yield return MonoSingleton<GameManager>.Instance.ChangeSelectedCustomer(null);

                bully.BreakCoupleFight();
                bullied.BreakCoupleFight();

                MonoSingleton<GameManager>.Instance.SetNormalSpeed();
                MonoSingleton<GameManager>.Instance.SetCustomerUICouple.gameObject.SetActive(false);

                // Mediation is enabled at level level before the bully is reselected. The queue
                // then becomes clickable, input is unlocked, and the game moves to
                // ReferenceEvent[0].
                MonoSingleton<LevelManager>.Instance.CurrentLevel.m_CanMediate = true;
                yield return MonoSingleton<GameManager>.Instance.ChangeSelectedCustomer(bully);
                MonoSingleton<GameManager>.Instance.ClickableQueue(true, true);
                MonoSingleton<InputManager>.Instance.Unlocked();
                MonoSingleton<GameManager>.Instance.NextEvent(Event.ReferenceEvent[0]);
                break;
            case TutotrialType.BI_FIGHT:
                MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.MEDIATE_BUTTON, false, new Vector3());
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartMultipleDialogue(m_Event.DialogueKey, CustomerState.Action.MEDIATE));

                // Only the bullied customer's fight animations are reset and set to idle. The
                // bully stays in the fight.
                bullied.ResetFightAnimations();
                bullied.Controller.GetStateMachine().ChangeState(bullied.Controller, new CustomerIdleState());
                MonoSingleton<CameraManager>.Instance.customerRightUI.Animator.SetBool("fight", false);

                yield return bully.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 2));
                // The right canvas is hidden and awaited first. Then only the x coordinate of the
                // front customer UI is overwritten; y and z are kept.
                yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                Vector3 posAux = MonoSingleton<GameManager>.Instance.CustomerFrontUI.transform.position;
                posAux.x = -83.95f;
                MonoSingleton<GameManager>.Instance.CustomerFrontUI.transform.position = posAux;

                bully.BreakCoupleFight();
                bullied.BreakCoupleFight();
                // After both fights are broken, the bully is put into CustomerFightVSPlayer.
                // OnSelect for BI_FIGHT checks this state to offer HIT instead of MEDIATE.
                bully.Controller.GetStateMachine().ChangeState(bully.Controller, new CustomerFightVSPlayer());
                bully.Controller.FlipX(false);

                MonoSingleton<GameManager>.Instance.SetNormalSpeed();
                MonoSingleton<GameManager>.Instance.SetCustomerUICouple.gameObject.SetActive(false);

                // The selection is cleared directly and then set to the bully with false as the
                // second argument, unlike the true used elsewhere in this class.
                MonoSingleton<GameManager>.Instance.SelectedCustomer = null;

                MonoSingleton<GameManager>.Instance.SetSelectedCustomer(bully, false);
                yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.ONE_CUSTOMER));

                // The bully's walk toward the player is started without waiting, while the buttons
                // are cut down to HIT with its arrow and hitting is enabled at level level.
                bully.StartCoroutine(bully.MoveToPlayer());
                MonoSingleton<CameraManager>.Instance.customerAloneLeftUI.Animator.SetBool("fight", true);

                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                MonoSingleton<LevelManager>.Instance.CurrentLevel.m_CanHit = true;
                MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.HIT, true);
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.HIT_BUTTON, true, new Vector3());
                break;
            case TutotrialType.GROUP:
                // Plays the MEDIATE dialogue or the generic MED line, using the same
                // CurrentGroupTutorial test as the other GROUP handlers.
                if (!MonoSingleton<GameManager>.Instance.CurrentGroupTutorial)
                {
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.MEDIATE, LevelManager.eChoice.NULL, 0, "NO"));
                }
                else
                {
                    MonoSingleton<DialogueManager>.Instance.RequestDialogueUI(DialogueManager.DialogueActive.PLAYER, MonoSingleton<LanguageManager>.Instance.GetDialogueKey(LanguageManager.DialoguesKeys.MED), "-1");
                }

                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
                break;
        }
    }

    /// <summary>
    /// Coroutine for hitting. Each case plays the hit animation of the target's current state,
    /// switches the target to CustomerHitLeaveState, clears selection, and resets
    /// InputManager.hitflag.
    /// </summary>
    public override IEnumerator OnHit()
    {
        switch (m_Tutorial.Ttype)
        {
            case TutotrialType.GROUP:
                if (!MonoSingleton<GameManager>.Instance.CurrentGroupTutorial)
                {
                    yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, 0, "NO"));
                }
                // The cast requires the current state to be a CustomerState. It throws
                // InvalidCastException otherwise.
                yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
                
                // Everyone left in the group list loses the special action, and a BAD HIT entry is
                // logged.
                for (int i = 0; i < m_Customer.Group.Count; ++i)
                    m_Customer.Group[i].SpecialAction = null;

                AddToTimeLine(CustomerState.Action.HIT, LevelManager.eChoice.BAD, string.Empty);
                MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
                MonoSingleton<InputManager>.Instance.hitflag = false;
                break;
            case TutotrialType.BRIBERY:
                // Mirrors the BRIBERY exit handling, with the hit animation awaited before
                // CustomerHitLeaveState.
                MonoSingleton<CanvasManager>.Instance.SetActiveButtons(false);
                MonoSingleton<CanvasManager>.Instance.BlockClipboard = false;
                yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.StartDialogue(m_Customer.SpecialAction.Event, CustomerState.Action.HIT, LevelManager.eChoice.NULL, 0, "NO"));
                yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)m_Customer.Controller.GetStateMachine().CurrentState).AnimationGetHit());
                m_Customer.Controller.GetStateMachine().ChangeState(m_Customer.Controller, new CustomerHitLeaveState());
                MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
                MonoSingleton<DialogueManager>.Instance.TutorialNotPause = false;
                MonoSingleton<CanvasManager>.Instance.m_Clipboard.SelectorButtons(true);
                MonoSingleton<InputManager>.Instance.hitflag = false;
                break;
            case TutotrialType.BI_FIGHT:
                MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.HIT_BUTTON, false, new Vector3());
                // Both fighters lose the special action before the bully's hit animation is
                // awaited.
                bullied.SpecialAction = null;
                bully.SpecialAction = null;
                yield return MonoSingleton<GameManager>.Instance.StartCoroutine(((CustomerState)bully.Controller.GetStateMachine().CurrentState).AnimationGetHit());

                // The right canvas change is started without waiting, while the left switch to
                // WARREN is awaited, so both transitions run together.
                MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeRightState(CanvasManager.RightCanvasState.NONE));
                yield return MonoSingleton<CanvasManager>.Instance.StartCoroutine(MonoSingleton<CanvasManager>.Instance.ChangeLeftState(CanvasManager.LeftCanvasState.WARREN));

                bully.Controller.GetStateMachine().ChangeState(bully.Controller, new CustomerHitLeaveState());

                // Page 3 and the dialogue clear both finish before the queue becomes clickable
                // again and this special's Event is removed from the obligatory events.
                yield return MonoSingleton<GameManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 3, true));
                yield return MonoSingleton<DialogueManager>.Instance.StartCoroutine(MonoSingleton<DialogueManager>.Instance.ClearDialogues());
                MonoSingleton<GameManager>.Instance.SetSelectedCustomer(null, true);
                MonoSingleton<GameManager>.Instance.ClickableQueue(true, true);
                MonoSingleton<GameManager>.Instance.ObligatoryEvents.Remove(Event);
                MonoSingleton<InputManager>.Instance.hitflag = false;
                break;
        }

        // Every path, including types with no case, ends by waiting one more frame.
        yield return null;
    }

    /// <summary>
    /// Ignores the chosen option and just waits one frame.
    /// </summary>
    public override IEnumerator OptionSelected(int option)
    {
        yield return null;
    }

    /// <summary>
    /// Called with the kind of inspection the player did. It advances the tutorial only while
    /// Checked is false and the kind matches the type: ID_DATA for BAD_AGE and FAKE_ID, GUN for
    /// INSPECT, BRIBERY for BRIBERY. Non-matching kinds leave Checked false, so a later correct
    /// inspection still works.
    /// </summary>
    public IEnumerator Inspect(InputManager.KindInspection kindInspec)
    {
        if(Checked == false)
        {
            switch(m_Tutorial.Ttype)
            {
                case TutotrialType.BAD_AGE:
                    if (kindInspec == InputManager.KindInspection.ID_DATA)
                    {
                        // Checked is set before any yield, so repeated inspections during the
                        // dialogue do nothing.
                        Checked = true;
                        MonoSingleton<CanvasManager>.Instance.m_Clipboard.TutorialId = false;
                        MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.ID, false, new Vector3());
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 2));
                        // After page 2, BAD_AGE waits another half second before offering BEATIT.
                        // FAKE_ID does the same without the wait.
                        yield return new WaitForSeconds(0.5f);
                        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.BEAT_IT_BUTTON, true, new Vector3());
                    }
                    break;
                case TutotrialType.INSPECT:
                    if(kindInspec == InputManager.KindInspection.GUN)
                    {
                        Checked = true;
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 1));
                        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                    }
                    break;
                case TutotrialType.FAKE_ID:
                    if (kindInspec == InputManager.KindInspection.ID_DATA)
                    {
                        Checked = true;
                        MonoSingleton<CanvasManager>.Instance.m_Clipboard.TutorialId = false;
                        MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.ID, false, new Vector3());
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 2));
                        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.BEATIT, true);
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.BEAT_IT_BUTTON, true, new Vector3());
                    }
                    break;
                case TutotrialType.BRIBERY:
                    if(kindInspec == InputManager.KindInspection.BRIBERY)
                    {
                        Checked = true;
                        MonoSingleton<CanvasManager>.Instance.m_Clipboard.TutorialId = false;
                        MonoSingleton<DialogueManager>.Instance.DeactivePauseTutorial(true);
                        // Enables every button and then turns DOC and MEDIATE off again, so the
                        // others stay usable while page 1 plays.
                        MonoSingleton<CanvasManager>.Instance.SetActiveButtons(true);
                        MonoSingleton<CanvasManager>.Instance.ActiveArrow(CanvasManager.Arrows.BRIBERY, false, new Vector3());
                        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.DOC, false);
                        MonoSingleton<CanvasManager>.Instance.SetActiveButton(CanvasManager.ButtonName.MEDIATE, false);
                        yield return m_Customer.StartCoroutine(MonoSingleton<DialogueManager>.Instance.AssistantTutorial(m_Tutorial.DialogueKey, 1));
                    }
                    break;
            }
        }
    }
}
