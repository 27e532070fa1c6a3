// MAIN_MENU: the menu (new game or continue, load, options, exit), the options, the mode selector, the
// corrupt-data and exit questions, the load canvas with the tree of saved days, and the debug day panel.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Every control built here is wired to a MainMenuUI or SavedGameSceneManager method, and
        /// the four popups hang directly under the root beside the canvases.
        /// </summary>
        public static void MAIN_MENU()
        {
            // Built inactive, so that every GetLocalizeText wakes with its key, as in a loaded scene.
            GameObject root = Go("MainMenu", null, true, false);
            // r is the parent for the canvases, the arrows, the mode selector and the questions.
            // The menu buttons and the debug panel go under the menu canvas instead.
            Transform r = root.transform;
            root.AddComponent<Canvas>();
            var ui = root.AddComponent<MainMenuUI>();
            // The animator starts in Up. The two State calls below give GoingDown and GoingUp a
            // 0.5 second run before they settle in Down and Up.
            ui.m_MainMenuAnimator = Animator(root, "Up", On("up", "GoingDown", 0, "Up"), On("up", "GoingUp", 1, "Down"));
            State(ui.m_MainMenuAnimator, "GoingDown", 0.5f, "Down");
            State(ui.m_MainMenuAnimator, "GoingUp", 0.5f, "Up");
            ui.m_MainMenuAnimator.SetBool("up", true);
            ui.m_BubbleAnimator = Animator(Go("Bubble", r, true), "Idle");

            // The menu
            ui.m_MainMenuCanvas = Go("MainMenuCanvas", r, true);
            Transform m = ui.m_MainMenuCanvas.transform;
            // The play-game position sits at y 90, just above the first menu button at y 60.
            ui.m_PlayGamePosition = Place(Go("PlayGamePosition", m, true), 0, 90);
            // The buttons run top to bottom at y 60, 0, -60 and -120, 60 units apart, in the same
            // order as this array: Play, Load, Options, Exit.
            ui.MenuButtons = new[]
            {
                MenuButton("Play", m, "NEW_GAME", 60, ui.PlayClick),
                MenuButton("Load", m, "LOAD_GAME", 0, ui.LoadGameClick),
                MenuButton("Options", m, "OPTIONS", -60, ui.ActiveOptions),
                MenuButton("Exit", m, "EXIT", -120, ui.ExitClick),
            };
            ui.ArrowSelector = Place(Go("ArrowSelector", r, true), 0, 0);
            // The left and right arrows sit symmetrically at x -300 and x 300 around the selector
            // at the centre.
            ui.ArrowLeft = Place(Go("ArrowLeft", r, true), -300, 0);
            ui.ArrowRight = Place(Go("ArrowRight", r, true), 300, 0);
            ui.DeleteArrow = Place(Go("DeleteArrow", r, true), 0, 0);
            Animator(Go("DeleteArrowImage", ui.DeleteArrow, true), "Idle");

            // The debug day panel: a day, a number of events and each event's decision, then the jump.
            Transform debug = Go("DebugDay", m, true).transform;
            Label("DayLabel", debug, "DAY");
            ui.m_DayField = Field("DayField", debug);
            // changeDay takes no argument, so the listener drops the text that onEndEdit passes.
            // The same holds for the events field, the sliders and the windowed toggle below.
            ui.m_DayField.onEndEdit.AddListener(s => ui.changeDay());
            Label("EventsLabel", debug, "DEBUG_EVENTS");
            ui.m_NumEvents = Field("EventsField", debug);
            ui.m_NumEvents.onEndEdit.AddListener(s => ui.changeNumEvents());
            ui.m_DebugSelectorDay = Go("EventSelectors", debug, true).transform;
            Localize(Button("GoToDay", debug, ui.LoadSpecificLevel), "DEBUG_GO_TO_DAY");
            // The event selector is built by EventSelector below. Its listeners go through Bound
            // rather than lambdas, so a copy of it reaches its own component.
            ui.m_PrefabSelectorEvent = EventSelector();

            // The options
            ui.m_OptionsMenuCanvas = Go("OptionsCanvas", r, true);
            Transform o = ui.m_OptionsMenuCanvas.transform;
            Label("OptionsTitle", o, "OPTIONS");
            Transform row = Row("LanguageRow", o);
            Text languageLabel = Label("LanguageLabel", row, "OPTIONS_LANGUAGE");
            ui.m_Language = Text("Language", row);
            // Left passes false and Right passes true. Every arrow pair in the options (language,
            // texts mode, resolution, quality) keeps this pairing.
            Button("LanguageLeft", row, () => ui.Languages(false));
            Button("LanguageRight", row, () => ui.Languages(true));
            row = Row("TextsModeRow", o);
            Text textsModeLabel = Label("TextsModeLabel", row, "OPTIONS_TEXTS_MODE");
            // Only the label's GetLocalizeText is kept, not its Text. Its key starts at the
            // automatic texts mode.
            ui.TextsModeText = Label("TextsMode", row, "CLIPBOARD_TEXTSMODE_AUTOMATIC").GetComponent<GetLocalizeText>();
            Button("TextsModeLeft", row, () => ui.changeTextsMode(false));
            Button("TextsModeRight", row, () => ui.changeTextsMode(true));
            row = Row("FXVolumeRow", o);
            Text fxLabel = Label("FXVolumeLabel", row, "OPTIONS_FX_VOLUME");
            ui.m_SliderVolumeFX = Add<Slider>("FXVolume", row);
            ui.m_SliderVolumeFX.onValueChanged.AddListener(v => ui.changeVolumeFX());
            row = Row("MusicVolumeRow", o);
            Text musicLabel = Label("MusicVolumeLabel", row, "OPTIONS_MUSIC_VOLUME");
            ui.m_SliderMusicVolume = Add<Slider>("MusicVolume", row);
            ui.m_SliderMusicVolume.onValueChanged.AddListener(v => ui.changeVolumeMusic());
            // The order here is texts mode, FX, music, language, which is not the order the rows
            // were built in, where language comes first.
            ui.OptionsText = new[] { textsModeLabel, fxLabel, musicLabel, languageLabel };
            // Windowed, resolution and quality: rows the menu hides on this platform.
            ui.m_ToggleWindowed = Add<Toggle>("Windowed", Row("WindowedRow", o));
            ui.m_ToggleWindowed.onValueChanged.AddListener(v => ui.ActiveDeactiveWindowed());
            row = Row("ResolutionRow", o);
            ui.m_Resolution = Text("Resolution", row);
            Button("ResolutionLeft", row, () => ui.changeResolution(false));
            Button("ResolutionRight", row, () => ui.changeResolution(true));
            row = Row("QualityRow", o);
            ui.QualityText = Label("Quality", row, "").GetComponent<GetLocalizeText>();
            Button("QualityLeft", row, () => ui.changeQuality(false));
            Button("QualityRight", row, () => ui.changeQuality(true));
            row = Row("OptionsButtons", o);
            // The array order is Default, Apply, Cancel, the same order the buttons are added to
            // the row.
            ui.OptionsButtons = new[]
            {
                Localize(Button("Default", row, ui.RestoreDefaultValues), "OPTIONS_DEFAULT"),
                Localize(Button("Apply", row, ui.ApplyChanges), "OPTIONS_APPLY"),
                Localize(Button("Cancel", row, ui.Cancel), "OPTIONS_CANCEL"),
            };

            // The load canvas, active so that it lays out the saved days before the menu hides it.
            ui.m_LoadGameCavnas = LoadCanvas(ui, r);

            // The mode selector (shared by the menu's new game and the load canvas' new branch), and the questions
            ui.ModeSelector = Go("ModeSelector", r, true, false);
            ui.ModeSelector.AddComponent<MoveSelector>().distance = -40f;
            Label("ChooseMode", ui.ModeSelector.transform, "CHOOSE_MODE");
            // Automatic passes true to ChangeMode and Manual passes false. The search includes
            // inactive children because the selector was created inactive.
            ui.KeyAutomatic = Localize(Button("Automatic", ui.ModeSelector.transform, () => ui.ChangeMode(true)), "CHOOSE_MODE_AUTOMATIC").GetComponentInChildren<GetLocalizeText>(true);
            ui.KeyManual = Localize(Button("Manual", ui.ModeSelector.transform, () => ui.ChangeMode(false)), "CHOOSE_MODE_MANUAL").GetComponentInChildren<GetLocalizeText>(true);
            // The load canvas' manager gets this same selector and these same two labels, so both
            // new-game paths drive one object.
            SavedGameSceneManager saved = ui.m_LoadGameCavnas.GetComponent<SavedGameSceneManager>();
            saved.ModeSelector = ui.ModeSelector;
            saved.KeyAutomatic = ui.KeyAutomatic;
            saved.KeyManual = ui.KeyManual;

            // Both questions are created inactive, the same way the root is, so they stay hidden
            // until a handler shows them.
            ui.CorruptData = Go("CorruptData", r, true, false);
            Label("CorruptDataText", ui.CorruptData.transform, "CORRUPT_DATA");
            // The OK button calls CorruptDataPopUp with false.
            PopUp(Localize(Button("CorruptDataOk", ui.CorruptData.transform, () => ui.CorruptDataPopUp(false)), "OK"));

            ui.ExitQuestion = Go("ExitQuestion", r, true, false);
            Label("ExitQuestionText", ui.ExitQuestion.transform, "EXIT_QUESTION");
            PopUp(Localize(Button("ExitYes", ui.ExitQuestion.transform, ui.ExitPopUpYes), "YES"));
            PopUp(Localize(Button("ExitNo", ui.ExitQuestion.transform, ui.ExitPopUpNo), "NO"));

            // Activating the root last wakes every component added above with its fields already
            // assigned.
            root.SetActive(true);
        }

        // The load canvas: the tree of saved days (a row anchor for each branch, a column step), its buttons and questions.
        static GameObject LoadCanvas(MainMenuUI ui, Transform parent)
        {
            GameObject canvas = Go("LoadGameCanvas", parent, true);
            Transform l = canvas.transform;
            // m_MainMenu links the load canvas' manager back to the menu component that built it.
            var saved = canvas.AddComponent<SavedGameSceneManager>();
            saved.m_MainMenu = ui;
            Label("LoadTitle", l, "LOAD_GAME");
            saved.Row = Go("Rows", l, true);
            // There is one anchor for each ramification, 100 units apart from the top: Row0 at y
            // 200, Row1 at 100, Row2 at 0, and so on for i up to MAX_RAMIFICATIONS - 1.
            for (int i = 0; i < SaveLoadData.MAX_RAMIFICATIONS; i++) Place(Go("Row" + i, saved.Row.transform, true), 0, 200 - 100 * i);
            saved.AuxRow = Place(Go("AuxRow", l, true), 150, 0);
            saved.SavedGamesTree = Go("SavedGamesTree", l, true);
            // The tree starts at x -375, and the Left and Right buttons below call MoveSavedTree
            // on it with false and true.
            saved.SavedGamesTreeRectTransform = Place(saved.SavedGamesTree, -375, 0);
            saved.SavedGamePrefab = DayPrefab();
            saved.Left = Button("Left", l, () => saved.MoveSavedTree(false));
            saved.Right = Button("Right", l, () => saved.MoveSavedTree(true));
            // Back uses ui.Cancel, the same handler as the options' Cancel button.
            saved.Back = Localize(Button("Back", l, ui.Cancel), "BACK");
            saved.NewGame = Localize(Button("NewGame", l, saved.CreateNewGame), "NEW_GAME");
            saved.Delete = Localize(Button("Delete", l, saved.DeleteMode), "DELETE");
            saved.Arrow = Go("Arrow", l, true);
            saved.Arrow.AddComponent<ArrowChoseDay>();
            Animator(Go("ArrowImage", saved.Arrow.transform, true), "Idle");

            saved.LoadQuestion = Go("LoadQuestion", l, true);
            Label("LoadQuestionText", saved.LoadQuestion.transform, "LOAD_QUESTION");
            saved.LoadText = Text("LoadQuestionDay", saved.LoadQuestion.transform);
            saved.YesLoad = PopUp(Localize(Button("YesLoad", saved.LoadQuestion.transform), "YES"));
            PopUp(Localize(Button("NoLoad", saved.LoadQuestion.transform, saved.NOLoad), "NO"));
            saved.DeleteQuestion = Go("DeleteQuestion", l, true);
            Label("DeleteQuestionText", saved.DeleteQuestion.transform, "DELETE_QUESTION");
            saved.YesDelete = PopUp(Localize(Button("YesDelete", saved.DeleteQuestion.transform), "YES"));
            PopUp(Localize(Button("NoDelete", saved.DeleteQuestion.transform, saved.NODelete), "NO"));
            // The branch-limit dialogue is stored as ConfirmDialogue, and its OK button calls
            // ConfirmClick.
            saved.ConfirmDialogue = Go("BranchLimit", l, true);
            Label("BranchLimitText", saved.ConfirmDialogue.transform, "BRANCH_LIMIT");
            PopUp(Localize(Button("BranchLimitOk", saved.ConfirmDialogue.transform, saved.ConfirmClick), "OK"));
            return canvas;
        }

        // A saved day's button: its "Day" label first, the pushpins, the ropes to the day before and after, the delete mark.
        static GameObject DayPrefab()
        {
            GameObject day = Prefab("Day", true);
            // The image is added before the button so it can become the button's targetGraphic.
            // The button's state changes then show on the day's own image.
            Image image = day.AddComponent<Image>();
            day.AddComponent<Button>().targetGraphic = image;
            Label("DayText", day.transform, "DAY");
            var d = day.AddComponent<DaySavedGame>();
            d.m_PushpinSprite = Sprite("Pushpin");
            d.m_PushpinLeft = Image("PushpinLeft", day.transform);
            d.m_PushpinRight = Image("PushpinRight", day.transform);
            d.PaperMill = Image("PaperMill", day.transform);
            // PaperMill starts disabled, while both pushpins are created enabled.
            d.PaperMill.enabled = false;
            // There is one rope to a parent for each possible branch but one, all created
            // inactive. For example, with MAX_RAMIFICATIONS of 4 there would be RopeToParent0 to
            // RopeToParent2.
            d.RopeToParent = Many(SaveLoadData.MAX_RAMIFICATIONS - 1, i => Go("RopeToParent" + i, day.transform, true, false));
            d.RopeToNext = Go("RopeToNext", day.transform, true, false);
            // DayButtonName is added last. Its Start reads DaySavedGame.SaveData, so that value
            // must be set before the day's first frame.
            day.AddComponent<DayButtonName>();
            return day;
        }

        // The debug panel's row for one event: its name, the decision (good, bad, none) and the action.
        static GameObject EventSelector()
        {
            GameObject selector = Prefab("EventSelector", true);
            var c = selector.AddComponent<ContainerDataMainMenu>();
            c.m_InputField = Field("EventName", selector.transform);
            c.m_DropdownDecision = Add<Dropdown>("Decision", selector.transform);
            // The dropdown indices are 0 for GOOD, 1 for BAD and 2 for NULL, in this order.
            c.m_DropdownDecision.AddOptions(new System.Collections.Generic.List<string> { "GOOD", "BAD", "NULL" });
            c.m_DropdownAction = Add<Dropdown>("Action", selector.transform);
            // The action options are the enum's names in declaration order, so a dropdown index is
            // that name's position in the array GetNames returns.
            c.m_DropdownAction.AddOptions(Enum.GetNames(typeof(CustomerState.Action)).ToList());
            // These local functions are static and capture nothing. Each ignores its value and
            // takes the component as its first parameter, which is what lets Bound close a
            // delegate over that component.
            static void Name(ContainerDataMainMenu x, string s) { x.changeString(); }
            static void Decision(ContainerDataMainMenu x, int v) { x.changeDecision(); }
            static void Action(ContainerDataMainMenu x, int v) { x.changeAction(); }
            c.m_InputField.onEndEdit.AddListener(Bound<string>(c, Name));
            c.m_DropdownDecision.onValueChanged.AddListener(Bound<int>(c, Decision));
            c.m_DropdownAction.onValueChanged.AddListener(Bound<int>(c, Action));
            return selector;
        }

        // A listener bound to the component itself, as the editor's persistent call is, so that a copy of the prefab calls its copy.
        static UnityAction<T> Bound<T>(ContainerDataMainMenu target, Action<ContainerDataMainMenu, T> call)
        {
            // CreateDelegate closes the static method over its first parameter, so the delegate's
            // Target is the component itself. call must be a static method like the ones above: a
            // capturing lambda's Method belongs to a closure class and would not bind to a
            // ContainerDataMainMenu target.
            return (UnityAction<T>)Delegate.CreateDelegate(typeof(UnityAction<T>), target, call.Method);
        }

        static Button MenuButton(string name, Transform parent, string key, float y, UnityAction onClick)
        {
            // The button is localized first, then placed at x 0 and the given y.
            Button b = Localize(Button(name, parent, onClick), key);
            Place(b.gameObject, 0, y);
            return b;
        }

        // A question's button, scaled up for the touch screen.
        static Button PopUp(Button b)
        {
            // PopUp returns the same button, so it can wrap a call whose result is stored, as with
            // YesLoad and YesDelete.
            b.gameObject.AddComponent<ButtonPopUp>();
            return b;
        }

        static InputField Field(string name, Transform parent)
        {
            InputField f = Add<InputField>(name, parent);
            // The child text is named after the field plus "Text" and is set as the field's
            // textComponent, where typed text is shown.
            f.textComponent = Text(name + "Text", f.transform);
            return f;
        }

        static Transform Row(string name, Transform parent) { return Go(name, parent, true).transform; }

        // Names a saved day's button after the day it shows and its branch ("Day3-1"), so that a typed click can choose it.
        sealed class DayButtonName : MonoBehaviour
        {
            /// <summary>
            /// The name is set in Start, after the component that creates the day has had the
            /// chance to assign SaveData.
            /// </summary>
            void Start()
            {
                SessionStatData day = GetComponent<DaySavedGame>().SaveData;
                // branch is the index of the first saved-day list that contains this day, or -1 if
                // none does.
                int branch = Array.FindIndex(MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays, b => b.Contains(day));
                // For example, DayID 1 in branch index 0 gives "Day3-1". A day found in no branch
                // gets the suffix 0, as in "Day3-0".
                name = "Day" + (day.Day.DayID + 2) + "-" + (branch + 1);
            }
        }
    }
}
