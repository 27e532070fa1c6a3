// The cinematics between days and the game-over path, entered the way the game does in code.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Scene = LoadManager.eScene;

namespace Tests
{
    /// <summary>
    /// Each test enters a cinematic the way LoadManager and LevelManager do in code. It then
    /// presses the advance button, clicks named buttons and runs frames until a line appears on the
    /// printed screen or a scene becomes current. The tests cover line-by-line progress, skipping
    /// and pausing. They also cover choices written to the session timeline, the routes
    /// LoadManager.Load picks from earlier choices, and the game-over and ending paths.
    /// </summary>
    public class CinematicTests
    {
        [Fact]
        public void ADayStartsWithItsCinematicLineByLineThenTheDay()
        {
            Game game = Boot();
            StartDay(0);

            // The expected string carries the text object's name ahead of the line, so it pins
            // which speaker's text holds it.
            Assert.True(Shows(game, "HarryText: From tonight you run the club's door."));
            // Boot set the manual text mode, so five seconds without input leave the line on
            // screen.
            game.Run(5);
            Assert.Contains("From tonight you run the club's door.", game.Screen());
            Next(game);
            Assert.True(Shows(game, "WarrenText: Got it, boss."));
            // Once advanced, the earlier line is gone rather than kept beside the new one.
            Assert.DoesNotContain("From tonight", game.Screen());
            Next(game);
            Assert.True(Shows(game, "HarryText: Keep trouble out and the club full."));
            Next(game);
            // The press after the last line leaves the cinematic for the day itself.
            Assert.True(Goes(game, Scene.INGAME));
        }

        [Fact]
        public void AnEndCinematicLeadsToTheSummary()
        {
            // EVENT_44 is recorded as chosen well, and EndDay sets CinematicToSummary, so this
            // cinematic ends in SUMMARY, not INGAME.
            Game game = Boot("EVENT_44");
            EndDay(17);

            Assert.True(Shows(game, "HarryText: One of Vinnie's men was taken tonight."));
            Next(game);
            Assert.True(Shows(game, "Not at my door."));
            Next(game);
            Assert.True(Shows(game, "Other1Text: I was scared for you tonight."));
            Next(game);
            Assert.True(Shows(game, "I'm fine. Go home, Liz."));
            Next(game);
            Assert.True(Goes(game, Scene.SUMMARY));
        }

        [Fact]
        public void SkipEndsTheCinematic()
        {
            Game game = Boot();
            StartDay(0);
            Assert.True(Shows(game, "From tonight you run the club's door."));

            Assert.True(game.Click("SkipButton"));
            // Skip must reach INGAME within RunUntil's limit of 3, far less than the lines would
            // take one by one.
            Assert.True(game.RunUntil(() => Load.CurrentScene == Scene.INGAME, 3));
        }

        [Fact]
        public void PauseHoldsTheCinematicUntilResumedOrQuitToTheMainMenu()
        {
            Game game = Boot();
            StartDay(0);
            Assert.True(Shows(game, "From tonight you run the club's door."));

            game.Press("Escape");
            // A click while paused must not advance the line, which the unchanged screen below
            // confirms.
            game.Press("Mouse0");
            game.Run(3);
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("From tonight you run the club's door.", game.Screen());
            Assert.True(game.Click("ResumeButton"));
            Next(game);
            Assert.True(Shows(game, "Got it, boss."));

            game.Press("Escape");
            Assert.True(game.Click("MainMenuButton"));
            // Leaving for the main menu first asks for confirmation; only YesButton goes on.
            Assert.Contains("QuitQuestion: Quit to the main menu? Tonight will be lost.", game.Screen());
            Assert.True(game.Click("YesButton"));
            Assert.True(Goes(game, Scene.MAIN_MENU));
            // Quitting from the pause restores the time scale that the pause had set to 0.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AChoiceOfThreeTakesThePathChosen()
        {
            Game game = Boot();
            StartDay(5);
            Assert.True(Shows(game, "Vinnie wants his people inside tonight."));
            Next(game);

            // Day 5 offers three options, and the third leads to its own reply.
            Assert.True(Shows(game, "Option3Text: Get lost."));
            Choose(game, "Option3");
            Assert.True(Shows(game, "Other1Text: You'll regret it."));
        }

        [Fact]
        public void TheChoiceToWorkWithTorresGoesOnTheTimeline()
        {
            Game game = Boot();
            StartDay(14);
            Assert.True(Shows(game, "I'm Detective Torres. I know who comes to your door."));
            Next(game);

            Choose(game, "Option2");
            Assert.True(Shows(game, "You see more than IDs."));
            Next(game);
            Assert.True(Shows(game, "Option2Text: I'll work with you."));
            Choose(game, "Option2");
            // The second choice of the talk is recorded under CINEMATIC_14 and also sets
            // SaveLoadData's Torres flag.
            Assert.Equal(LevelManager.eChoice.GOOD, Recorded("CINEMATIC_14"));
            Assert.True(MonoSingleton<SaveLoadData>.Instance.Torres);
            Assert.True(Shows(game, "Good. I'll be in touch."));
            Next(game);
            Assert.True(Goes(game, Scene.INGAME));
        }

        // LoadManager.Load's routes: a cinematic plays only when the story earned it.
        [Theory]
        [InlineData(14, "END", "EVENT_44", Scene.CINEMATIC)]
        [InlineData(18, "START", "EVENT_44", Scene.CINEMATIC)]
        [InlineData(18, "START", "", Scene.INGAME)]
        [InlineData(18, "PLAYED", "", Scene.TORTURE)]
        [InlineData(22, "START", "CINEMATIC_15", Scene.CINEMATIC)]
        [InlineData(22, "START", "", Scene.INGAME)]
        [InlineData(26, "START", "EVENT_101", Scene.CINEMATIC)]
        [InlineData(26, "START", "", Scene.INGAME)]
        [InlineData(27, "SUMMARY", "", Scene.CINEMATIC)]
        public void TheStoryDecidesWhichCinematicsPlay(int level, string asked, string earlier, Scene goes)
        {
            // Split drops empty entries, so "" boots with no earlier events and "EVENT_44" with
            // one.
            Game game = Boot(earlier.Split(',', System.StringSplitOptions.RemoveEmptyEntries));
            switch (asked)
            {
                case "START": StartDay(level); break;
                case "END": EndDay(level); break;
                // PLAYED plays the day's start cinematic through to INGAME before ending it. At
                // level 18 with no earlier events, that end goes to TORTURE.
                case "PLAYED":
                    StartDay(level);
                    Assert.True(Goes(game, Scene.INGAME));
                    EndDay(level);
                    break;
                // SUMMARY loads level 27 and goes straight to the summary. The row expects
                // CINEMATIC to be current after three seconds.
                case "SUMMARY":
                    Level(level);
                    Load.GoToScene(Scene.SUMMARY);
                    break;
            }

            // Three seconds of frames let the queued scene load run before the scene is compared.
            game.Run(3);
            Assert.Equal(goes, Load.CurrentScene);
        }

        [Fact]
        public void WithoutTheLizCinematicTheDay14ChoiceIsRecordedAsRefused()
        {
            Game game = Boot();
            EndDay(14);

            // With no earlier CINEMATIC_14, the day 14 end skips the Liz talk. It goes straight to
            // the summary, yet still records CINEMATIC_15 as BAD.
            Assert.True(Goes(game, Scene.SUMMARY));
            Assert.Equal(LevelManager.eChoice.BAD, Recorded("CINEMATIC_15"));
        }

        [Fact]
        public void TheTimedChoiceRecordsTheMicrophone()
        {
            Game game = Boot("CINEMATIC_14", "EVENT_101");
            StartDay(26);
            Assert.True(Shows(game, "Take this letter. Read it and keep quiet."));
            Next(game);
            // The letter must be closed with its own button before the talk goes on.
            Choose(game, "LetterContinueButton");
            Assert.True(Shows(game, "I won't say a word."));
            Next(game);

            Assert.True(Shows(game, "Option1Text: Switch the microphone on"));
            // The option is clicked at once here, and the first option records MICROPHONE as GOOD.
            Choose(game, "Option1");
            Assert.Equal(LevelManager.eChoice.GOOD, Recorded("MICROPHONE"));
            Assert.True(Shows(game, "Now go back to your door."));
        }

        [Fact]
        public void TheEvidencesGoToTorresOnlyWhenWarrenWorksWithHim()
        {
            Game game = Boot();
            StartDay(25);
            Assert.True(Shows(game, "We have nothing to talk about."));
            Next(game);
            // Without CINEMATIC_14 and EVENT_86, day 25 is one refusal and then the day.
            Assert.True(Goes(game, Scene.INGAME));

            // A second Boot starts the same day with both events recorded, which opens the
            // evidence talk.
            game = Boot("CINEMATIC_14", "EVENT_86");
            StartDay(25);
            Assert.True(Shows(game, "I need evidence against Vinnie."));
            Next(game);
            Choose(game, "Evidence3");
            Assert.True(Shows(game, "With this we have him."));
            Assert.Equal(LevelManager.eChoice.GOOD, Recorded("RECORDING"));
            Next(game);
            Assert.True(Shows(game, "Evidence1Text: Nothing else."));
            // Evidence already handed over is no longer offered, so only the remaining ones can be
            // chosen.
            Assert.DoesNotContain("Evidence3", game.Screen());
            Choose(game, "Evidence1");
            Assert.True(Shows(game, "Keep your eyes open."));
            Next(game);
            Assert.True(Shows(game, "Vinnie wants to see you tomorrow."));
        }

        [Fact]
        public void AGameOverPlaysItsTalkThenTheGameOverScreenThenTheMainMenu()
        {
            Game game = Boot();
            Level(14);
            // GameOver set before the scene change picks the game-over talk instead of the day's
            // cinematic.
            Load.GameOver = CinematicManager.eGameOver.GET_HIT_ARMED;
            Load.GoToScene(Scene.CINEMATIC);

            Assert.True(Shows(game, "DonnieText: Warren was shot at the door."));
            Next(game);
            Assert.True(Shows(game, "HarryText: Poor devil. We close tonight."));
            Next(game);
            Assert.True(Goes(game, Scene.GAME_OVER));
            Assert.True(Shows(game, "Game over"));
            Next(game);
            Assert.True(Goes(game, Scene.MAIN_MENU));
            // Reaching the main menu clears GameOver back to NONE.
            Assert.Equal(CinematicManager.eGameOver.NONE, Load.GameOver);
        }

        [Fact]
        public void UnpaidRentEndsTheGameAtTheNextDay()
        {
            Game game = Boot();
            Level(14);
            Load.GameOver = CinematicManager.eGameOver.RENT;
            // With GameOver set to RENT, asking for the next day plays the eviction talk instead
            // of day 15.
            MonoSingleton<LevelManager>.Instance.NextDay();

            Assert.True(Shows(game, "HarryText: They threw you out of your flat?"));
        }

        [Fact]
        public void TheLastDayLeadsToTheWarehouseAndAnEndingToItsEpilogue()
        {
            Game game = Boot();
            StartDay(32);
            Assert.True(Shows(game, "Get in the car. The boss is waiting at the warehouse."));
            Next(game);
            Next(game);
            Next(game);
            Assert.True(Goes(game, Scene.WAREHOUSE));

            game = Boot();
            Level(32);
            // Final is set before the cinematic starts, so the ending talk plays and leads to
            // EPILOGUE.
            Load.Final = 6;
            Load.GoToScene(Scene.CINEMATIC);
            Assert.True(Shows(game, "You made it out."));
            Next(game);
            Next(game);
            Next(game);
            Assert.True(Goes(game, Scene.EPILOGUE));
            Assert.True(Shows(game, "Vinnie still runs the club."));
        }

        static LoadManager Load { get { return MonoSingleton<LoadManager>.Instance; } }

        // The game booted, its lines waiting for the player, with these story events chosen well on an earlier day.
        static Game Boot(params string[] earlier)
        {
            Game game = Start.Boot();
            // Manual text mode keeps each line until the advance button is pressed, which the
            // line-by-line checks rely on.
            MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex = (int)DialogueManager.eTextModes.MANUAL;
            var day = new SessionStatData();
            // Every earlier event is recorded as GOOD in one day that is appended even when the
            // list is empty.
            day.TimeLineEvents.AddRange(earlier.Select(e => new TimeLine { EventName = e, Choice = LevelManager.eChoice.GOOD }));
            MonoSingleton<SaveLoadData>.Instance.CurrentTimeLine.Add(day);
            return game;
        }

        static void Level(int level)
        {
            MonoSingleton<LevelManager>.Instance.LevelToLoad = level;
            // LoadValues reads LevelToLoad, so the level must be set first.
            MonoSingleton<LevelManager>.Instance.LoadValues();
        }

        // A day starts as SaveLoadData.NextDay starts it; it ends as LevelManager.EndDay asks for its cinematic.
        static void StartDay(int level)
        {
            Level(level);
            Load.StartDay();
        }

        static void EndDay(int level)
        {
            Level(level);
            // With CinematicToSummary set, the cinematic ends in SUMMARY, as the end-of-day tests
            // check.
            Load.CinematicToSummary = true;
            Load.GoToScene(Scene.CINEMATIC);
        }

        // A line shows (and has finished typing: a click before that only completes it).
        static bool Shows(Game game, string text)
        {
            bool shown = game.RunUntil(() => game.Screen().Contains(text), 30);
            // The half second runs even when the text never showed, and the result still reports
            // the failure.
            game.Run(0.5f);
            return shown;
        }

        /// <summary>
        /// Goes gives a scene change a limit of 10 in RunUntil.
        /// </summary>
        static bool Goes(Game game, Scene scene) { return game.RunUntil(() => Load.CurrentScene == scene, 10); }

        static void Next(Game game)
        {
            // The Xbox A button is the advance input. The second that follows lets the next line
            // start before the caller checks it.
            game.Press("A_Button_Xbox");
            game.Run(1);
        }

        /// <summary>
        /// Click is retried until it succeeds, because a button may appear only after its line.
        /// Failure fails the test here rather than at the caller.
        /// </summary>
        static void Choose(Game game, string button) { Assert.True(game.RunUntil(() => game.Click(button), 10)); }

        static LevelManager.eChoice? Recorded(string name)
        {
            // LastOrDefault returns the latest record of that name, or null when none was made,
            // which then fails an equality check against GOOD or BAD.
            return MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.LastOrDefault(t => t.EventName == name)?.Choice;
        }
    }
}
