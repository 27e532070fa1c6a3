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
            stats.TotalStats.TotalStoppedPeople = 98;
            stats.TotalStats.TotalLeftPeople = 10;
            Social.Reported.Clear();
            stats.SessionStats.SessionStoppedPeople = 2;
            stats.SessionStats.SessionLeftPeople = 1;

            stats.CalculateTotalStats();

            string toughGuy = MonoSingleton<TrophyManager>.Instance.androidID[(int)TrophyManager.eTrophy.TOUGH_GUY];
            Assert.Equal(new[] { toughGuy }, Social.Reported.Select(r => r.id).ToArray());
        }
    }
}
