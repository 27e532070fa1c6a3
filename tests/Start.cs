// What every test starts from: the game booted by the start, with a save folder of the test's own.
using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Start
    {
        // A new save folder (empty, or holding a copy of another's save file) and the game booted on it.
        public static Game Boot(string saveFrom = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "warren-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            if (saveFrom != null) File.Copy(Path.Combine(saveFrom, "SavedGameFile.dat"), Path.Combine(dir, "SavedGameFile.dat"));
            Environment.SetEnvironmentVariable("WARREN_DATA_PATH", dir);
            // The texts load once a process; the dialogues' lists are the new LanguageManager's own
            LanguageManager.m_LanguagesLoaded = false;
            return Game.Boot();
        }

        public static string DataPath { get { return Environment.GetEnvironmentVariable("WARREN_DATA_PATH"); } }
    }
}
