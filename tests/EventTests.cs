// The special customers of the days (Events/ and Customers/SPECIAL/), through the INGAME scene: each comes in
// its day, talks, and the buttons and options give the outcome its class codes, on the day's timeline.
using System.Collections.Generic;
using System.Linq;
using Host;
using Xunit;
using static Tests.Start;

namespace Tests
{
    /// <summary>
    /// The tests share one pattern: Select waits for a day's special customer and clicks him, the
    /// dialogue lines are asserted with Shows, and the buttons are pressed with Click. Choice then
    /// reads what the current session recorded for the event.
    /// </summary>
    public class EventTests
    {
        /// <summary>
        /// Finds the first active customer whose special action belongs to the event. When customer
        /// is null, any ScriptableCustomer name matches. Returns null when no such customer is
        /// active.
        /// </summary>
        static Customer Special(string eventId, string customer = null)
        {
            return MonoSingleton<GameManager>.Instance.m_ActiveCustomers.FirstOrDefault(c => c.SpecialAction != null && c.SpecialAction.Event.EventID == eventId
                && c.gameObject.activeSelf && (customer == null || c.Controller.ScriptableCustomer.name == customer));
        }

        // The special customer of that event (and that name), clicked in the street.
        static Customer Select(Game game, string eventId, string customer = null)
        {
            Customer c = null;
            // The customer is assigned inside the condition, so the one found is kept. He must
            // also reach a stable state before he is clicked.
            Assert.True(game.RunUntil(() => (c = Special(eventId, customer)) != null && c.Controller.GetStateMachine().IsInStableState, 30));
            bool picked = false;
            for (int i = 0; i < 10 && !picked; i++) picked = game.Point(c.name) && Picked(game, c); // a click while the last one is let go is lost
            Assert.True(picked);
            return c;
        }

        static bool Picked(Game game, Customer c)
        {
            GameManager manager = MonoSingleton<GameManager>.Instance;
            // && binds before ||, so the condition reads: c is selected, or c has a group and its
            // first member is selected. A click on a grouped customer can select Group[0].
            return game.RunUntil(() => manager.SelectedCustomer == c || c.NotNullGroup && manager.SelectedCustomer == c.Group[0], 3);
        }

        static string Choice(string eventId)
        {
            // Only the first entry for the event in the current session counts. The result has the
            // form "Action Choice", for example "OUT BAD", or "none" when nothing was recorded,
            // and tests compare against exactly that text.
            TimeLine t = MonoSingleton<StatManager>.Instance.SessionStats.TimeLineEvents.FirstOrDefault(e => e.EventName == eventId);
            return t == null ? "none" : t.Action + " " + t.Choice;
        }

        static bool Is<T>(Game game, Customer c, float seconds = 10)
        {
            // Waits for the customer's state machine to be in state type T, ten seconds by
            // default.
            return game.RunUntil(() => c.Controller.GetStateMachine().CurrentState is T, seconds);
        }

        [Fact]
        public void AskTheCustomerTalksAndGoesIn()
        {
            Game game = Day(30);
            Assert.True(Opened(game));
            // EVENT_1 runs its two opening lines, takes Enter, answers, and the customer walks
            // into the disco.
            Customer asker = Select(game, "EVENT_1");
            Assert.True(Shows(game, "Customer: Is this the club with cheap drinks?"));
            Assert.True(Shows(game, "Warren: The drinks are inside. So are the prices."));
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Go on in."));
            Assert.True(Shows(game, "Customer: Cheers, man!"));
            Assert.True(Is<CustomerEnterDiscoState>(game, asker));
        }

        [Fact]
        public void GhostIsSeenUntilHisLastLineThenTurnedAway()
        {
            Game game = Day(30);
            Assert.True(Opened(game));
            Customer ghost = Select(game, "EVENT_2");
            CustomerUI closeUp = MonoSingleton<CameraManager>.Instance.customerAloneLeftUI;
            Assert.True(Shows(game, "Customer: Warren... Don't you remember me?"));
            // During the ghost's lines the close-up shows the ghost object in place of the
            // customer model.
            Assert.True(closeUp.GhostMaleNormal.activeSelf);
            Assert.False(closeUp.CurrentCustomer.gameObject.activeSelf);
            Assert.True(Shows(game, "Warren: Frank? You died last winter."));
            Assert.True(Shows(game, "[BeatIt]"));
            Assert.False(closeUp.GhostMaleNormal.activeSelf); // the GHOST line undoes him
            Assert.True(closeUp.CurrentCustomer.gameObject.activeSelf);
            Assert.True(Click(game, "Documents"));
            Assert.True(Shows(game, "Customer: I lost it when I died."));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(Shows(game, "Warren: Go away. You're not real."));
            Assert.True(Is<CustomerLeaveState>(game, ghost));
            // Turning the ghost away is recorded as OUT BAD.
            Assert.Equal("OUT BAD", Choice("EVENT_2"));
        }

        [Fact]
        public void NerdLeavesTheQueueForHisPlaceAndGoesIn()
        {
            Game game = Day(30);
            Assert.True(Opened(game));
            Customer nerd = Select(game, "EVENT_8");
            Assert.True(Shows(game, "Customer: Excuse me. Is there a chess club in there?"));
            // Once selected, the nerd stands at NerdsPos rather than in his queue place.
            Assert.Equal(MonoSingleton<GameManager>.Instance.NerdsPos.position, nerd.transform.position);
            Assert.True(Click(game, "Mediate")); // no choice on Mediate: the buttons come back
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Customer: Fun? I'll try."));
            Assert.True(Is<CustomerEnterDiscoState>(game, nerd));
            // Letting the nerd in is recorded as IN GOOD.
            Assert.Equal("IN GOOD", Choice("EVENT_8"));
        }

        [Fact]
        public void TheFavorIsAskedTurnedDownAndLizSeesItAtTheEnd()
        {
            Game game = Day(7);
            Assert.True(Opened(game));
            Customer rick = Select(game, "EVENT_6");
            Assert.True(Shows(game, "Customer: Hey, big man. Can you do me a favor?"));
            Assert.True(Click(game, "Mediate"));
            Assert.True(Shows(game, "Customer: My girl is inside. I need to see her."));
            Assert.True(Click(game, "Option2"));
            Assert.True(Shows(game, "Customer: Then I'm leaving."));
            Assert.True(Is<CustomerLeaveState>(game, rick));
            // The EVENT_6 choice is recorded before the day ends, so the end-of-day line can read
            // it.
            Assert.Equal("OUT BAD", Choice("EVENT_6"));

            MonoSingleton<GameManager>.Instance.FinshDayDebug();
            Assert.True(Shows(game, "Customer: You sent Rick away. He was waiting for me.", 20)); // the LEAVE event reads EVENT_6's choice
            Assert.True(Shows(game, "Warren: Rules are rules, Liz."));
            // After the closing lines the game reaches the SUMMARY scene.
            Assert.True(game.RunUntil(() => game.Scene == "SUMMARY", 30));
        }

        [Fact]
        public void TheDialogueOptionLetsHimIn()
        {
            Game game = Day(8);
            Assert.True(Opened(game));
            Customer joey = Select(game, "EVENT_5");
            Assert.True(Shows(game, "Customer: Donnie knows me. I never pay here."));
            // The option text is on screen before any button is pressed. Option1 lets the customer
            // in, recorded as IN BAD.
            Assert.True(Shows(game, "Option2Text: Then you pay or you go."));
            Assert.True(Click(game, "Option1"));
            Assert.True(Shows(game, "Customer: Smart man."));
            Assert.True(Is<CustomerEnterDiscoState>(game, joey));
            Assert.Equal("IN BAD", Choice("EVENT_5"));
        }

        [Fact]
        public void TheFightingPairIsHitAndBothGo()
        {
            Game game = Day(9);
            Assert.True(Opened(game));
            Select(game, "EVENT_7");
            // Either member of the pair may end up selected, so both are taken from the selection
            // and its group.
            Customer one = MonoSingleton<GameManager>.Instance.SelectedCustomer, other = one.Group[0];
            Assert.True(Shows(game, "You spilled my beer!"));
            Assert.True(Shows(game, "Warren: Hey! Break it up!"));
            Assert.True(Click(game, "Hit"));
            Assert.True(Shows(game, "Warren: That's enough!"));
            // The hit takes one fighter out (no longer active) while the other walks off.
            Assert.True(game.RunUntil(() => !one.IsActive && other.Controller.GetStateMachine().CurrentState is CustomerLeaveState, 10));
            Assert.Equal("HIT BAD", Choice("EVENT_7"));
        }

        [Fact]
        public void HittingTheDealerIsTheGoodChoiceOfTheDay11Fight()
        {
            Game game = Day(10);
            Assert.True(Opened(game));
            Customer dealer = Select(game, "EVENT_36");
            // Select may land on either of the pair. If the selection is not EVENT_DEALER, the
            // other group member is pointed at.
            if (MonoSingleton<GameManager>.Instance.SelectedCustomer.Controller.ScriptableCustomer.name != "EVENT_DEALER")
                Assert.True(game.Point(dealer.Group[0].name));
            Assert.True(Shows(game, "Where's my money, Eddie?"));
            Assert.True(Click(game, "Hit"));
            Assert.True(Shows(game, "Warren: No dealers at my door."));
            Assert.True(Shows(game, "Customer: He had it coming. I'll find my money."));
            // Hitting the dealer is recorded as COUNT GOOD, and this is the EVENT_36 entry that
            // Dealer reads once the day is saved.
            Assert.Equal("COUNT GOOD", Choice("EVENT_36"));
        }

        // A point at the pair in the street selects the dealer; the psycho is picked in the close-up.
        [Fact]
        public void HittingThePsychoPickedInTheCloseUpIsTheBadChoiceOfTheDay11Fight()
        {
            Game game = Day(10);
            Assert.True(Opened(game));
            Select(game, "EVENT_36");
            GameManager manager = MonoSingleton<GameManager>.Instance;
            // The first point at the pair selects the dealer.
            Assert.Equal("EVENT_DEALER", manager.SelectedCustomer.Controller.ScriptableCustomer.name);
            Assert.True(Shows(game, "Where's my money, Eddie?"));
            // The psycho is selected through the partner's close-up, not from the street.
            Assert.True(game.Point("PartnerCloseUp"));
            Assert.True(game.RunUntil(() => manager.SelectedCustomer.Controller.ScriptableCustomer.name == "EVENT_PSYCH", 3));
            Assert.True(Click(game, "Hit"));
            Assert.True(Shows(game, "Leave him alone!"));
            // Hitting the psycho instead is recorded as COUNT BAD.
            Assert.Equal("COUNT BAD", Choice("EVENT_36"));
        }

        [Fact]
        public void TheGroomGoesInWithTheBachelorParty()
        {
            Game game = Day(12);
            Assert.True(Opened(game));
            // The name filter picks the groom out of the bachelor party, which shares the event.
            Customer groom = Select(game, "EVENT_11", "EVENT_BACH4");
            Assert.True(Shows(game, "Customer: I'm the groom. Please, just one night."));
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Go in. Have fun."));
            Assert.True(Is<CustomerEnterDiscoState>(game, groom));
            Assert.Equal("IN GOOD", Choice("EVENT_11"));
        }

        [Fact]
        public void TheTrollKeepsTheQueueWaitingUntilHeIsSentAway()
        {
            Game game = Day(13);
            Assert.True(Opened(game));
            Customer troll = Select(game, "EVENT_10");
            Customer ahead = MonoSingleton<GameManager>.Instance.PositionQueue[0].Customers[0];
            Assert.Equal(SpecialTrolls.PATIENCIE_SPEED, ahead.TimeSpeed); // the one he trolls loses patience four times faster
            Assert.True(Shows(game, "Customer: Nice shirt, bouncer. Did your mom buy it?"));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(Shows(game, "Customer: Whatever, loser."));
            Assert.True(Is<CustomerLeaveState>(game, troll));
            // Once the troll is gone, the customer he was trolling is back to normal speed.
            Assert.Equal(1f, ahead.TimeSpeed);
        }

        [Fact]
        public void TheDrunkWontGoUntilHisWifeComesForHim()
        {
            Game game = Day(13);
            Assert.True(Opened(game));
            Customer gary = Select(game, "EVENT_12");
            Assert.True(Shows(game, "Customer: Hey buddy... let me in... hic!"));
            // Three refusals in a row. The wife comes only after them, within up to 40 of the
            // game's waiting time.
            for (int i = 0; i < 3; i++)
            {
                Assert.True(Click(game, "BeatIt"));
                Assert.True(Shows(game, "Customer: I'm not leaving!"));
            }
            Assert.True(Shows(game, "Partner: Sorry, he's my husband. I'll take him home.", 40));
            // The wife is the drunk's group member, and both of them leave.
            Customer wife = gary.Group[0];
            Assert.Equal("EVENT_SAVIOR", wife.Controller.ScriptableCustomer.name);
            Assert.True(Is<CustomerLeaveState>(game, gary));
            Assert.True(Is<CustomerLeaveState>(game, wife));
        }

        [Fact]
        public void TheMexicanBrothersGoInTogether()
        {
            Game game = Day(15);
            Assert.True(Opened(game));
            Select(game, "EVENT_23");
            Customer one = MonoSingleton<GameManager>.Instance.SelectedCustomer, other = one.Group[0];
            Assert.True(Shows(game, "Good evening, amigo. We are the Vega brothers."));
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Gracias, amigo."));
            Assert.True(Is<CustomerEnterDiscoState>(game, one));
            Assert.True(Is<CustomerEnterDiscoState>(game, other));
        }

        [Fact]
        public void ThePasserBySaysHisLineAndIsAnOrdinaryCustomerThen()
        {
            Game game = Day(16);
            Assert.True(Opened(game));
            Customer pete = Select(game, "EVENT_25");
            Assert.True(Shows(game, "Customer: Cold night, son. Cold night."));
            Assert.True(Shows(game, "Warren: It is, Pete."));
            // After his line the passer-by loses his special action and is handled like an
            // ordinary customer.
            Assert.True(game.RunUntil(() => pete.SpecialAction == null, 5));
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Go ahead, come in."));
        }

        [Fact]
        public void LizsBoyfriendSquaresUpIsHitAndLizTurnsOnWarren()
        {
            Game game = Day(19);
            Assert.True(Opened(game));
            Select(game, "EVENT_26");
            // Both members of EVENT_26 are found by name.
            Customer kurt = Special("EVENT_26", "EVENT_LIZMAN"), liz = Special("EVENT_26", "EVENT_LIZ");
            Assert.True(Shows(game, "Customer: Warren, my boyfriend won't stop following me."));
            Assert.True(Click(game, "Option1"));
            Assert.True(Shows(game, "Make me, bouncer."));
            Assert.True(Is<CustomerFightVSPlayer>(game, kurt));
            Assert.True(Click(game, "Hit"));
            Assert.True(Shows(game, "Warren: I said leave her alone."));
            Assert.True(Shows(game, "Customer: Kurt! You brute, he's my boyfriend!"));
            // After the hit, the boyfriend is no longer found as an active special, and Liz starts
            // fighting Warren.
            Assert.Null(Special("EVENT_26", "EVENT_LIZMAN"));
            Assert.True(Is<CustomerFightVSPlayer>(game, liz));
        }

        [Fact]
        public void RandallGoesInAndLeavesHisBrotherAtTheDoor()
        {
            Game game = Day(20);
            Assert.True(Opened(game));
            Customer randall = Select(game, "EVENT_73", "EVENT_RANDAL");
            Customer matt = Special("EVENT_73", "EVENT_MAT");
            Assert.False(randall.Drunk); // EVENT_73: Randall is the sober one
            Assert.True(matt.Drunk);
            Assert.True(Shows(game, "Option2Text: Keep an eye on him."));
            Assert.True(Click(game, "Option2"));
            Assert.True(Shows(game, "Customer: I will. Thanks."));
            // After the option the selection may have moved to Matt, so Randall is pointed at
            // again before pressing Enter.
            if (MonoSingleton<GameManager>.Instance.SelectedCustomer != randall) Assert.True(game.Point(randall.name));
            Assert.True(Click(game, "Enter"));
            Assert.True(Is<CustomerEnterDiscoState>(game, randall));
            // Matt stays idle at the door.
            Assert.True(matt.Controller.GetStateMachine().CurrentState is CustomerIdleState);
        }

        [Fact]
        public void TheMuggerMayComeBackOnlyIfHeWasLetIn()
        {
            Game game = Day(24);
            Assert.True(Opened(game));
            GameManager manager = MonoSingleton<GameManager>.Instance;
            // Single also asserts that exactly one EVENT_125 is defined.
            LevelManager.Event comeback = manager.Events.Single(e => e.EventID == "EVENT_125");
            Select(game, "EVENT_124");
            Assert.True(Shows(game, "Customer: Nice watch, big man. Is it real?"));
            Assert.False(manager.CanAppear(comeback)); // GameManager.MugAppear: no choice on EVENT_124 yet
            Assert.True(Click(game, "Mediate"));
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Go in and keep your hands to yourself."));
            Assert.Equal("IN GOOD", Choice("EVENT_124"));
            // Once EVENT_124 is recorded as IN GOOD, the comeback event can appear.
            Assert.True(manager.CanAppear(comeback));
        }

        [Fact]
        public void NicoleIsTurnedAway()
        {
            Game game = Day(27);
            Assert.True(Opened(game));
            Customer nicole = Select(game, "EVENT_16");
            Assert.True(Shows(game, "Warren: Nicole. It's been a long time."));
            Assert.True(Click(game, "Mediate"));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(Shows(game, "Warren: I can't let you in, Nicole."));
            Assert.True(Shows(game, "Customer: You haven't changed, Warren."));
            Assert.True(Is<CustomerLeaveState>(game, nicole));
            Assert.Equal("OUT BAD", Choice("EVENT_16"));
        }

        [Fact]
        public void TheYoutuberAsksToFilmAndIsLetIn()
        {
            Game game = Day(28);
            Assert.True(Opened(game));
            Customer jake = Select(game, "EVENT_19");
            Assert.True(Shows(game, "Customer: Hi guys! I'm live at the hottest club in town!"));
            Assert.True(Click(game, "Mediate"));
            Assert.True(Shows(game, "Customer: Say hi to my fans! Can I film inside?"));
            Assert.True(Click(game, "Option1"));
            Assert.True(Shows(game, "Customer: Like and subscribe!"));
            Assert.True(Is<CustomerEnterDiscoState>(game, jake));
            Assert.Equal("IN BAD", Choice("EVENT_19"));
        }

        [Fact]
        public void DonnieTalksAtTheStartWithOptionsAndAtTheEnd()
        {
            Game game = Day(2);
            Assert.True(Shows(game, "Donnie: Warren, Harry wants the club full tonight.", 30));
            Assert.True(Shows(game, "Warren: Full of what kind of people?"));
            Assert.True(Shows(game, "Option2Text: I'll keep it clean."));
            // LevelManager stays disabled during the opening talk.
            Assert.False(MonoSingleton<LevelManager>.Instance.enabled);
            Assert.True(Click(game, "Option2"));
            Assert.True(Shows(game, "Donnie: Clean and full, Warren. Both."));
            Assert.True(Opened(game));

            MonoSingleton<GameManager>.Instance.FinshDayDebug(); // nobody in: no stars, a bad night
            Assert.True(Shows(game, "Donnie: Bad night, Warren. Harry is not happy.", 20));
            Assert.True(Shows(game, "Warren: Tomorrow will be better."));
            Assert.True(game.RunUntil(() => game.Scene == "SUMMARY", 30));
        }

        // A click on another customer than Donnie's is ignored (seed 7 drew the minor in a couple, his partner clickable too,
        // on the minor's own spot: a point at the minor alone could select the partner, and Beat it then threw at DialogueManager.cs:1924)
        [Fact]
        public void DonnieTeachesTheDoorOnTheSecondNight()
        {
            // The seed fixes which customers are drawn.
            Game game = Day(1, seed: 7);
            Assert.True(Shows(game, "Donnie: Click the first customer in the queue.", 30));
            Customer first = MonoSingleton<GameManager>.Instance.m_ActiveCustomers[0], minor = MonoSingleton<GameManager>.Instance.m_ActiveCustomers[1];
            Assert.Equal("EVENT_MINOR", minor.Controller.ScriptableCustomer.name);
            Assert.True(minor.BadAge && !minor.Armed && !minor.Bag); // his own age and the tutorial's gun and bag, not those drawn for a random customer
            Assert.True(Shows(game, "<Arrow: " + first.name + ">")); // the tutorial's arrow, with what it points at
            Assert.True(game.Point(first.name));
            Assert.True(Shows(game, "Donnie: Press Enter to let him in."));
            Assert.True(Shows(game, "<Arrow: ENTER_BUTTON>"));
            Assert.True(Click(game, "Enter"));
            Assert.True(Is<CustomerEnterDiscoState>(game, first));
            Assert.True(Shows(game, "Donnie: Now click the next one."));
            Assert.True(game.Point(MonoSingleton<GameManager>.Instance.m_ActiveCustomers[2].name));
            // Clicking a customer other than the one the tutorial asks for leaves nothing selected
            // for two seconds.
            Assert.False(game.RunUntil(() => MonoSingleton<GameManager>.Instance.SelectedCustomer != null, 2));
            Assert.True(game.Point(minor.name));
            Assert.True(Shows(game, "Donnie: Press Beat it to send him away."));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(Is<CustomerLeaveState>(game, minor));
            Assert.True(Shows(game, "Donnie: Open the clipboard."));
            Assert.True(Click(game, "Clipboard"));
            Assert.True(Shows(game, "Donnie: Click the rules tag."));
            Assert.True(Click(game, "RulesTab"));
            Assert.True(Shows(game, "Donnie: That's all. The door is yours."));
            // LevelManager is still disabled after the last tutorial line; Opened is asserted only
            // after a click on the queue's first customer.
            Assert.False(MonoSingleton<LevelManager>.Instance.enabled);
            Assert.True(game.Point(MonoSingleton<GameManager>.Instance.PositionQueue[0].Customers[0].name));
            Assert.True(Opened(game));
        }

        // Day 2 starts cleanly: the customer after the first is the tutorial's minor, with no group waiting on him (seed 3 drew one there)
        [Fact]
        public void TheSecondNightStartsWithTheMinorNext()
        {
            var thrown = new List<System.Exception>();
            // Collects every exception raised by the player loop from the start of the day until
            // the first tutorial line, and the test expects none.
            UnityEngine.PlayerLoop.ExceptionThrown += thrown.Add;
            Game game = Day(1, seed: 3);
            Assert.True(Shows(game, "Donnie: Click the first customer in the queue.", 30));
            UnityEngine.PlayerLoop.ExceptionThrown -= thrown.Add;
            Assert.Empty(thrown);
            // The minor is the second active customer.
            Assert.Equal("EVENT_MINOR", MonoSingleton<GameManager>.Instance.m_ActiveCustomers[1].Controller.ScriptableCustomer.name);
        }

        [Fact]
        public void DonnieShowsTheVipListThenTheVipComesByCarAndShowsHisId()
        {
            Game game = Day(4);
            Assert.True(Shows(game, "Donnie: Open the clipboard.", 30));
            Assert.True(Click(game, "Clipboard"));
            Assert.True(Shows(game, "Donnie: Click the VIP tag."));
            Assert.True(Click(game, "VipTab"));
            Assert.True(Shows(game, "Vip1: Hank Ford"));
            Assert.True(Shows(game, "Donnie: They come by car. Don't make them wait."));
            Assert.True(Opened(game));

            Customer first = MonoSingleton<GameManager>.Instance.PositionQueue[0].Customers[0];
            Assert.True(game.Point(first.name));
            Assert.True(Click(game, "Enter")); // a place in the queue: the VIP is due
            Customer vip = null;
            Assert.True(game.RunUntil(() => (vip = Special("EVENT_4")) != null, 60));
            Assert.True(Shows(game, "Customer: Hank Ford. I'm on the list.", 30)); // he does not wait: he comes to Warren
            // The VIP starts from z = -80, the car's position, rather than from a queue place.
            Assert.Equal(-80f, vip.InitialPos.z); // out of the car
            Assert.True(Click(game, "Documents"));
            Assert.True(Shows(game, "Customer: Here. Be quick."));
            Assert.True(Shows(game, "IdName: Hank"));
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Welcome, Mr. Ford."));
            Assert.True(Is<CustomerEnterDiscoState>(game, vip));
            // Letting the VIP in after his ID is checked is recorded as IN GOOD.
            Assert.Equal("IN GOOD", Choice("EVENT_4"));
        }

        // Customers let in one by one, the first single one of the queue each time, until the condition holds.
        static bool LetInUntil(Game game, System.Func<bool> done)
        {
            // Up to 20 rounds. Each round lets in the first idle single customer without a special
            // action and waits up to 15 until he is gone or the condition holds; with nobody to
            // let in, the game runs on for two seconds.
            for (int i = 0; i < 20 && !done(); i++)
            {
                Customer next = MonoSingleton<GameManager>.Instance.PositionQueue.SelectMany(p => p.Customers)
                    .FirstOrDefault(c => c.SpecialAction == null && c.CustomerType == Customer.eCustomerType.SINGLE && c.Controller.GetStateMachine().CurrentState is CustomerIdleState);
                if (next != null && game.Point(next.name) && Click(game, "Enter")) game.RunUntil(() => !next.IsActive || done(), 15);
                else game.Run(2);
            }
            return done();
        }

        [Fact]
        public void DonnieTeachesTheAgeOnTheIdCard()
        {
            Game game = Day(3);
            Assert.True(Opened(game));
            Customer teen = Select(game, "TUTORIAL_BAD_AGE");
            Assert.True(Shows(game, "Donnie: Ask for his documents."));
            Assert.True(Click(game, "Documents"));
            Assert.True(Shows(game, "IdName: Danny"));
            Assert.True(Shows(game, "Donnie: Click the birth date on his ID."));
            Assert.True(Click(game, "IdData"));
            Assert.True(Shows(game, "Donnie: Seventeen. He's a minor."));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(Is<CustomerLeaveState>(game, teen));
        }

        [Fact]
        public void DonnieTeachesTheBagAndTheGun()
        {
            Game game = Day(3);
            Assert.True(Opened(game));
            Customer bag = Select(game, "TUTORIAL_BAG");
            // The tutorial customer carries a bag.
            Assert.True(bag.Bag);
            Assert.True(Shows(game, "Donnie: He has a bag. Bags stay outside."));
            Assert.True(Click(game, "Mediate"));
            Assert.True(Shows(game, "Customer: Just my stuff, man."));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(Shows(game, "Customer: Seriously?"));
            Assert.True(Is<CustomerLeaveState>(game, bag));

            Customer gun = Select(game, "TUTORIAL_INSPECT");
            Assert.True(gun.Armed);
            Assert.True(Shows(game, "Donnie: No weapons inside. Send him away."));
            Assert.True(Click(game, "BeatIt"));
            Assert.True(Is<CustomerLeaveState>(game, gun));
        }

        [Fact]
        public void DonnieTeachesTheBribe()
        {
            Game game = Day(5);
            Assert.True(Opened(game));
            Customer greg = Select(game, "TUTORIAL_BRIBERY");
            Assert.True(Shows(game, "Customer: Let me in and this is yours."));
            Assert.True(Shows(game, "Donnie: Click the money to count it."));
            Assert.True(Click(game, "Money"));
            Assert.True(Shows(game, "Thought: They're offering me 40 dollars to get in."));
            Assert.True(Shows(game, "Donnie: A bribe. Take it and let him in, or send him away."));
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Thanks. Go in."));
            Assert.True(Is<CustomerEnterDiscoState>(game, greg));
            // Accepting the bribe adds the 40 offered to the session's extra money.
            Assert.Equal(40u, MonoSingleton<StatManager>.Instance.SessionStats.SessionExtraMoney);
        }

        [Fact]
        public void DonnieTeachesCouplesThenTheyAreOrdinaryCustomers()
        {
            Game game = Day(6);
            Assert.True(Opened(game));
            Customer one = Select(game, "TUTORIAL_COUPLE");
            Customer other = one.Group[0];
            Assert.True(Shows(game, "Donnie: Couples come together and go together."));
            Assert.True(Shows(game, "[Enter]"));
            // Once the tutorial line has run, both members of the couple have lost their special
            // action and remain an ordinary COUPLE.
            Assert.Null(one.SpecialAction);
            Assert.Null(other.SpecialAction);
            Assert.Equal(Customer.eCustomerType.COUPLE, one.CustomerType);
        }

        [Fact]
        public void DonnieTeachesGroupsAndTheGroupGoesIn()
        {
            Game game = Day(6);
            Assert.True(Opened(game));
            Customer first = Select(game, "TUTORIAL_GROUP");
            // All three group members carry the tutorial's special action.
            Assert.Equal(3, MonoSingleton<GameManager>.Instance.m_ActiveCustomers.Count(c => c.CustomerType == Customer.eCustomerType.GROUP && c.SpecialAction is SpecialTutorial));
            Assert.True(Shows(game, "Donnie: A group. Let them all in and Harry pays you extra."));
            Assert.True(Shows(game, "Customer: We're together, the three of us."));
            Assert.True(Click(game, "Enter"));
            Assert.True(Shows(game, "Warren: Go in."));
            Assert.True(Is<CustomerEnterDiscoState>(game, first));
        }

        [Fact]
        public void DonnieTeachesToMediateAQueueFight()
        {
            Game game = Day(29);
            Assert.True(Opened(game));
            Assert.True(LetInUntil(game, () => Special("TUTORIAL_UNI_FIGHT") != null)); // the pair comes when there is room
            Assert.True(Shows(game, "Donnie: Trouble in the queue. Steve is picking on someone.", 40));
            Assert.True(Shows(game, "Donnie: Click on them."));
            Customer steve = Special("TUTORIAL_UNI_FIGHT", "EVENT_STEVE");
            // Steve is already fighting someone in the queue before he is clicked.
            Assert.True(steve.Controller.GetStateMachine().CurrentState is CustomerFightVSEnemy);
            Assert.True(game.Point(steve.name));
            Assert.True(Shows(game, "Nice haircut, emo boy."));
            Assert.True(Shows(game, "Donnie: Mediate before it gets worse."));
            Assert.True(Click(game, "Mediate"));
            Assert.True(Shows(game, "Fine, fine. Just joking."));
            Assert.True(Shows(game, "Donnie: Good. Words first, fists last."));
            // Mediating ends the fight: Steve loses his special action and goes back to idle.
            Assert.True(game.RunUntil(() => steve.SpecialAction == null && steve.Controller.GetStateMachine().CurrentState is CustomerIdleState, 10));
        }

        [Fact]
        public void DonnieTeachesTheTicketOnTheFirstTicketNight()
        {
            Game game = Day(14);
            Assert.True(Shows(game, "Donnie: Open the clipboard.", 30));
            Assert.True(Click(game, "Clipboard"));
            Assert.True(Shows(game, "Donnie: Click the rules tag."));
            Assert.True(Click(game, "RulesTab"));
            Assert.True(Shows(game, "Donnie: This is tonight's ticket."));
            Assert.True(Shows(game, "Donnie: No ticket, no entry."));
            Assert.True(Opened(game));
        }

        [Fact]
        public void DonnieTeachesToHitWhenMediatingFails()
        {
            Game game = Day(21);
            Assert.True(Opened(game));
            Assert.True(LetInUntil(game, () => Special("TUTORIAL_BI_FIGHT") != null));
            Assert.True(Shows(game, "Donnie: Click on them.", 40));
            Customer timothy = Special("TUTORIAL_BI_FIGHT", "EVENT_TIMOTHY");
            Assert.True(game.Point(timothy.name));
            Assert.True(Shows(game, "Say that again, rocker!"));
            Assert.True(Shows(game, "Donnie: Try to calm them down."));
            Assert.True(Click(game, "Mediate"));
            Assert.True(Shows(game, "Stay out of this!"));
            Assert.True(Shows(game, "Donnie: Hit him before he hits you."));
            // Once the mediation fails, Timothy turns on Warren.
            Assert.True(Is<CustomerFightVSPlayer>(game, timothy));
            Assert.True(Click(game, "Hit"));
            Assert.True(Shows(game, "Donnie: Sometimes a punch is the only answer."));
            // The hit takes Timothy out, and he is no longer active.
            Assert.False(timothy.IsActive);
        }
    }
}
