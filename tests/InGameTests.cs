/*
 * End-to-end tests that boot a day of the game and drive it through the helpers brought in from
 * Tests.Start, such as Day, Opened, Shows and Click, and the Game handle they return. They read
 * game state straight from the MonoSingleton managers. The private helpers find a waiting
 * customer, select it by pointing at it, and click a document once any dialogue is over. Each test
 * asserts on what the screen shows and on the session's stat counters. Many steps wait with
 * RunUntil, which returns false on timeout, and every such result is asserted so that a stalled
 * day fails at that step.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Tests.Start;

namespace Tests
{
    /// <summary>
    /// Each test starts its own day through Day, and the static helpers below share no state of
    /// their own.
    /// </summary>
    public class InGameTests
    {
        /// <summary>
        /// Read through the singleton on every access, so each assertion sees the counters as they
        /// stand at that moment.
        /// </summary>
        static SessionStatData Stats { get { return MonoSingleton<StatManager>.Instance.SessionStats; } }

        /// <summary>
        /// Null when the customer's state machine has no current state, which is why callers use ?.
        /// or an is pattern on it.
        /// </summary>
        static IState State(Customer customer) { return customer.Controller.GetStateMachine().CurrentState; }

        // A customer alone in the queue, waiting: the nearest to the door.
        static Customer Waiting(System.Func<Customer, bool> which = null)
        {
            // Flattens every queue position's customers and takes the first single customer in the
            // idle state that the optional filter accepts. It returns null when none qualifies, so
            // callers that must have one wait for it first.
            return MonoSingleton<GameManager>.Instance.PositionQueue.SelectMany(p => p.Customers)
                .FirstOrDefault(c => c.CustomerType == Customer.eCustomerType.SINGLE && State(c) is CustomerIdleState && (which == null || which(c)));
        }

        // A look at a document, once the last thought is over.
        static bool Check(Game game, string button)
        {
            // The && short-circuits, so if the dialogue UI is still up after 10, no click is made
            // and false comes back.
            return game.RunUntil(() => !MonoSingleton<DialogueManager>.Instance.IsActiveDialogueUI, 10) && Click(game, button);
        }

        // A customer clicked in the street until the selection takes.
        static bool Select(Game game, Customer customer)
        {
            // At most three tries. The loop body never runs if the customer is already selected,
            // and the method then returns true at once.
            for (int i = 0; i < 3 && MonoSingleton<GameManager>.Instance.SelectedCustomer != customer; i++)
            {
                // Pointing during a screen fade is not relied on to register, so each try waits
                // for the fade to end first.
                game.RunUntil(() => !MonoSingleton<CanvasManager>.Instance.DoingFade, 10);
                game.Point(customer.name);
                // Waits up to 3 for this try to take before the loop checks again.
                game.RunUntil(() => MonoSingleton<GameManager>.Instance.SelectedCustomer == customer, 3);
            }
            return MonoSingleton<GameManager>.Instance.SelectedCustomer == customer;
        }

        [Fact]
        public void TheDayStartsAndACustomerGoesIn()
        {
            Game game = Day(0, true);

            Assert.True(Shows(game, "PlaceText: Club door", 30));
            Assert.True(Shows(game, "Donnie: Warren, first night at the door. No minors.", 30));
            Assert.True(Opened(game));
            // Warren's clone must already stand at the player's finish position when the door
            // opens.
            Assert.Equal(MonoSingleton<GameManager>.Instance.PlayerFinishPos.position, GameObject.Find("Warren(Clone)").transform.position);
            Customer customer = Waiting();
            Assert.True(Select(game, customer));
            // Read before Enter, so the session money can be compared with this customer's social
            // class money once they are inside.
            uint money = MonoSingleton<LoadManager>.Instance.LoadSocialClass(customer.SubSocialClass).m_Money;
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Go ahead, come in."));

            // The customer must reach the entrance position within 60 before the counters are
            // checked: one person allowed, their money added.
            Assert.True(game.RunUntil(() => customer.transform.position == MonoSingleton<GameManager>.Instance.EnterFinishPos.position, 60));
            Assert.Equal(1u, Stats.SessionAllowedPeople);
            Assert.Equal(money, Stats.SessionPeopleMoney);
        }

        // Customers come, queue, wait, taunt and leave, alone, in couples and in groups; they fight in the queue
        // (Warren breaks the fights up, or the queue would wait on them); cars pass.
        [Fact]
        public void TheQueueLivesWhileWarrenBreaksUpTheFights()
        {
            Game game = Day(1, true);
            // Raising the couple and group shares makes COUPLE and GROUP customers likely to show
            // up within the loop's 240 rounds.
            MonoSingleton<LevelManager>.Instance.CurrentLevel.m_CouplesPercentage = 40;
            MonoSingleton<LevelManager>.Instance.CurrentLevel.m_GroupPercentage = 30;
            Assert.True(Opened(game));
            Animator car = MonoSingleton<CarManager>.Instance.GetComponent<Animator>();
            // Each entry is a state type name, a space and a customer type, matching the keys
            // built below, plus "car" for the passing-car animation.
            string[] expected = { "CustomerEnterQueueState SINGLE", "CustomerIdleState COUPLE", "CustomerIdleState GROUP", "CustomerTauntState SINGLE",
                                  "CustomerLeaveState SINGLE", "CustomerFightVSEnemy FIGHT", "car" };
            var seen = new HashSet<string>();

            // Stops early as soon as every expected key has been seen.
            for (int second = 0; second < 240 && !expected.All(seen.Contains); second++)
            {
                game.RunUntil(() =>
                {
                    // The predicate only records what it sees and always returns false, so it
                    // never ends the wait early.
                    foreach (Customer c in MonoSingleton<GameManager>.Instance.m_ActiveCustomers) seen.Add(State(c)?.GetType().Name + " " + c.CustomerType);
                    if (car.GetCurrentAnimatorStateInfo(0).IsName("MoveWS")) seen.Add("car");
                    return false;
                }, 1);
                // Only a fighter who is standing still, with the first member of its group also
                // still, is targeted, so the pointer finds them in place.
                Customer fighter = MonoSingleton<GameManager>.Instance.m_ActiveCustomers.FirstOrDefault(c => State(c) is CustomerFightVSEnemy && !c.IsMoving && !c.Group[0].IsMoving);
                // The fight is broken up with Hit only when pointing worked and a customer got
                // selected within 5.
                if (fighter != null && game.Point(fighter.name) && game.RunUntil(() => MonoSingleton<GameManager>.Instance.SelectedCustomer != null, 5)) Click(game, "Hit");
            }

            // Except leaves the keys that were never seen, so a failure lists exactly which sights
            // were missing.
            Assert.Empty(expected.Except(seen));
            Assert.True(Stats.SessionLeftPeople > 0);
            Assert.True(Stats.SessionQueueFights > 0);
        }

        [Fact]
        public void TheDocumentsComeToTheClipboard()
        {
            Game game = Day(29, true);
            Assert.True(Opened(game));
            Assert.False(game.Click("Ticket")); // nobody at the door: the documents' pictures are off
            // The filter excludes bribes, bad tickets, bad student cards and anger, so only the
            // photo and ID checks below can vary.
            Customer customer = Waiting(c => !c.HasBribery && !c.BadTicket && !c.BadStudentCard && !c.Angry);
            // With a fake photo the ID shows the bad-photo customer's data, so its name comes from
            // that object, while the student card keeps the real customer's surname.
            ScriptableObjectCustomer data = customer.Controller.ScriptableCustomer, id = customer.FakePhoto ? customer.m_CustomerBadPhoto : data;

            Assert.True(Select(game, customer));
            Assert.True(Click(game, "Documents"));
            Assert.True(Shows(game, "IdName: " + id.m_NameId));
            Assert.DoesNotContain("[Money]", game.Screen()); // no bribe offered
            Assert.Contains("TicketLabel: Night 9", game.Screen());
            Assert.Contains("StudentSurname: " + data.m_SecondNameId, game.Screen());
            Assert.True(Check(game, "IdPhoto"));
            Assert.True(Shows(game, customer.FakePhoto ? "Thought: That picture isn't this person." : "Thought: The picture matches."));
            Assert.True(Check(game, "IdData"));
            // The expected thought is chosen in order. A fake ID wins. Otherwise an underage
            // customer without a fake photo gives the age thought. Every other case, a fake photo
            // included, gives the date that checks out.
            Assert.True(Shows(game, customer.FakeID ? "Thought: This ID is a fake." : customer.BadAge && !customer.FakePhoto ? "Thought: By that date, they're not twenty-one." : "Thought: The date checks out: old enough."));
            Assert.True(Click(game, "BeatIt"));

            // Any other waiting customer who is not drunk, turned into a briber by hand, with a
            // bag that must then appear on screen.
            Customer briber = Waiting(c => c != customer && !c.Drunk);
            briber.HasBribery = true;
            briber.Bag = true;
            Assert.True(Select(game, briber));
            Assert.Contains("<Bag: InspectableBag>", game.Screen());
            Assert.True(Click(game, "Documents"));
            Assert.True(Check(game, "Money"));
            Assert.True(Shows(game, "Thought: They're offering me " + briber.Bribery + " dollars to get in."));
            game.Press("Mouse1");
            // The mouse press must leave the customer unselected and remove the Enter button
            // within 10.
            Assert.True(game.RunUntil(() => MonoSingleton<GameManager>.Instance.SelectedCustomer == null && !game.Screen().Contains("[Enter]"), 10));
        }

        [Fact]
        public void WarrenLetsInTurnsAwayMediatesAndHits()
        {
            Game game = Day(1, true);
            Assert.True(Opened(game));

            // The minor is made by setting BadAge on a customer whose conditions were otherwise
            // correct.
            Customer minor = Waiting(c => c.CorrectConditions());
            minor.BadAge = true;
            Assert.True(Select(game, minor));
            Assert.True(Click(game, "Enter"));
            // Once entering, the minor is no longer idle, so the next Waiting call cannot pick
            // them again.
            Assert.True(game.RunUntil(() => State(minor) is CustomerEnterDiscoState, 5));

            Customer calm = Waiting(c => !c.Angry);
            Assert.True(Select(game, calm));
            Assert.True(Click(game, "Mediate"));
            Assert.True(Shows(game, "Warren: You wait calmly here."));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(Shows(game, "Warren: You're not getting in tonight."));
            Assert.True(game.RunUntil(() => State(calm) is CustomerLeaveState, 5));

            Customer hit = Waiting();
            Assert.True(Select(game, hit));
            Assert.True(Click(game, "Hit"));
            Assert.True(game.RunUntil(() => State(hit) is CustomerDeactivateState || State(hit) is CustomerEnterQueueState, 10));

            // One person each was allowed, stopped and hit. Penalty and fine money both come to 20
            // after the minor was let in and one customer was hit.
            Assert.Equal(1u, Stats.SessionAllowedPeople);
            Assert.Equal(1u, Stats.SessionStoppedPeople);
            Assert.Equal(1u, Stats.SessionHitPeople);
            Assert.Equal(20u, Stats.SessionPenaltyMoney);
            Assert.Equal(20u, Stats.SessionFineMoney);
        }

        // A customer who has made up their mind to fight: when their patience runs out, they come at Warren and hit him.
        [Fact]
        public void ACustomerOutOfPatienceFightsWarren()
        {
            Game game = Day(1, true);
            Assert.True(Opened(game));
            // Fat or armed customers are excluded, and the test waits up to 60 for one that fits.
            Assert.True(game.RunUntil(() => Waiting(c => c.Constitution != Customer.eConstitution.FAT && !c.Armed) != null, 60));
            Customer customer = Waiting(c => c.Constitution != Customer.eConstitution.FAT && !c.Armed);
            // The action is forced and patience set below zero, so the customer's next decision is
            // to fight Warren.
            customer.NextAction = CustomerStateMachine.eAction.FIGTH_AGAINST_PLAYER;
            customer.CurrentPatience = -1;

            // The fighter must also become the selected customer, within 5.
            Assert.True(game.RunUntil(() => State(customer) is CustomerFightVSPlayer && MonoSingleton<GameManager>.Instance.SelectedCustomer == customer, 5));
            Assert.True(Shows(game, "Customer: I'm gonna smash your face!"));
            Assert.True(game.RunUntil(() => Stats.SessionFightVSPlayer == 1, 20));
            Assert.Equal(1u, Stats.SessionHitByPeople);
            // One hit taken by Warren costs 30 in hospital money.
            Assert.Equal(30u, Stats.SessionHospitalMoney);
        }

        [Fact]
        public void TheClipboardShowsTheRulesAndTheVips()
        {
            Game game = Day(4, true);
            Assert.True(Opened(game));

            Assert.True(Click(game, "Clipboard"));
            Assert.True(Click(game, "RulesTab"));
            Assert.True(Shows(game, "RuleOfTheDay1: No punks tonight."));
            Assert.True(Click(game, "RulesNext"));
            Assert.True(Shows(game, "Rule1: Nobody under 21."));
            Assert.True(Click(game, "VipTab"));
            Assert.True(Shows(game, "Vip1: " + MonoSingleton<LevelManager>.Instance.CurrentLevel.m_VIPList[0]));
        }

        [Fact]
        public void TheDayPausesAndQuitsToTheMainMenu()
        {
            Game game = Day(0, true);
            Assert.True(Opened(game));

            // P freezes the clock, so 2 of running leaves CurrentTime unchanged. The pause button
            // then lets it advance again.
            game.Press("P");
            float time = MonoSingleton<LevelManager>.Instance.CurrentTime;
            game.Run(2);
            Assert.Equal(time, MonoSingleton<LevelManager>.Instance.CurrentTime);
            Assert.True(game.Click("PauseButton"));
            game.Run(1);
            Assert.True(MonoSingleton<LevelManager>.Instance.CurrentTime > time);

            game.Press("Escape");
            // Escape opens the menu, and the test waits until Unity's time scale is zero. The
            // clock must then stand still while options are edited.
            Assert.True(game.RunUntil(() => Time.timeScale == 0, 5));
            time = MonoSingleton<LevelManager>.Instance.CurrentTime;
            Assert.True(Click(game, "Options"));
            Assert.True(Shows(game, "TextMode: Automatic"));
            Assert.True(game.Type("FxVolume", "0.2"));
            game.Run(2);
            Assert.Equal(time, MonoSingleton<LevelManager>.Instance.CurrentTime);
            Assert.True(Click(game, "Apply"));
            game.Press("Escape");
            // The fourth AudioSource on the audio manager is the one whose volume the test checks
            // for the queue.
            AudioSource people = MonoSingleton<AudioManager>.Instance.gameObject.GetComponents<AudioSource>()[3];
            Assert.True(Select(game, Waiting()));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(game.RunUntil(() => people.volume > 0, 10)); // the queue's murmur, as one leaves, at the effects volume the options set
            // Float arithmetic, as the product is taken before dividing, compared to four
            // decimals. With 13 people in the queue: 0.2 × 0.5 × 13 / 26 = 0.05.
            Assert.Equal(0.2f * 0.5f * MonoSingleton<GameManager>.Instance.PeopleInQueue() / 26, people.volume, 4);
            game.Press("Escape");
            Assert.True(Click(game, "Options"));
            Assert.True(Click(game, "OptionsBack"));
            Assert.True(Click(game, "Quit"));
            Assert.True(Shows(game, "QuitQuestion: Quit to the main menu? Tonight will be lost."));
            Assert.True(Click(game, "QuitYes"));
            // Quitting must load the main menu scene within 5.
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.MAIN_MENU, 5));
        }

        /// <summary>
        /// The level's end-cinematic flag chooses the scene after the day: the summary without it,
        /// the cinematic with it.
        /// </summary>
        [Theory]
        [InlineData(false, LoadManager.eScene.SUMMARY)]
        [InlineData(true, LoadManager.eScene.CINEMATIC)]
        public void TheClockEndsTheDay(bool endCinematic, LoadManager.eScene next)
        {
            // Unlike the untimed tests, this day is started with a third argument, and Donnie's
            // end-of-night line is awaited within 60 below.
            Game game = Day(0, true, 40);
            MonoSingleton<LevelManager>.Instance.CurrentLevel.m_EndCinematic = endCinematic;
            Assert.True(Opened(game));
            Customer customer = Waiting(c => c.CorrectConditions());
            Assert.True(Select(game, customer));
            Assert.True(Click(game, "Enter"));

            Assert.True(Shows(game, "Donnie: Rough night, Warren. Do better tomorrow.", 60));
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == next, 20));
            // No game over is set, since one person was let in.
            Assert.Equal(CinematicManager.eGameOver.NONE, MonoSingleton<LoadManager>.Instance.GameOver);
            Assert.Equal(1u, Stats.SessionAllowedPeople);
            // With one person allowed, the day's capacity figure is 100 divided by the level's
            // capacity, for example 2 for a capacity of 50.
            Assert.Equal(100 / MonoSingleton<LevelManager>.Instance.CurrentLevel.m_Capacity, Stats.Day.Capacity);
        }

        // RulesManager: a night of hits and nobody in loses money; Donnie says why, and the game over follows.
        [Fact]
        public void ANightOfFinesIsGameOver()
        {
            Game game = Day(1, true, 40);
            Assert.True(Opened(game));
            Customer customer = Waiting();
            Assert.True(Select(game, customer));
            Assert.True(Click(game, "Hit"));

            // The expected line is looked up through the language manager by its key, so the test
            // follows whatever text that key holds.
            Assert.True(Shows(game, "Donnie: " + MonoSingleton<LanguageManager>.Instance.GetText("DONNIE_GAME_OVER_6_0_0_DONNIE"), 60));
            // The game over is set to AGRESSIVE before the cinematic scene is loaded.
            Assert.Equal(CinematicManager.eGameOver.AGRESSIVE, MonoSingleton<LoadManager>.Instance.GameOver);
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.CINEMATIC, 20));
        }

        // A lost night that ends on a queue fight, selected: the two stop their insults for Donnie's talk, and the cinematic follows.
        [Fact]
        public void ALostNightEndsOnAQueueFight()
        {
            Game game = Day(1, true, 40);
            Assert.True(Opened(game));
            // The game over is forced up front, so the only question is how the end plays out with
            // a fight selected.
            MonoSingleton<LoadManager>.Instance.GameOver = CinematicManager.eGameOver.AGRESSIVE;
            // Calls Waiting again for each candidate, and succeeds once a second waiting customer
            // besides the first exists.
            Assert.True(game.RunUntil(() => Waiting(c => c != Waiting()) != null, 20));
            Customer one = Waiting(), other = Waiting(c => c != one);
            one.SubSocialClass = Customer.eSubSocialClass.ROCKER; // a rocker and a guido: each has an insult for the other
            other.SubSocialClass = Customer.eSubSocialClass.GUIDO;
            // Each is added to the other's group, so each has the other as an enemy.
            one.Group.Add(other);
            other.Group.Add(one);
            one.CustomerType = other.CustomerType = Customer.eCustomerType.FIGHT;
            one.Bidireccional = other.Bidireccional = true;
            // Both are switched into the fight state, the second customer before the first.
            other.Controller.GetStateMachine().ChangeState(other.Controller, new CustomerFightVSEnemy());
            one.Controller.GetStateMachine().ChangeState(one.Controller, new CustomerFightVSEnemy());
            // Selecting is done only once both stand still, so the pointer hits the intended
            // customer.
            Assert.True(game.RunUntil(() => !one.IsMoving && !other.IsMoving, 10));
            Assert.True(Select(game, one));

            Assert.True(Shows(game, "Donnie: " + MonoSingleton<LanguageManager>.Instance.GetText("DONNIE_GAME_OVER_6_0_0_DONNIE"), 60));
            Assert.True(game.RunUntil(() => MonoSingleton<LoadManager>.Instance.CurrentScene == LoadManager.eScene.CINEMATIC, 30));
        }

        // Every customer a day can draw can be looked at: the close-up's parts and the ID card's photo.
        [Fact]
        public void EveryCustomerOfTheQueueCanBeLookedAt()
        {
            // Only boots the game: no day is started, as the customer assets are loaded directly
            // from Resources.
            Start.Boot();
            foreach (ScriptableObjectCustomer c in Resources.LoadAll<ScriptableObjectCustomer>("Customers/FEMALE").Concat(Resources.LoadAll<ScriptableObjectCustomer>("Customers/MALE")))
            {
                // Both ID folder arrays must exist with 9 and 6 entries. The asset name is the
                // failure message.
                Assert.True(c.m_IdFolder?.Length == 9 && c.m_IdFolderDual?.Length == 6, c.name);
                // The age picks a folder: under 20 is YOUNG, exactly 20 is MEDIUM, above 20 is
                // OLD, so 19 gives "YOUNG/".
                string age = c.m_Age < 20 ? "YOUNG/" : c.m_Age == 20 ? "MEDIUM/" : "OLD/";
                // The path follows gender, constitution, social class and age folder. The file
                // name is PHOTO_ plus the asset name without "Customer_", so Customer_A gives
                // PHOTO_A.
                Assert.NotNull(MonoSingleton<LoadManager>.Instance.LoadSnapshot("Snapshots/" + c.m_Gender + "/" + c.m_Constitution + "/" + c.m_SocialClass + "/" + age + "PHOTO_" + c.name.Replace("Customer_", "")));
            }
        }
    }
}
