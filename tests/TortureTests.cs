// The torture after day 19 and the police line-up of day 22, entered as the game enters them and played
// through the start's input: what each records on the timeline, the trophy it reports, the next scene.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TortureTests
    {
        /// <summary>
        /// Boots a fresh game and loads the level's values before going to the scene, so the scene
        /// is entered as the game enters it, with no day played before.
        /// </summary>
        static Game Enter(int level, LoadManager.eScene scene)
        {
            Game game = Start.Boot();
            MonoSingleton<LevelManager>.Instance.LevelToLoad = level;
            MonoSingleton<LevelManager>.Instance.LoadValues();
            MonoSingleton<LoadManager>.Instance.GoToScene(scene);
            return game;
        }

        // Runs until the speakers have had their say: the skip button has come and gone.
        static void Talked(Game game)
        {
            // A shock only counts once the talk is over: first the skip button must show, then go,
            // each within 30 seconds.
            Assert.True(game.RunUntil(() => game.Screen().Contains("[SkipButton]"), 30));
            Assert.True(game.RunUntil(() => !game.Screen().Contains("[SkipButton]"), 30));
        }

        static void Shock(Game game, float seconds)
        {
            Talked(game);
            // The length of the hold on the pad is the shock's damage; shocks of 1, 3 and 2
            // seconds add up to six.
            Assert.True(game.Hold("Pad", seconds));
        }

        static bool Says(Game game, string text) { return game.RunUntil(() => game.Screen().Contains(text), 10); }

        static bool Summary(Game game) { return game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.SUMMARY, 30); }

        /// <summary>
        /// SingleOrDefault gives null when no entry matches and throws if more than one does, so
        /// each event must be recorded at most once.
        /// </summary>
        static TimeLine Recorded(System.Func<TimeLine, bool> which) { return MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.SingleOrDefault(which); }

        /// <summary>
        /// Indexes the trophy manager's IDs by the trophy's enum value and looks for that ID among
        /// the reports.
        /// </summary>
        static bool Reported(TrophyManager.eTrophy trophy) { return Social.Reported.Any(r => r.id == MonoSingleton<TrophyManager>.Instance.androidID[(int)trophy]); }

        [Fact]
        public void ShocksThatAddUpToSixMakeTheMoleConfess()
        {
            Game game = Enter(18, LoadManager.eScene.TORTURE);

            Shock(game, 1f);
            Shock(game, 3f);
            Assert.True(Says(game, "He is about to break."));
            Shock(game, 2f);

            Assert.True(Says(game, "All right! I talked to the police!"));
            Assert.True(Summary(game));
            Assert.Equal(LevelManager.eChoice.GOOD, Recorded(t => t.EventName == "TORTURE").Choice);
            Assert.True(Reported(TrophyManager.eTrophy.CONFESS));
        }

        [Theory]
        [InlineData(1f, 3, LevelManager.eChoice.NULL)]
        [InlineData(5f, 1, LevelManager.eChoice.BAD)]
        public void TooLittleDamageFailsAndTooMuchKills(float seconds, int shocks, LevelManager.eChoice choice)
        {
            Game game = Enter(18, LoadManager.eScene.TORTURE);

            // Three one-second shocks leave the choice NULL with no trophy; a single five-second
            // shock gives BAD and KILL_THE_MOLE. Neither case reports CONFESS.
            for (int i = 0; i < shocks; i++) Shock(game, seconds);

            Assert.True(Summary(game));
            Assert.Equal(choice, Recorded(t => t.EventName == "TORTURE").Choice);
            Assert.Equal(choice == LevelManager.eChoice.BAD, Reported(TrophyManager.eTrophy.KILL_THE_MOLE));
            Assert.False(Reported(TrophyManager.eTrophy.CONFESS));
        }

        // -1: Warren points at no one.
        [Theory]
        [InlineData(4)]
        [InlineData(3)]
        [InlineData(-1)]
        public void TheLineupRecordsWhomWarrenPointsAt(int suspect)
        {
            Game game = Enter(22, LoadManager.eScene.POLICE_LINEUP);

            // The click is retried each step until the button takes it, for up to 30 seconds.
            Assert.True(game.RunUntil(() => game.Click(suspect < 0 ? "NoButton" : "YesButton"), 30));
            // The suspect's own scriptable, or null when Warren points at no one, to be compared
            // with the one recorded.
            ScriptableObjectCustomer picked = suspect < 0 ? null : MonoSingleton<PoliceLineupManager>.Instance.m_Scriptables[suspect];
            if (suspect >= 0)
            {
                Assert.True(Says(game, "Which one?"));
                // Keeps pointing at the suspect's button until a MEDIATE entry is on the timeline.
                Assert.True(game.RunUntil(() => game.Point("Suspect" + suspect) && Recorded(t => t.Action == CustomerState.Action.MEDIATE) != null, 10));
            }

            Assert.True(Summary(game));
            TimeLine pick = Recorded(t => t.Action == CustomerState.Action.MEDIATE);
            // With no pick, both sides are null; otherwise the customer loaded by the entry's name
            // must be that same scriptable.
            Assert.Same(picked, pick == null ? null : MonoSingleton<LoadManager>.Instance.LoadCustomer(pick.EventName));
            // Only suspect 3 gives REVENGE a GOOD choice and the BASTARD trophy, and only pointing
            // at no one reports HONEST; suspect 4 gives neither.
            Assert.Equal(suspect == 3, Recorded(t => t.EventName == "REVENGE")?.Choice == LevelManager.eChoice.GOOD);
            Assert.Equal(suspect == 3, Reported(TrophyManager.eTrophy.BASTARD));
            Assert.Equal(suspect < 0, Reported(TrophyManager.eTrophy.HONEST));
        }
    }
}
