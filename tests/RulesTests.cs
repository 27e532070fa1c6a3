/*
 * Tests how RulesManager counts wrong admissions and attacks on a plain day 1 at the door, and
 * which game-over reason CheckMoney gives for the day's money. Each case first replaces the rules
 * object and resets the session stats. It then sets up a customer's faults and drives Enter,
 * HitByCustomer, HitCustomer, CheckError and GetBribery directly. Finally it sets the people money
 * so that the reason returned depends only on the penalties counted.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using GameOver = CinematicManager.eGameOver;

namespace Tests
{
    public class RulesTests
    {
        static RulesManager Rules { get { return MonoSingleton<RulesManager>.Instance; } }
        static SessionStatData Stats { get { return MonoSingleton<StatManager>.Instance.SessionStats; } }
        static LevelManager.Level Level { get { return MonoSingleton<LevelManager>.Instance.CurrentLevel; } }

        // A day at the door, open, and one of its customers with no fault
        static Customer OpenDay()
        {
            Game game = Start.Day(1, true);
            // Waits up to 90 seconds for the level to run with a customer queued at some position;
            // if that never happens, the test fails here.
            Assert.True(game.RunUntil(() => MonoSingleton<LevelManager>.Instance.enabled && MonoSingleton<GameManager>.Instance.PositionQueue.Any(p => p.Customers.Count > 0), 90));
            Customer customer = MonoSingleton<GameManager>.Instance.PositionQueue.SelectMany(p => p.Customers).First();
            // Fixes the level's drunk, ticket and student-card settings for every case, so results
            // don't depend on how day 1 loads them.
            Level.m_GoodDrunk = false;
            Level.m_Ticket = 1;
            Level.m_StudentCard = true;
            return customer;
        }

        /// <summary>
        /// Clears every flag, including mobster and fake card, then sets only those asked; with no
        /// arguments the customer has no fault.
        /// </summary>
        static void Fault(Customer c, bool armed = false, bool bag = false, bool age = false, bool drunk = false, bool ticket = false, bool card = false, bool social = false)
        {
            c.IsMobster = false;
            c.Armed = armed;
            c.Bag = bag;
            c.BadAge = age;
            c.Drunk = drunk;
            c.BadTicket = ticket;
            c.BadStudentCard = card;
            c.FakeStudentCard = false;
            Level.m_BadQuality.Clear();
            if (social) Level.m_BadQuality.Add(c.SubSocialClass);
        }

        // A new day's rules: nothing counted yet
        static void NewRules()
        {
            // DestroyImmediate, unlike Destroy, removes the object at once, so counts from the
            // previous case don't carry into the fresh RulesManager.
            UnityEngine.Object.DestroyImmediate(Rules.gameObject);
            new GameObject("RulesManager").AddComponent<RulesManager>();
            Stats.Reset();
        }

        [Fact]
        public void AWrongAdmissionIsAnErrorOfItsKindAndARightOneIsNot()
        {
            Customer customer = OpenDay();
            // Pairs each fault with the reason expected: a bag counts as ARMED, and a bad ticket
            // or card as BAD_SOCIAL.
            var kinds = new (Action fault, GameOver reason)[]
            {
                (() => Fault(customer, armed: true), GameOver.ARMED),
                (() => Fault(customer, bag: true), GameOver.ARMED),
                (() => Fault(customer, age: true), GameOver.BAD_AGE),
                (() => Fault(customer, drunk: true), GameOver.WASTED),
                (() => Fault(customer, social: true), GameOver.BAD_SOCIAL),
                (() => Fault(customer, ticket: true), GameOver.BAD_SOCIAL),
                (() => Fault(customer, card: true), GameOver.BAD_SOCIAL),
            };

            foreach (var kind in kinds)
            {
                NewRules();
                Fault(customer);
                Rules.Enter(customer);
                Assert.Equal(0u, Stats.SessionPenaltyMoney);

                // Admitting the same customer again with one fault: two allowed people, and a
                // penalty of 20 for the one wrong admission.
                kind.fault();
                Rules.Enter(customer);
                Assert.Equal(2u, Stats.SessionAllowedPeople);
                Assert.Equal(20u, Stats.SessionPenaltyMoney);
                // With no people money and a penalty of 20, the day's money is negative, so
                // CheckMoney must name the error's kind.
                Stats.SessionPeopleMoney = 0;
                Assert.Equal(kind.reason, Rules.CheckMoney());
            }
        }

        [Fact]
        public void ADayEndsInGameOverOnlyWhenItsMoneyIsNegative()
        {
            Customer customer = OpenDay();
            NewRules();
            Rules.HitByCustomer(customer);
            Rules.HitByCustomer(customer);
            // With 100 people money, the two hits leave the money at or above zero, so there is no
            // game over.
            Rules.CheckError(null, false, true);
            Stats.SessionPeopleMoney = 100;
            Assert.Equal(GameOver.NONE, Rules.CheckMoney());

            Stats.SessionPeopleMoney = 0;
            Assert.Equal(GameOver.HOSPITAL, Rules.CheckMoney());

            NewRules();
            // Hitting a customer gives AGRESSIVE with no money; a bribe of 50 then brings the day
            // back to NONE.
            Rules.HitCustomer(customer);
            Rules.CheckError(null, false, true);
            Assert.Equal(GameOver.AGRESSIVE, Rules.CheckMoney());
            Rules.GetBribery(50, true);
            Assert.Equal(GameOver.NONE, Rules.CheckMoney());
        }
    }
}
