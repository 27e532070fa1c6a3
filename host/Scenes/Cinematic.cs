// CINEMATIC: the cinematics between days, the game-over talks and the epilogues (CinematicManager): a place
// prefab for each CinematicManager.Places, a character prefab for each CinematicManager.Characters, the
// selectors of two and three options, the timer, the evidences, the note, the letter, skip and pause.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;
using Who = CinematicManager.Characters;

namespace Host
{
    public static partial class Scenes
    {
        // The bubbles of a place, by the position CinematicManager gives each character.
        static readonly string[] Bubbles = { "Warren", "Harry", "Other1", "Other2", "Other3", "Donnie", "Vinnie" };

        public static void CINEMATIC()
        {
            CinematicManager cinematic = Add<CinematicManager>("CinematicManager");
            cinematic.m_CinematicContainersPrefabs = Many((int)CinematicManager.Places.DOOR_CAR + 1, i => CinematicPlace((CinematicManager.Places)i));
            cinematic.m_CharactersPrefabs = Many((int)Who.COUNT, i => Character((Who)i));

            Transform ui = Add<Canvas>("CinematicCanvas").transform;
            cinematic.m_Selector2 = Options("Selector2", ui, 2, cinematic.Selection);
            cinematic.m_Selector3 = Options("Selector3", ui, 3, cinematic.Selection);
            cinematic.m_Timer = Options("Timer", ui, 2, n => cinematic.SelectionTimer(n == 1));
            cinematic.m_TimeBar = Image("TimeBar", cinematic.m_Timer.transform);
            cinematic.m_SelectorEvidence = Many(5, i => Button("Evidence" + (i + 1), ui, () => cinematic.SelectionEvidence(i + 1)).gameObject);
            cinematic.m_FinalizeButton = Button("SkipButton", ui, cinematic.ButtonFinalize);
            cinematic.ButtonPauseMobile = Button("PauseMenuButton", ui, cinematic.ChangePauseState);
            cinematic.m_Note = Paper("Note", cinematic);
            cinematic.m_Letter = Paper("Letter", cinematic);

            cinematic.canvasPause = Add<Canvas>("PauseCanvas");
            Transform pause = cinematic.canvasPause.transform;
            cinematic.ButtonsPause = new[] { (RectTransform)Button("ResumeButton", pause, cinematic.ChangePauseState).transform, (RectTransform)Button("MainMenuButton", pause, cinematic.ReturnToMainMenu).transform };
            cinematic.ConfirmDialogue = Go("ConfirmDialogue", pause, true);
            Label("QuitQuestion", cinematic.ConfirmDialogue.transform, "CLIPBOARD_EXIT_QUESTION");
            Button("YesButton", cinematic.ConfirmDialogue.transform, cinematic.ConfirmYes);
            Button("NoButton", cinematic.ConfirmDialogue.transform, cinematic.ConfirmNo);
            cinematic.ConfirmDialogue.SetActive(false);
            cinematic.canvasPause.gameObject.SetActive(false);
        }

        // A place: where each character stands and a bubble, with its text, for each position.
        static GameObject CinematicPlace(CinematicManager.Places place)
        {
            GameObject go = Prefab(place.ToString());
            CinematicContainer container = go.AddComponent<CinematicContainer>();
            container.m_PositionWarren = Go("PositionWarren", go.transform).transform;
            container.m_PositionHarry = Go("PositionHarry", go.transform).transform;
            container.m_PositionDonnie = Go("PositionDonnie", go.transform).transform;
            container.m_PositionVinnie = Go("PositionVinnie", go.transform).transform;
            container.m_PositionOthers = Many(3, i => Go("PositionOther" + (i + 1), go.transform).transform);
            Transform canvas = Add<Canvas>("Bubbles", go.transform).transform;
            container.m_ImagesDialogue = Many(Bubbles.Length, i => Image(Bubbles[i] + "Bubble", canvas));
            container.m_TextDialogue = Many(Bubbles.Length, i => Text(Bubbles[i] + "Text", container.m_ImagesDialogue[i].transform));
            foreach (Text text in container.m_TextDialogue) text.gameObject.AddComponent<ContentSizeFitter>();
            return go;
        }

        // A character: its body's animator, with the moves the cinematics ask of it, and its lips'.
        static GameObject Character(Who who)
        {
            GameObject go = Prefab(who.ToString());
            Animator body = Animator(go, "Idle");
            foreach (string move in Moves(who))
            {
                string state = char.ToUpper(move[0]) + move.Substring(1);
                body.runtimeAnimatorController.m_Transitions.Add(On(move, state));
                if (!Held(who, move)) State(body, state, 1f, "Idle");
            }
            Animator(Go("Lips", go.transform), "Closed", On("speak", "Speak"), On("speak", "Closed", 0));
            return go;
        }

        static string[] Moves(Who who)
        {
            switch (who)
            {
                case Who.WARREN: return new[] { "receive" };
                case Who.WARREN_SIT: return new[] { "evidence", "bruise" };
                case Who.HARRY: case Who.GOON1: return new[] { "shoot" };
                case Who.VINNIE_SIT: return new[] { "shootWarren", "sendGun" };
                case Who.LIZ_PARK: return new[] { "sendPhone" };
                case Who.TORRES_PARK: return new[] { "evidence" };
                case Who.TORRES_SIT: return new[] { "sendNote", "read" };
                case Who.CUSTOMER: return new[] { "dead" };
                case Who.VICTIM: return new[] { "tortured", "dead" };
                case Who.GOON2: return new[] { "checkMoney" };
                case Who.GOON3: return new[] { "sling" };
                default: return new string[0];
            }
        }

        // The moves set as a bool, that stay; the others are triggers, played once.
        static bool Held(Who who, string move)
        {
            return move == "bruise" || move == "dead" || move == "tortured" || move == "checkMoney" || move == "sling" || who == Who.HARRY;
        }

        // A group of option buttons Option1..n, each choosing its number.
        static GameObject Options(string name, Transform parent, int count, System.Action<int> choose)
        {
            GameObject go = Go(name, parent, true);
            for (int i = 1; i <= count; i++)
            {
                int n = i;
                Button("Option" + n, go.transform, () => choose(n));
            }
            return go;
        }

        // The note Torres hands over, or the letter: shown until its button goes on.
        static Canvas Paper(string name, CinematicManager cinematic)
        {
            Canvas paper = Add<Canvas>(name);
            Image(name + "Image", paper.transform);
            Button(name + "ContinueButton", paper.transform, cinematic.ContinueButtonNote);
            return paper;
        }
    }
}
