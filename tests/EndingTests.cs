using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static LevelManager.eChoice;

namespace Tests
{
    public class EndingTests
    {
        // The story so far: the 32 days of the timeline, each event in its day.
        static SaveLoadData Story(params (int day, string name, LevelManager.eChoice choice)[] events)
        {
            SaveLoadData story = MonoSingleton<SaveLoadData>.Instance;
            story.CurrentTimeLine.Clear();
            for (int day = 0; day < 32; day++) story.CurrentTimeLine.Add(new SessionStatData { Day = new Day { DayID = day } });
            foreach (var e in events)
                story.CurrentTimeLine[e.day].TimeLineEvents.Add(new TimeLine { EventName = e.name, Choice = e.choice, Action = CustomerState.Action.COUNT });
            return story;
        }

        [Fact]
        public void TheWarehousePicksTheEndingItsEpilogueIsTypedOutAndTheCreditsEndInTheMainMenu()
        {
            Game game = Start.Boot();
            LoadManager load = MonoSingleton<LoadManager>.Instance;
            int trophies = Social.Reported.Count;
            // Warren works for Torres, wore the microphone and has Liz: ending 0.
            Story((12, "EVENT_44", GOOD), (13, "CINEMATIC_14", GOOD), (29, "MICROPHONE", GOOD));

            // After CINEMATIC_33 (CinematicManager.ExitCinematic).
            MonoSingleton<LevelManager>.Instance.LevelToLoad = 32;
            load.GoToScene(LoadManager.eScene.WAREHOUSE);
            Assert.True(game.RunUntil(() => game.Screen().Contains("TextVINNIE: You sold me to the police, Warren."), 30));
            Assert.True(game.RunUntil(() => game.Screen().Contains("TextWARREN: I did it for Liz."), 30));
            Assert.True(game.RunUntil(() => game.Screen().Contains("TextTORRES: Police! Nobody move."), 30));
            Assert.True(game.RunUntil(() => load.CurrentScene == LoadManager.eScene.CINEMATIC, 30));
            Assert.Equal(0, load.Final);
            // The header of ending 0's epilogue cinematic.
            Assert.True(game.RunUntil(() => game.Screen().Contains("PlaceText: Liz's home"), 30));

            // The epilogue cinematic over (CinematicManager.ExitCinematic).
            load.Final = 0;
            load.GoToScene(LoadManager.eScene.EPILOGUE);
            string screen = null;
            Assert.True(game.RunUntil(() => (screen = game.Screen()).Contains("[ContinueButton]") && screen.Contains("Paragraph1: Warren left the door. He lives with Liz now."), 60));
            Assert.Contains("Paragraph0: Vinnie was arrested at his warehouse with the evidence Warren gave the police.", screen);
            Assert.Equal(new[] { ("ACHIEVEMENT_ID_27", 100.0) }, Social.Reported.Skip(trophies));

            Assert.True(game.Click("ContinueButton"));
            Assert.True(game.RunUntil(() => game.Scene == "CREDITS", 10));
            Assert.Equal(100, MonoSingleton<LevelManager>.Instance.LevelToLoad);
            Assert.True(MonoSingleton<GameManager>.Instance.Credits);
            // The day's people pass, each with a word for Warren; after ten of them the credits roll (CanvasManager.InitCredit).
            Assert.True(game.RunUntil(() => game.Screen().Contains("Customer: Good night, Warren."), 60));
            // Warren lets each in, as they come to him (GameManager.GetFightQueue).
            for (float t = 0; t < 600 && !game.Screen().Contains("CreditsText: Thanks for playing"); t += Game.FRAME)
                if (MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI || !game.Click("Enter")) game.Frame();
            Assert.Contains("CreditsText: Thanks for playing", game.Screen());
            Assert.Equal(10, MonoSingleton<GameManager>.Instance.m_NotActiveCustomers.Count);
            Assert.True(game.RunUntil(() => load.CurrentScene == LoadManager.eScene.MAIN_MENU, 60));
        }

        // Two story records, both with Liz, give two endings: Torres, the evidence, the mole and the dealer decide first.
        [Fact]
        public void TheEndingFollowsTheStory()
        {
            Start.Boot();

            // For Torres, but no evidence given: the police come empty-handed.
            Assert.Equal(2, WarehouseManager.ChooseEnding(Story((12, "EVENT_44", GOOD), (13, "CINEMATIC_14", GOOD))));
            // Not for Torres, the mole confessed, still on the dealer's pills (day 10).
            Assert.Equal(5, WarehouseManager.ChooseEnding(Story((10, "EVENT_36", BAD), (12, "EVENT_44", GOOD), (13, "CINEMATIC_14", BAD), (18, "TORTURE", GOOD))));
        }
    }
}
