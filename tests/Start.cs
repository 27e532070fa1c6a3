// What every test starts from: the game booted by the start, with a save folder of the test's own; and a day at the door.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Start
    {
        // A new save folder (empty, or holding a copy of another's save file) and the game booted on it.
        public static Game Boot(string saveFrom = null)
        {
            string dir = Folder();
            // The save is copied, not shared, so a test's writes never touch the folder it came
            // from.
            if (saveFrom != null) File.Copy(Path.Combine(saveFrom, "SavedGameFile.dat"), Path.Combine(dir, "SavedGameFile.dat"));
            // DataPath reads this variable back, so it names the folder of the last Boot.
            Environment.SetEnvironmentVariable("WARREN_DATA_PATH", dir);
            // The texts load once a process; the dialogues' lists are the new LanguageManager's own
            LanguageManager.m_LanguagesLoaded = false;
            return Game.Boot();
        }

        public static string DataPath { get { return Environment.GetEnvironmentVariable("WARREN_DATA_PATH"); } }

        // A new, empty folder.
        public static string Folder()
        {
            // A fresh GUID per folder keeps tests from ever sharing a save file.
            string dir = Path.Combine(Path.GetTempPath(), "warren-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A new game at the door of that day, as the debug day panel starts it, the same customers each run (those of
        // the seed, if given); a plain day (no story customers or tutorials) if asked, of that length if given. A start
        // cinematic is played through.
        public static Game Day(int level = 0, bool plain = false, int seconds = 0, int? seed = null)
        {
            Game game = Boot();
            // Seeded before the day loads, so the same customers come each run; the level number
            // is the default seed.
            UnityEngine.Random.InitState(seed ?? level);
            MonoSingleton<SaveLoadData>.Instance.ContinueGame();
            // Automatic texts, so dialogues go on without any clicks.
            MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex = (int)DialogueManager.eTextModes.AUTOMATIC;
            MonoSingleton<LevelManager>.Instance.LevelToLoad = level;
            MonoSingleton<LevelManager>.Instance.LoadValues();
            // Set after LoadValues, so it overrides the loaded day length.
            if (seconds > 0) MonoSingleton<LevelManager>.Instance.CurrentLevel.m_DayTime = seconds;
            if (plain) Plain(MonoSingleton<LevelManager>.Instance.CurrentLevel);
            MonoSingleton<LoadManager>.Instance.StartDay();
            // At most 30 steps of one second each. In each step the first option of a choice is
            // answered, or else the cinematic is skipped, until the club scene shows.
            for (int i = 0; i < 30 && MonoSingleton<LoadManager>.Instance.CurrentScene != LoadManager.eScene.INGAME; i++)
            {
                game.Run(1);
                if (!game.Click("Option1")) game.Click("SkipButton");
            }
            return game;
        }

        // A day of plain customers: no story customers or tutorials
        public static void Plain(LevelManager.Level level)
        {
            level.m_Events.Clear();
            level.m_Tutorials.Clear();
        }

        public static bool Opened(Game game)
        {
            // The day is open once the level manager runs and no fade is playing, with a limit of
            // 60 seconds.
            return game.RunUntil(() => MonoSingleton<LevelManager>.Instance.enabled && !MonoSingleton<CanvasManager>.Instance.DoingFade, 60);
        }

        public static bool Shows(Game game, string text, float seconds = 10)
        {
            return game.RunUntil(() => game.Screen().Contains(text), seconds);
        }

        // A click on a button once it shows and the screen has settled: the last click's cooldown over,
        // nothing sliding in or out, no document on its way.
        public static bool Click(Game game, string button)
        {
            if (!Shows(game, "[" + button + "]")) return false;
            // The cooldown plus a margin, so the click is not dropped for coming too soon after
            // the last one.
            game.Run(InputManager.COOLDOWN_TIME + 0.1f);
            return game.RunUntil(() => !MonoSingleton<CanvasManager>.Instance.DoingFade && !MonoSingleton<CanvasManager>.Instance.FadeBribery && !MonoSingleton<InputManager>.Instance.SendingDocs, 10)
                && game.Click(button);
        }
    }
}
