using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class InGameTests
    {
        // A new game, as the main menu's new game and its mode selector do, up to the door opening.
        static Game Day()
        {
            LanguageManager.m_LanguagesLoaded = false;
            Game game = Start.Boot();
            MonoSingleton<SaveLoadData>.Instance.ContinueGame();
            MonoSingleton<SaveLoadData>.Instance.SavedGame.Options.m_TextModeIndex = (int)DialogueManager.eTextModes.AUTOMATIC;
            MonoSingleton<LevelManager>.Instance.LoadValues();
            MonoSingleton<LoadManager>.Instance.StartDay();
            return game;
        }

        static bool Opened(Game game)
        {
            return game.RunUntil(() => MonoSingleton<LevelManager>.Instance.enabled && !MonoSingleton<CanvasManager>.Instance.DoingFade, 60);
        }

        // A customer alone in the queue, waiting.
        static Customer Waiting(System.Func<Customer, bool> which = null)
        {
            return MonoSingleton<GameManager>.Instance.PositionQueue.SelectMany(p => p.Customers)
                .FirstOrDefault(c => c.CustomerType == Customer.eCustomerType.SINGLE && c.Controller.GetStateMachine().CurrentState is CustomerIdleState && (which == null || which(c)));
        }

        static bool Shows(Game game, string text, float seconds = 10)
        {
            return game.RunUntil(() => game.Screen().Contains(text), seconds);
        }

        // A click on a button as soon as it shows, once the last click's cooldown is over.
        static bool Click(Game game, string button)
        {
            return Shows(game, "[" + button + "]") && game.RunUntil(() => false, InputManager.COOLDOWN_TIME + 0.1f) | game.Click(button);
        }

        [Fact]
        public void TheDayStartsAndACustomerGoesIn()
        {
            Game game = Day();

            Assert.True(Shows(game, "PlaceText: Club door", 30));
            Assert.True(Shows(game, "Donnie: Warren, first night at the door. No minors.", 30));
            Assert.True(Opened(game));
            Assert.Equal(MonoSingleton<GameManager>.Instance.PlayerFinishPos.position, GameObject.Find("Warren(Clone)").transform.position);
            Customer customer = Waiting();
            Assert.True(game.Point(customer.name));
            uint money = MonoSingleton<LoadManager>.Instance.LoadSocialClass(customer.SubSocialClass).m_Money;
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Go ahead, come in."));

            Assert.True(game.RunUntil(() => customer.transform.position == MonoSingleton<GameManager>.Instance.EnterFinishPos.position, 20));
            Assert.Equal(1u, MonoSingleton<StatManager>.Instance.SessionStats.SessionAllowedPeople);
            Assert.Equal(money, MonoSingleton<StatManager>.Instance.SessionStats.SessionPeopleMoney);
        }
    }
}
