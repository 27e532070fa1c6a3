using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static LevelManager.eChoice;

namespace Tests
{
    /// <summary>
    /// These tests cover endings: one full run from the main menu's day panel to the credits, and
    /// WarehouseManager.ChooseEnding on hand-made stories.
    /// </summary>
    public class EndingTests
    {
        // The story so far: the 32 days of the timeline, each event in its day.
        static SaveLoadData Story(params (int day, string name, LevelManager.eChoice choice)[] events)
        {
            SaveLoadData story = MonoSingleton<SaveLoadData>.Instance;
            // The timeline is cleared first, so earlier tests' days do not leak into the story.
            story.CurrentTimeLine.Clear();
            // Days run from 0 to 31. An event's day is an index into this list, so it must be in
            // that range.
            for (int day = 0; day < 32; day++) story.CurrentTimeLine.Add(new SessionStatData { Day = new Day { DayID = day } });
            foreach (var e in events)
                story.CurrentTimeLine[e.day].TimeLineEvents.Add(new TimeLine { EventName = e.name, Choice = e.choice, Action = CustomerState.Action.COUNT });
            return story;
        }

        // The main menu's day panel: days 1 to 31 saved as one story with the panel's events, day 32 played, then the story's end.
        [Fact]
        public void TheDayPanelsDay32GoesOnToTheWarehouseTheEndingItsEpilogueAndTheCreditsThatEndInTheMainMenu()
        {
            Game game = Start.Boot();
            LoadManager load = MonoSingleton<LoadManager>.Instance;
            SaveLoadData story = MonoSingleton<SaveLoadData>.Instance;
            // Achievements reported before this test are counted, so only this run's are compared.
            int trophies = Social.Reported.Count;
            // Warren has Liz, works for Torres and wore the microphone: ending 0.
            string[] events = { "EVENT_44", "CINEMATIC_14", "MICROPHONE" };
            game.Type("DayField", "32");
            game.Type("EventsField", "3");
            for (int i = 0; i < 3; i++) game.Type("EventName#" + i, events[i]);
            game.Click("GoToDay");

            // Day 32 begins with Torres in the park; each saved day follows the one before it.
            Assert.True(game.RunUntil(() => game.Screen().Contains("PlaceText: Park"), 10));
            // The panel saves days 1 to 31, giving 31 days with real IDs across all branches.
            Assert.Equal(31, story.SavedGame.m_SavedDays.SelectMany(branch => branch).Count(d => d.ID != SaveLoadData.ID_NULL));
            // Saved day i has ID i, previous ID i - 1 and DayID i: day 0 gives (0, -1, 0), and day
            // 30 gives (30, 29, 30).
            Assert.Equal(Enumerable.Range(0, 31).Select(d => (d, d - 1, d)), story.SavedGame.m_SavedDays[0].Take(31).Select(d => (d.ID, d.PreviousSessionDataID, d.Day.DayID)));
            Assert.Equal(Enumerable.Range(0, 31), story.CurrentTimeLine.Select(d => d.ID));
            // The panel's events all go on the first saved day.
            Assert.Equal(events, story.CurrentTimeLine[0].TimeLineEvents.Select(t => t.EventName));
            Assert.True(game.RunUntil(() => game.Click("Evidence1"), 30)); // "Nothing else."
            // LevelManager being enabled means the door is open, not just that the scene is
            // loaded.
            Assert.True(game.RunUntil(() => load.CurrentScene == LoadManager.eScene.INGAME && MonoSingleton<LevelManager>.Instance.enabled, 30));

            // The day over, with 100 from the people let in: the medicine paid, the polaroid, then the warehouse.
            MonoSingleton<StatManager>.Instance.SessionStats.SessionPeopleMoney = 100;
            MonoSingleton<GameManager>.Instance.FinshDayDebug();
            string screen = null;
            // The screen is read once per check, so both texts come from the same frame.
            Assert.True(game.RunUntil(() => (screen = game.Screen()).Contains("[Manage]") && screen.Contains("TotalMoney: 100"), 60));
            game.Click("Manage");
            // Medicine costs 60 of the 100 earned.
            Assert.True(game.RunUntil(() => (screen = game.Screen()).Contains("[Next]") && screen.Contains("MedicineText: 60"), 30));
            game.Click("Medicine");
            // There is a short wait between paying and moving on.
            game.Run(0.3f);
            game.Click("Next");
            Assert.True(game.RunUntil(() => game.Scene == "POLAROID" && game.Screen().Contains("[Next]"), 30));
            game.Click("Next");
            Assert.True(game.RunUntil(() => game.Screen().Contains("Other1Text: Get in the car. The boss is waiting at the warehouse."), 30));
            Assert.True(game.RunUntil(() => game.Screen().Contains("TextVINNIE: You sold me to the police, Warren."), 30));
            Assert.True(game.RunUntil(() => game.Screen().Contains("TextWARREN: I did it for Liz."), 30));
            Assert.True(game.RunUntil(() => game.Screen().Contains("TextTORRES: Police! Nobody move."), 30));
            Assert.True(game.RunUntil(() => load.CurrentScene == LoadManager.eScene.CINEMATIC, 30));
            // 0 is the ending the three events above give.
            Assert.Equal(0, load.Final);
            // The header of ending 0's epilogue cinematic.
            Assert.True(game.RunUntil(() => game.Screen().Contains("PlaceText: Liz's home"), 30));

            Assert.True(game.RunUntil(() => (screen = game.Screen()).Contains("[ContinueButton]") && screen.Contains("Paragraph1: Warren left the door. He lives with Liz now."), 60));
            Assert.Contains("Paragraph0: Vinnie was arrested at his warehouse with the evidence Warren gave the police.", screen);
            // Exactly one achievement is reported in this run, at 100.
            Assert.Equal(new[] { ("ACHIEVEMENT_ID_27", 100.0) }, Social.Reported.Skip(trophies));

            Assert.True(game.Click("ContinueButton"));
            Assert.True(game.RunUntil(() => game.Scene == "CREDITS", 10));
            // LevelToLoad 100 is the credits' level.
            Assert.Equal(100, MonoSingleton<LevelManager>.Instance.LevelToLoad);
            Assert.True(MonoSingleton<GameManager>.Instance.Credits);
            // The day's people pass, each with a word for Warren; after ten of them the credits roll (CanvasManager.InitCredit).
            Assert.True(game.RunUntil(() => game.Screen().Contains("Customer: Good night, Warren."), 60));
            // Warren lets each in, as they come to him (GameManager.GetFightQueue).
            for (float t = 0; t < 600 && !game.Screen().Contains("CreditsText: Thanks for playing"); t += Game.FRAME)
                if (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI || !game.Click("Enter")) game.Frame();
            Assert.Contains("CreditsText: Thanks for playing", game.Screen());
            // These are the ten customers of the credits.
            Assert.Equal(10, MonoSingleton<GameManager>.Instance.m_NotActiveCustomers.Count);
            Assert.True(game.RunUntil(() => load.CurrentScene == LoadManager.eScene.MAIN_MENU, 60));
        }

        // Two story records, both with Liz, give two endings: Torres, the evidence, the mole and the dealer decide first.
        [Fact]
        public void TheEndingFollowsTheStory()
        {
            // Boot comes first, because Story uses the SaveLoadData singleton.
            Start.Boot();

            // For Torres, but no evidence given: the police come empty-handed.
            Assert.Equal(2, WarehouseManager.ChooseEnding(Story((12, "EVENT_44", GOOD), (13, "CINEMATIC_14", GOOD))));
            // Not for Torres, the mole confessed, still on the dealer's pills (day 10).
            Assert.Equal(5, WarehouseManager.ChooseEnding(Story((10, "EVENT_36", BAD), (12, "EVENT_44", GOOD), (13, "CINEMATIC_14", BAD), (18, "TORTURE", GOOD))));
        }
    }
}
