using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TrophyTests
    {
        // The day's totals reach the achievements service once a total passes its threshold
        [Fact]
        public void ADayThatPassesAThresholdReportsItsTrophy()
        {
            Start.Boot();
            StatManager stats = MonoSingleton<StatManager>.Instance;
            // 98 plus the session's 2 gives 100 stopped people.
            stats.TotalStats.TotalStoppedPeople = 98;
            stats.TotalStats.TotalLeftPeople = 10;
            // Cleared after the boot and the stat setup so the assertion sees only what
            // CalculateTotalStats reports.
            Social.Reported.Clear();
            stats.SessionStats.SessionStoppedPeople = 2;
            stats.SessionStats.SessionLeftPeople = 1;

            stats.CalculateTotalStats();

            string toughGuy = MonoSingleton<TrophyManager>.Instance.androidID[(int)TrophyManager.eTrophy.TOUGH_GUY];
            // Exactly one report is expected, so the left-people total of 11 must report nothing.
            Assert.Equal(new[] { toughGuy }, Social.Reported.Select(r => r.id).ToArray());
        }

        // A lost day that leaves the total money below zero reports no money trophy
        [Fact]
        public void ATotalMoneyBelowZeroReportsNoTrophy()
        {
            Start.Boot();
            StatManager stats = MonoSingleton<StatManager>.Instance;
            stats.TotalStats.TotalMoney = 0;
            Social.Reported.Clear();
            // 0 plus -50 leaves the total at -50.
            stats.SessionStats.SessionMoney = -50;

            stats.CalculateTotalStats();

            Assert.Empty(Social.Reported);
        }
    }
}
