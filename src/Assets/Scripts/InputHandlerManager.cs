/*
 * Turns game actions into reads of Unity's legacy Input class, so gameplay code asks whether an
 * action fired instead of naming keys or controller buttons. A caller passes an eAction to
 * GetInputAction. That method either reads a keyboard key, mouse button or named input itself, or
 * hands a physical eKeyButton to GetKeyButton, which resolves it to a named button or axis. No
 * input state is kept between calls: each answer comes from Unity's per-frame input, so a press
 * read through a Down call is visible only during the frame it began.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// The base type exposes a static Instance, as the CanvasManager access below shows; other code
/// reaches this manager the same way.
/// </summary>
public class InputHandlerManager : MonoSingleton<InputHandlerManager>
{
    /// <summary>
    /// Public, so Unity serializes these arrays and they are filled in the Inspector; none of the
    /// lookups below read them.
    /// </summary>
    public Sprite[] m_SpritesNintendo;
    public Sprite[] m_SpritesSony;
    public Sprite[] m_SpritesXbox;
    /// <summary>
    /// Several actions share one physical input: A serves CONFIRM and SELECT_CUSTOMER, and Y serves
    /// DELETE_GAME, MANUAL, OPTION_2, OPTION_4 and PAY_ALL. The screen doing the polling decides
    /// which meaning applies. Unity stores enum fields by integer value, so inserting a member
    /// mid-list shifts every later value in any serialized field of this type.
    /// </summary>
    public enum eAction
    {
        PAUSE,
        ESC,
        CLIPBOARD,
        ENTER,
        DOC,
        MED,
        HIT,
        BEAT,
        SKIP,
        CONFIRM,
        CANCEL,
        NEW_GAME,
        DELETE_GAME,
        AUTO,
        MANUAL,
        SELECT_CUSTOMER,
        UNSELECT_CUSTOMER,
        SKIP_DIALOGUES,
        OPTION_1,
        OPTION_2,
        OPTION_3,
        OPTION_4,
        OPTION_5,
        BRIBERY,
        ID_DATA,
        ID_PHOTO,
        RENT,
        SUPPORT,
        GYM,
        MEDICINE,
        PAY_ALL,
        TORTURE,
        VIP_POSTIT,
        BASIC_RULES_POSTIT,
        OPTIONS_POSTIT,
        CLIPBOARD_POSTIT,
        MOUSE_R_CLICK,
        MOUSE_L_CLICK,
        LEFT,
        LEFT_L_STICK,
        LEFT_R_STICK,
        LEFT_DPAD,
        RIGHT,
        RIGHT_L_STICK,
        RIGHT_R_STICK,
        RIGHT_DPAD,
        UP,
        UP_L_STICK,
        UP_R_STICK,
        UP_DPAD,
        DOWN,
        DOWN_L_STICK,
        DOWN_R_STICK,
        DOWN_DPAD,
        RENT_DEBT,
        SUPPORT_DEBT,
        SELECT_GUILTY_0,
        SELECT_GUILTY_1,
        SELECT_GUILTY_2,
        SELECT_GUILTY_3,
        SELECT_GUILTY_4
    }
    /// <summary>
    /// Physical keys, buttons and stick or pad directions, private to the class and turned into
    /// Input reads only by GetKeyButton.
    /// </summary>
    enum eKeyButton
    {
        MOUSE_R_CLICK,
        MOUSE_L_CLICK,
        LEFT,
        LEFT_L_STICK,
        LEFT_R_STICK,
        LEFT_DPAD,
        START_OPTION,
        BACK,
        R3_BUTTON,
        L3_BUTTON,
        RIGHT,
        RIGHT_L_STICK,
        RIGHT_R_STICK,
        RIGHT_DPAD,
        UP,
        UP_L_STICK,
        UP_R_STICK,
        UP_DPAD,
        DOWN,
        DOWN_L_STICK,
        DOWN_R_STICK,
        DOWN_DPAD,
        X_BUTTON_XBOX,
        Y_BUTTON_XBOX,
        A_BUTTON_XBOX,
        B_BUTTON_XBOX,
        LT_XBOX,
        LB_XBOX,
        RT_XBOX,
        RB_XBOX,
        ZL_SWITCH,
        ZR_SWITCH,
        X_BUTTON_PS,
        TRIANGLE_BUTTON_PS,
        SQUARE_BUTTON_PS,
        CIRCLE_BUTTON_PS,
        L2_PS,
        L1_PS,
        R1_PS,
        R2_PS
    }

    /// <summary>
    /// Two kinds of test are mixed here. GetKeyDown, GetButtonDown and GetMouseButtonDown are true
    /// only on the frame a press begins. The GetAxis comparisons and GetButton (TORTURE) stay true
    /// on every frame the input is held, so a caller acting on OPTION_5, RENT, GYM or MEDICINE each
    /// frame acts again every frame.
    /// </summary>
    public bool GetInputAction(eAction button)
    {
        switch (button)
        {
            // Direction and mouse actions map onto the eKeyButton member of the same name, so
            // their meaning lives in GetKeyButton.
            case eAction.MOUSE_R_CLICK:
                return GetKeyButton(eKeyButton.MOUSE_R_CLICK);
            case eAction.MOUSE_L_CLICK:
                return GetKeyButton(eKeyButton.MOUSE_L_CLICK);
            case eAction.LEFT:
                return GetKeyButton(eKeyButton.LEFT);
            case eAction.LEFT_L_STICK:
                return GetKeyButton(eKeyButton.LEFT_L_STICK);
            case eAction.LEFT_R_STICK:
                return GetKeyButton(eKeyButton.LEFT_R_STICK);
            case eAction.LEFT_DPAD:
                return GetKeyButton(eKeyButton.LEFT_DPAD);
            case eAction.RIGHT:
                return GetKeyButton(eKeyButton.RIGHT);
            case eAction.RIGHT_L_STICK:
                return GetKeyButton(eKeyButton.RIGHT_L_STICK);
            case eAction.RIGHT_R_STICK:
                return GetKeyButton(eKeyButton.RIGHT_R_STICK);
            case eAction.RIGHT_DPAD:
                return GetKeyButton(eKeyButton.RIGHT_DPAD);
            case eAction.UP:
                return GetKeyButton(eKeyButton.UP);
            case eAction.UP_L_STICK:
                return GetKeyButton(eKeyButton.UP_L_STICK);
            case eAction.UP_R_STICK:
                return GetKeyButton(eKeyButton.UP_R_STICK);
            case eAction.UP_DPAD:
                return GetKeyButton(eKeyButton.UP_DPAD);
            case eAction.DOWN:
                return GetKeyButton(eKeyButton.DOWN);
            case eAction.DOWN_L_STICK:
                return GetKeyButton(eKeyButton.DOWN_L_STICK);
            case eAction.DOWN_R_STICK:
                return GetKeyButton(eKeyButton.DOWN_R_STICK);
            case eAction.DOWN_DPAD:
                return GetKeyButton(eKeyButton.DOWN_DPAD);
            // PAUSE, ENTER, DOC, HIT and BEAT read fixed keyboard keys directly; ESC goes through
            // START_OPTION, which is the Escape key.
            case eAction.PAUSE:
                return Input.GetKeyDown(KeyCode.P);
            case eAction.ESC:
                return GetKeyButton(eKeyButton.START_OPTION);
            // CLIPBOARD has no binding here and always reads false.
            case eAction.CLIPBOARD:
                return false;
            case eAction.ENTER:
                return Input.GetKeyDown(KeyCode.A);
            case eAction.DOC:
                return Input.GetKeyDown(KeyCode.S);
            // The D key is tested only when button 2 of CanvasManager is interactable, so D does
            // nothing while that button is disabled; Buttons must hold at least three entries.
            case eAction.MED:
                return MonoSingleton<CanvasManager>.Instance.Buttons[2].interactable && Input.GetKeyDown(KeyCode.D);
            case eAction.HIT:
                return Input.GetKeyDown(KeyCode.F);
            case eAction.BEAT:
                return Input.GetKeyDown(KeyCode.G);
            // Strings given to GetButtonDown and GetAxis are entry names from the project's Input
            // Manager, and Unity throws for a name that is not set up, so a renamed entry must be
            // renamed here too.
            case eAction.SKIP:
                return Input.GetButtonDown("Back_Button");
            case eAction.CONFIRM:
                return Input.GetButtonDown("A_Button_Xbox");
            case eAction.CANCEL:
                return Input.GetButtonDown("B_Button_Xbox");
            case eAction.NEW_GAME:
                return Input.GetButtonDown("X_Button_Xbox");
            case eAction.DELETE_GAME:
                return Input.GetButtonDown("Y_Button_Xbox");
            case eAction.AUTO:
                return Input.GetButtonDown("X_Button_Xbox");
            case eAction.MANUAL:
                return Input.GetButtonDown("Y_Button_Xbox");
            case eAction.SELECT_CUSTOMER:
                return Input.GetButtonDown("A_Button_Xbox");
            case eAction.UNSELECT_CUSTOMER:
                return Input.GetButtonDown("B_Button_Xbox");
            // The same left-click test as MOUSE_L_CLICK in GetKeyButton, read directly.
            case eAction.SKIP_DIALOGUES:
                return Input.GetMouseButtonDown(0);
            case eAction.OPTION_1:
                return Input.GetButtonDown("X_Button_Xbox");
            case eAction.OPTION_2:
                return GetKeyButton(eKeyButton.Y_BUTTON_XBOX);
            case eAction.OPTION_3:
                return Input.GetButtonDown("B_Button_Xbox");
            case eAction.OPTION_4:
                return Input.GetButtonDown("Y_Button_Xbox");
            // Triggers are read as axes: any nonzero value counts, so a trigger pulled to 0.1
            // already returns true, and it keeps returning true until the axis reads 0. LT also
            // drives RENT and SELECT_GUILTY_0.
            case eAction.OPTION_5:
                return Input.GetAxis("LT_Button") != 0;
            case eAction.BRIBERY:
                return Input.GetButtonDown("L3_Xbox");
            case eAction.ID_DATA:
                return Input.GetButtonDown("R3_Xbox") ;
            case eAction.ID_PHOTO:
                return Input.GetButtonDown("L3_Xbox");
            case eAction.RENT:
                return Input.GetAxis("LT_Button") != 0;
            // Resolves to the RT axis, the same test MEDICINE makes directly and SELECT_GUILTY_4
            // makes through GetKeyButton.
            case eAction.RENT_DEBT:
                return GetKeyButton(eKeyButton.RT_XBOX);
            case eAction.SUPPORT:
                return GetKeyButton(eKeyButton.LB_XBOX);
            case eAction.SUPPORT_DEBT:
                return GetKeyButton(eKeyButton.RB_XBOX);
            // RB_Button is read as an axis here, so GYM is true while it reads nonzero.
            // SUPPORT_DEBT and SELECT_GUILTY_3 read the same name through GetButtonDown and are
            // true only on the press frame.
            case eAction.GYM:
                return Input.GetAxis("RB_Button") != 0;
            case eAction.MEDICINE:
                return Input.GetAxis("RT_Button") != 0;
            case eAction.PAY_ALL:
                return Input.GetButtonDown("Y_Button_Xbox");
            case eAction.SELECT_GUILTY_0:
                return Input.GetAxis("LT_Button") != 0;
            case eAction.SELECT_GUILTY_1:
                return GetKeyButton(eKeyButton.LB_XBOX);
            case eAction.SELECT_GUILTY_2:
                return GetKeyButton(eKeyButton.Y_BUTTON_XBOX);
            case eAction.SELECT_GUILTY_3:
                return GetKeyButton(eKeyButton.RB_XBOX);
            case eAction.SELECT_GUILTY_4:
                return GetKeyButton(eKeyButton.RT_XBOX);
            // GetButton rather than GetButtonDown, so TORTURE reports true on every frame Y is
            // held, not only the first.
            case eAction.TORTURE:
                return Input.GetButton("Y_Button_Xbox");
            // The post-it actions reuse single D-pad directions, so each one fires together with
            // the matching LEFT_DPAD, RIGHT_DPAD, DOWN_DPAD or UP_DPAD.
            case eAction.VIP_POSTIT:
                return GetKeyButton(eKeyButton.LEFT_DPAD);
            case eAction.BASIC_RULES_POSTIT:
                return GetKeyButton(eKeyButton.RIGHT_DPAD);
            case eAction.OPTIONS_POSTIT:
                return GetKeyButton(eKeyButton.DOWN_DPAD);
            case eAction.CLIPBOARD_POSTIT:
                return GetKeyButton(eKeyButton.UP_DPAD);
            // Any value not listed, including an integer cast outside the enum, returns false.
            default:
                return false;
        }
    }
    /// <summary>
    /// Combined directions test both stick and D-pad. With Left_StickX_Xbox at -0.3 and DPadX_Xbox
    /// at 0, LEFT and LEFT_L_STICK are true and LEFT_DPAD is false.
    /// </summary>
    bool GetKeyButton(eKeyButton button)
    {
        switch (button)
        {
            case eKeyButton.MOUSE_R_CLICK:
                return Input.GetMouseButtonDown(1);
            case eKeyButton.MOUSE_L_CLICK:
                return Input.GetMouseButtonDown(0);
            case eKeyButton.START_OPTION:
                return Input.GetKeyDown(KeyCode.Escape);
            case eKeyButton.LEFT:
                // An axis at exactly 0 counts as neither direction; any dead zone comes from the
                // Input Manager axis settings, not from this code.
                return Input.GetAxis("Left_StickX_Xbox") < 0 || Input.GetAxis("DPadX_Xbox") < 0;
            case eKeyButton.LEFT_L_STICK:
                return Input.GetAxis("Left_StickX_Xbox") < 0;
            // The right-stick directions have no binding and always read false.
            case eKeyButton.LEFT_R_STICK:
                return false;
            case eKeyButton.LEFT_DPAD:
                return Input.GetAxis("DPadX_Xbox") < 0;
            case eKeyButton.RIGHT:
                return Input.GetAxis("Left_StickX_Xbox") > 0 || Input.GetAxis("DPadX_Xbox") > 0;
            case eKeyButton.RIGHT_L_STICK:
                return Input.GetAxis("Left_StickX_Xbox") > 0;
            case eKeyButton.RIGHT_R_STICK:
                return false;
            case eKeyButton.RIGHT_DPAD:
                return Input.GetAxis("DPadX_Xbox") > 0;
            // The vertical signs differ by source. The D-pad counts as up when DPadY_Xbox is
            // positive, but the stick counts as up when Left_StickY_Xbox is negative. A change to
            // either axis's inversion in the Input Manager must be matched here and in the DOWN
            // cases.
            case eKeyButton.UP:
                return Input.GetAxis("DPadY_Xbox") > 0 || Input.GetAxis("Left_StickY_Xbox") < 0;
            case eKeyButton.UP_L_STICK:
                return Input.GetAxis("Left_StickY_Xbox") < 0;
            case eKeyButton.UP_R_STICK:
                return false;
            case eKeyButton.UP_DPAD:
                return Input.GetAxis("DPadY_Xbox") > 0;
            case eKeyButton.DOWN:
                return Input.GetAxis("DPadY_Xbox") < 0 || Input.GetAxis("Left_StickY_Xbox") > 0;
            case eKeyButton.DOWN_L_STICK:
                return Input.GetAxis("Left_StickY_Xbox") > 0;
            case eKeyButton.DOWN_R_STICK:
                return false;
            case eKeyButton.DOWN_DPAD:
                return Input.GetAxis("DPadY_Xbox") < 0;
            case eKeyButton.A_BUTTON_XBOX:
                return Input.GetButtonDown("A_Button_Xbox");
            case eKeyButton.X_BUTTON_XBOX:
                return Input.GetButtonDown("X_Button_Xbox");
            case eKeyButton.Y_BUTTON_XBOX:
                return Input.GetButtonDown("Y_Button_Xbox");
            case eKeyButton.B_BUTTON_XBOX:
                return Input.GetButtonDown("B_Button_Xbox");
            case eKeyButton.SQUARE_BUTTON_PS:
                return Input.GetButtonDown("Square_Button_PS");
            case eKeyButton.TRIANGLE_BUTTON_PS:
                return Input.GetButtonDown("Triangle_Button_PS");
            case eKeyButton.CIRCLE_BUTTON_PS:
                return Input.GetButtonDown("Circle_Button_PS");
            case eKeyButton.X_BUTTON_PS:
                return Input.GetButtonDown("X_Button_PS");
            case eKeyButton.R3_BUTTON:
                return Input.GetButtonDown("R3_Xbox");
            case eKeyButton.L3_BUTTON:
                return Input.GetButtonDown("L3_Xbox");
            case eKeyButton.LT_XBOX:
                return Input.GetAxis("LT_Button") != 0;
            // ZL and ZR are read as buttons, one frame per press, unlike the Xbox and PlayStation
            // triggers, which are read as axes.
            case eKeyButton.ZL_SWITCH:
                return Input.GetButtonDown("ZL_Button");
            case eKeyButton.LB_XBOX:
                return Input.GetButtonDown("LB_Button");
            case eKeyButton.RT_XBOX:
                return Input.GetAxis("RT_Button") != 0;
            case eKeyButton.ZR_SWITCH:
                return Input.GetButtonDown("ZR_Button");
            case eKeyButton.RB_XBOX:
                return Input.GetButtonDown("RB_Button");
            // The same nonzero-axis test as LT_XBOX and RT_XBOX.
            case eKeyButton.L2_PS:
                return Input.GetAxis("L2_Button_PS") != 0;
            case eKeyButton.L1_PS:
                return Input.GetButtonDown("L1_Button_PS");
            case eKeyButton.R1_PS:
                return Input.GetButtonDown("R1_Button_PS");
            case eKeyButton.R2_PS:
                return Input.GetAxis("R2_Button_PS") != 0;
            // The same Back_Button name that SKIP reads directly in GetInputAction.
            case eKeyButton.BACK:
                return Input.GetButtonDown("Back_Button");
            // Unlisted members fall through to false.
            default:
                return false;
        }
    }
}
