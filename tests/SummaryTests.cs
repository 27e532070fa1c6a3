// The end of the day: the summary counts the day and saves it; on a bill day the bills, then the polaroid.
using Host;
using Xunit;

namespace Tests
{
    public class SummaryTests
    {
        [Fact]
        public void TheSummaryCountsTheDaySavesItAndTheNextDayFollows()
        {
            Game game = Start.Boot();
            MonoSingleton<SaveLoadData>.Instance.ContinueGame(); // a new game, as Play starts it
            SessionStatData day = EndOfDay(0, 120);
            day.SessionExtraMoney = 20;
            day.SessionPenaltyMoney = 20;
            day.SessionFineMoney = 20;
            day.SessionHospitalMoney = 30;
            day.Day.Capacity = 80; // 80% full of 50% quality: one star
            day.Day.Quality = 50;
            ToSummary(game);

            Assert.True(game.RunUntil(() => game.Screen().Contains("DialogueText: The day is over. Let's see your pay."), 30)); // Donnie's first day
            Assert.True(game.RunUntil(() => game.Screen().Contains("[Next]"), 120));
            string screen = game.Screen();
            // Each line is matched whole, between newlines, so "120" cannot also match a longer
            // number.
            foreach (string line in new[] { "TitleWorkDay: Work day 1", "CustomerAmount: 120", "GoodJob: 50", "ExtraMoney: 20", "PenaltyMoney: 20", "FineMoney: 20", "HospitalMoney: 30", "TotalMoney: 120" })
                Assert.Contains("\n" + line + "\n", screen);

            game.Click("Next");
            // Next from day 0 loads level 1.
            NextDayStarts(game, 1);

            // A new boot from the data path reads the file back, so this checks that the day was
            // written to it.
            Start.Boot(Start.DataPath);
            SessionStatData saved = MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[0][0];
            Assert.Equal(120, saved.Day.Money);
            Assert.True(saved.CurrentSaveData);
        }

        [Fact]
        public void OnABillDayTheBillsArePaidAndThePolaroidShowsWhat()
        {
            Game game = Start.Boot();
            Played(3); // days 1 to 3, 300 a day
            EndOfDay(3, 300);
            ToSummary(game);
            // Level 3 is a bill day, as Played marks with d % 4 == 3, so Manage shows instead of
            // Next.
            Assert.True(game.RunUntil(() => game.Screen().Contains("[Manage]"), 30));
            Assert.DoesNotContain("[Next]", game.Screen());

            game.Click("Manage");
            Assert.True(game.RunUntil(() => game.Screen().Contains("Every four days you pay the bills."), 5));
            Assert.True(game.RunUntil(() => game.Screen().Contains("[Next]"), 120));
            Assert.Contains("\nMoney: 1300\n", game.Screen()); // four days of 300 and the 100 Warren had
            game.Click("Rent");
            Assert.Contains("\nMoney: 700\nExpensesLabel: Expenses\nExpenses: 600\n", game.Screen());
            game.Click("Rent"); // cancelled
            Assert.Contains("\nMoney: 1300\n", game.Screen());
            game.Click("PayAll"); // rent 600, support 350, gym 70
            // 1300 − 600 − 350 − 70 = 280.
            Assert.Contains("\nMoney: 280\n", game.Screen());
            Assert.Contains("PayAllText: Cancel all", game.Screen());
            game.Click("Gym"); // cancelled
            // 280 + the 70 for the gym given back = 350.
            Assert.Contains("\nMoney: 350\n", game.Screen());

            game.Run(0.3f);
            game.Click("Next");
            Assert.True(game.RunUntil(() => game.Scene == "POLAROID", 5));
            game.Frame();
            Assert.True(game.RunUntil(() => game.Screen().Contains("[Next]"), 10)); // the three photos shown
            PolaroidManager polaroid = MonoSingleton<PolaroidManager>.Instance;
            Assert.Equal(new[] { "SON_1", "MEDICINE", "EAT" }, new[] { polaroid.Support.sprite.name, polaroid.Medicine.sprite.name, polaroid.Gym.sprite.name });
            Assert.Contains("Article: The city's clubs are full every night.", game.Screen());
            SessionStatData saved = MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[0][3];
            // Saved at index 3: 350 left, rent and support paid in full, gym not paid.
            Assert.Equal((350, ePaymentsType.ALL, ePaymentsType.ALL, false), (saved.Day.Money, saved.Day.Rent, saved.Day.Support, saved.Day.GymPayment));

            game.Click("Next");
            NextDayStarts(game, 4);
        }

        // Day 12 owes the rent of day 8: unpaid medicine or a rent debt still owed ends the game, and the day is not kept.
        [Theory]
        [InlineData("Rent RentDebt", CinematicManager.eGameOver.MEDICINE)]
        [InlineData("Medicine", CinematicManager.eGameOver.RENT)]
        public void UnpaidMedicineOrRentDebtEndsTheGame(string pays, CinematicManager.eGameOver gameOver)
        {
            Game game = Start.Boot();
            // Index 7 is day 8. Played leaves DebRent alone, so this 600 debt is still owed on day
            // 12, index 11, which is a bill day.
            MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[0][7].Day.DebRent = 600;
            Played(11);
            EndOfDay(11, 300);
            ToSummary(game);
            Assert.True(game.RunUntil(() => game.Screen().Contains("[Manage]"), 30));
            game.Click("Manage");
            Assert.True(game.RunUntil(() => game.Screen().Contains("[Next]"), 5));
            Assert.Contains("MedicineText: 60\n", game.Screen());
            Assert.Contains("RentDebtText: 600\n", game.Screen());
            // Bills that are not named here stay unpaid.
            foreach (string bill in pays.Split(' ')) { game.Click(bill); game.Run(0.3f); }

            game.Click("Next");
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.CINEMATIC, 5));
            Assert.Equal(gameOver, MonoSingleton<LoadManager>.Instance.GameOver);
            // The game-over day's slot stays ID_NULL.
            Assert.Equal(SaveLoadData.ID_NULL, MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[0][11].ID);
        }

        [Fact]
        public void ExitLeavesTheSummaryForTheMainMenu()
        {
            Game game = Start.Boot();
            Played(1);
            EndOfDay(1, 300);
            ToSummary(game);
            Assert.True(game.RunUntil(() => game.Screen().Contains("[Exit]"), 30));

            game.Click("Exit");
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.MAIN_MENU, 5));
        }

        // The end of the day, as the game goes there; its first frame.
        static void ToSummary(Game game)
        {
            MonoSingleton<LoadManager>.Instance.GoToScene(LoadManager.eScene.SUMMARY);
            game.RunUntil(() => game.Scene == "SUMMARY", 5);
            game.Frame();
        }

        // The next level loaded and its day begun: in the club, or first its cinematic.
        static void NextDayStarts(Game game, int level)
        {
            Assert.Equal(level, MonoSingleton<LevelManager>.Instance.LevelToLoad);
            var scene = MonoSingleton<LevelManager>.Instance.CurrentLevel.m_StartCinematic ? LoadManager.eScene.CINEMATIC : LoadManager.eScene.INGAME;
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == scene, 5));
        }

        // Days already played and saved, 300 earned each, the bills of every fourth day paid; the game goes on from the last.
        static void Played(int days)
        {
            for (int d = 0; d < days; d++)
            {
                SessionStatData s = MonoSingleton<SaveLoadData>.Instance.SavedGame.m_SavedDays[0][d];
                s.ID = s.Day.DayID = d;
                // Day 0 gets -1, as a first day does.
                s.PreviousSessionDataID = d - 1;
                s.Day.Money = 300 * (d + 1);
                // Indexes 3, 7, 11 and so on, which are days 4, 8 and 12 counting from 1.
                s.Day.Manage = d % 4 == 3;
                s.CurrentSaveData = d == days - 1;
            }
            MonoSingleton<SaveLoadData>.Instance.ContinueGame();
        }

        // The level's day played: what it leaves in the session's stats.
        static SessionStatData EndOfDay(int level, uint peopleMoney)
        {
            MonoSingleton<LevelManager>.Instance.LevelToLoad = level;
            MonoSingleton<LevelManager>.Instance.LoadValues();
            SessionStatData day = MonoSingleton<StatManager>.Instance.SessionStats;
            // One person per 10 earned, so 120 gives 12 people.
            day.SessionAllowedPeople = peopleMoney / 10;
            day.SessionPeopleMoney = peopleMoney;
            return day;
        }
    }
}
