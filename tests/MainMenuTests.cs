/*
 * Boots the game with Start.Boot, either fresh or pointed at a folder that holds a
 * binary-serialized SavedGame, then drives the main menu by clicking named objects and running
 * frames. Assertions check the lines of game.Screen(), where the tests expect text as "Name: text"
 * and buttons as "[Name]", as well as the singleton managers. The helper Saved builds the save
 * folder that a test boots from, and Read deserializes the file the game wrote afterwards. Save
 * and Level look up MonoSingleton.Instance on every access instead of caching it, so each use
 * reads whatever instance exists at that moment.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MainMenuTests
    {
        static SaveLoadData Save { get { return MonoSingleton<SaveLoadData>.Instance; } }
        static LevelManager Level { get { return MonoSingleton<LevelManager>.Instance; } }

        [Fact]
        public void TheStartShowsTheMainMenuWithNewGameOrWithContinueInTheSavedLanguage()
        {
            Game game = Start.Boot();
            Assert.Equal("MAIN_MENU", game.Scene);
            Assert.Contains("PlayText: New game", game.Screen());
            Assert.DoesNotContain("[Load]", game.Screen());

            // A save with one day, (0,0), which is also the current day, turns the Play label into
            // Spanish "Continuar" and adds the Load button.
            game = Start.Boot(Saved(LanguageManager.Language.SPA, (0, 0)));
            Assert.Contains("PlayText: Continuar", game.Screen());
            Assert.Contains("[Load]", game.Screen());
        }

        [Fact]
        public void NewGameAsksHowTextsGoOnThenStartsDayZero()
        {
            Game game = Start.Boot();
            game.Click("Play");
            Assert.Contains("ManualText: Manual: tap to go to the next text.", game.Screen());

            game.Click("Manual");
            // Choosing a text mode loads the cinematic scene; RunUntil returns false if the
            // predicate stays false within its limit of 5.
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.CINEMATIC, 5));
            Assert.Equal(0, Level.LevelToLoad);
            Assert.Equal(0, Level.CurrentLevel.m_DayID);
            Assert.Equal((int)DialogueManager.eTextModes.MANUAL, Save.SavedGame.Options.m_TextModeIndex);
        }

        [Fact]
        public void ContinueStartsTheDayAfterTheCurrentSavedDayWithItsTimeline()
        {
            // Saved gives day 0 ID 0 and day 1 ID 1, and day 1 is current.
            Game game = Start.Boot(Saved(LanguageManager.Language.ENG, (0, 0), (0, 1)));
            game.Click("Play");

            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.INGAME, 5));
            // Continuing from saved day 1 starts day 2; its money of 200 is the 100 * (1 + 1) that
            // Saved stored for day 1.
            Assert.Equal(2, Level.CurrentLevel.m_DayID);
            Assert.Equal(new[] { 0, 1 }, Save.CurrentTimeLine.Select(d => d.ID));
            Assert.Equal(200, MonoSingleton<StatManager>.Instance.SessionStats.Day.Money);
        }

        [Fact]
        public void LoadingAnEarlierDayOfALongTreeStartsTheDayAfterIt()
        {
            // Eight days, 0 to 7, on branch 0, with day 7 current; the load list opens with Left
            // but no Right, so the earlier days sit behind Left.
            Game game = Start.Boot(Saved(LanguageManager.Language.ENG, Enumerable.Range(0, 8).Select(d => (0, d)).ToArray()));
            game.Click("Load");
            game.Run(1);
            Assert.Contains("[Left]", game.Screen());
            Assert.DoesNotContain("[Right]", game.Screen());
            game.Click("Left");
            Assert.Contains("[Right]", game.Screen());

            game.Click("Day2-1");
            // Money 100 and 1 January are the values Saved gives only to day 0 (100 * (0 + 1), 1 +
            // 0), so "Day2-1" is the saved day 0.
            Assert.Contains("LoadQuestionDay: Work day 2 / Money 100 $ /  / 1 January 2020", game.Screen());
            game.Click("YesLoad");
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.INGAME, 5));
            // Loading day 0 (ID 0) starts day 1, and the timeline is cut back to that single day.
            Assert.Equal(1, Level.CurrentLevel.m_DayID);
            Assert.Equal(0, Save.CurrentSessionDataID);
            Assert.Equal(new[] { 0 }, Save.CurrentTimeLine.Select(d => d.ID));
        }

        [Fact]
        public void ANewBranchWithEveryBranchTakenShowsTheBranchLimit()
        {
            // Each of branches 0 to 4 holds a day 0, with no predecessor, so starting another
            // branch is refused.
            Game game = Start.Boot(Saved(LanguageManager.Language.ENG, (0, 0), (1, 0), (2, 0), (3, 0), (4, 0)));
            game.Click("Load");
            game.Run(1);
            game.Click("NewGame");
            Assert.Contains("BranchLimitText: There is no room for more branches.", game.Screen());
            // The branch limit popup hides the day buttons until it is dismissed.
            Assert.DoesNotContain("[Day2-1]", game.Screen());

            game.Run(1);
            game.Click("BranchLimitOk");
            Assert.DoesNotContain("BranchLimitText", game.Screen());
            Assert.Contains("[Day2-1]", game.Screen());
        }

        [Fact]
        public void DeletingADayDeletesTheDaysAfterItAndWritesTheFile()
        {
            Game game = Start.Boot(Saved(LanguageManager.Language.ENG, (0, 0), (0, 1), (0, 2)));
            game.Click("Load");
            game.Run(1);
            game.Click("Delete");
            // By the naming traced in the load test, "Day3-1" is saved day 1.
            game.Click("Day3-1");
            Assert.Contains("DeleteQuestionText: Delete this day and the days after it?", game.Screen());
            game.Click("YesDelete");
            game.Run(1);

            Assert.Contains("[Day2-1]", game.Screen());
            Assert.DoesNotContain("[Day3-1]", game.Screen());
            SessionStatData[] branch = Read(Start.DataPath).m_SavedDays[0];
            // Deleting day 1 also clears day 2, so both slots read ID_NULL, and day 0 becomes the
            // current save.
            Assert.Equal(new[] { 0, SaveLoadData.ID_NULL, SaveLoadData.ID_NULL }, branch.Take(3).Select(d => d.ID));
            Assert.True(branch[0].CurrentSaveData);
        }

        [Fact]
        public void OptionsApplyWritesTheLanguageTextModeAndVolumesToTheSaveFile()
        {
            Game game = Start.Boot();
            game.Click("Options");
            game.Run(1);
            // Moving left from English selects Spanish, which the "Idioma" label shows.
            game.Click("LanguageLeft");
            Assert.Contains("LanguageLabel: Idioma", game.Screen());
            game.Click("TextsModeRight");
            Assert.Contains("TextsMode: Manual", game.Screen());
            // FX is set before Default and Music after it; the file then holds FX 0.5 and Music
            // 0.8, so Default reset FX and left the later Music change standing.
            Slider("FXVolume").value = 0.2f;
            game.Click("Default");
            Slider("MusicVolume").value = 0.8f;
            game.Run(1);
            game.Click("Apply");
            game.Run(1);

            Assert.Contains("PlayText: Nueva partida", game.Screen());
            OptionsGameData options = Read(Start.DataPath).Options;
            Assert.Equal(LanguageManager.Language.SPA, options.m_Language);
            Assert.Equal((int)DialogueManager.eTextModes.MANUAL, options.m_TextModeIndex);
            Assert.Equal(0.5f, options.m_FXVolume);
            Assert.Equal(0.8f, options.m_MusicVolume);
        }

        [Fact]
        public void OptionsCancelRevertsTheLanguage()
        {
            Game game = Start.Boot();
            game.Click("Options");
            game.Run(1);
            // Moving right from English selects French ("Langue").
            game.Click("LanguageRight");
            Assert.Contains("LanguageLabel: Langue", game.Screen());
            game.Run(1);
            game.Click("Cancel");
            game.Run(1);

            Assert.Contains("PlayText: New game", game.Screen());
            Assert.Equal(LanguageManager.Language.ENG, Save.SavedGame.Options.m_Language);
            // A fresh boot followed by Cancel writes no save file at all.
            Assert.False(File.Exists(Path.Combine(Start.DataPath, "SavedGameFile.dat")));
        }

        [Fact]
        public void ExitAsksThenQuits()
        {
            Game game = Start.Boot();
            game.Click("Exit");
            Assert.Contains("ExitQuestionText: Do you want to quit the game?", game.Screen());
            game.Run(1);
            game.Click("ExitNo");
            Assert.DoesNotContain("ExitQuestionText", game.Screen());
            game.Run(1);
            game.Click("Exit");
            game.Run(1);
            game.Click("ExitYes");

            // Only ExitYes sets isQuitting; the earlier ExitNo just closes the question.
            Assert.True(Application.isQuitting);
        }

        // A file of no saved game, or one that holds another object than a saved game
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ACorruptSaveFileShowsThePopupAndAFreshSave(bool otherObject)
        {
            // Either a valid serialization of the wrong type or bytes that aren't a serialization
            // at all; both must produce the same popup.
            string dir = Start.Folder();
            if (otherObject)
                using (FileStream file = File.Create(Path.Combine(dir, "SavedGameFile.dat"))) new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string> { "not a saved game" });
            else
                File.WriteAllText(Path.Combine(dir, "SavedGameFile.dat"), "not a saved game");
            Game game = Start.Boot(dir);
            Assert.Contains("CorruptDataText: The saved game was damaged.", game.Screen());
            Assert.DoesNotContain("[Play]", game.Screen());

            game.Click("CorruptDataOk");
            Assert.Contains("[Play]", game.Screen());
            Assert.Contains("PlayText: New game", game.Screen());
            // After the popup the game continues with an empty save in the default English.
            Assert.True(Save.SavedGame.IsEmpty());
            Assert.Equal(LanguageManager.Language.ENG, Save.SavedGame.Options.m_Language);
        }

        [Fact]
        public void TheDebugPanelJumpsToTheChosenDayWithTheChosenDecisions()
        {
            Game game = Start.Boot();
            // Collects what Play reports for each script line, including the errors it keeps
            // running past.
            var output = new StringWriter();
            // A typed mistake is reported, as the game's own throw or as the command's usage, and the run goes on;
            // NAME#k is the k-th event row.
            game.Play(new StringReader("type DayField abc\nwait x\ntype DayField 2\ntype EventsField 2\ntype EventName#0 EVENT_1\ntype Decision#0 1\ntype EventName#1 EVENT_36\nclick GoToDay\n"), output);
            Assert.Contains("! FormatException: ", output.ToString());
            Assert.Contains("usage: wait S", output.ToString());

            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.INGAME, 5));
            // "DayField 2" leads to day ID 1, so the field is read as one more than the day ID.
            Assert.Equal(1, Level.CurrentLevel.m_DayID);
            SessionStatData saved = Read(Start.DataPath).m_SavedDays[0][0];
            // Row 0, given decision 1, is saved as BAD; row 1, with no decision typed, is saved as
            // GOOD.
            Assert.Equal(new[] { "EVENT_1 BAD", "EVENT_36 GOOD" }, saved.TimeLineEvents.Select(e => e.EventName + " " + e.Choice));
        }

        // A save folder holding these saved days (branch, day), each after the day before it, the last one current.
        // The mobile layout components size, scale or move their object when it first shows
        [Fact]
        public void TheLayoutComponentsFitTheirObjectsWhenTheyShow()
        {
            Game game = Start.Boot();
            game.Click("Exit");
            Assert.Equal(new Vector3(1.2f, 1.2f, 1f), GameObject.Find("ExitYes").transform.localScale);

            // A second boot makes the Play check start from the main menu again, not from the exit
            // popup.
            game = Start.Boot();
            game.Click("Play");
            Assert.Equal(-40f, ((RectTransform)GameObject.Find("ModeSelector").transform).anchoredPosition.y);
        }

        /// <summary>
        /// Entry index id in days becomes day ID id, with DayID d, money 100 * (d + 1) and date 1 +
        /// d January 2020; only the last entry is marked current. PreviousSessionDataID is -1 for
        /// day 0; otherwise it is the first non-ID_NULL ID at index d - 1, searching branches in
        /// order. A day's predecessor must therefore appear earlier in days, or First throws. For
        /// example, (0,0),(0,1) links ID 1 to ID 0. The folder returned is meant to be passed to
        /// Start.Boot.
        /// </summary>
        static string Saved(LanguageManager.Language language, params (int branch, int day)[] days)
        {
            var saved = new SavedGame();
            saved.Options.m_Language = language;
            for (int id = 0; id < days.Length; id++)
            {
                (int b, int d) = days[id];
                SessionStatData day = saved.m_SavedDays[b][d];
                day.ID = id;
                day.Day.DayID = d;
                day.Day.Money = 100 * (d + 1);
                day.SessionTime = new DateTime(2020, 1, 1 + d);
                day.PreviousSessionDataID = d == 0 ? -1 : saved.m_SavedDays.Select(r => r[d - 1].ID).First(i => i != SaveLoadData.ID_NULL);
                day.CurrentSaveData = id == days.Length - 1;
            }
            string dir = Start.Folder();
            using (FileStream file = File.Create(Path.Combine(dir, "SavedGameFile.dat"))) new BinaryFormatter().Serialize(file, saved);
            return dir;
        }

        static SavedGame Read(string dir)
        {
            // The cast throws InvalidCastException if the file holds some other serialized object.
            using (FileStream file = File.OpenRead(Path.Combine(dir, "SavedGameFile.dat"))) return (SavedGame)new BinaryFormatter().Deserialize(file);
        }

        /// <summary>
        /// Unity's FindObjectsOfType skips inactive objects, and First throws
        /// InvalidOperationException when no slider has that name.
        /// </summary>
        static Slider Slider(string name) { return UnityEngine.Object.FindObjectsOfType<Slider>().First(s => s.name == name); }
    }
}
