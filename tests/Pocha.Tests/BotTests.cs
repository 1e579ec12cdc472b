using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Table;

public class BotTests {
    const ECardSuit clubs = ECardSuit.clubs, swords = ECardSuit.swords, gold = ECardSuit.gold, cups = ECardSuit.cups;

    // Two aces, one with its 3, and two low trumps (clubs).
    static List<Card> StrongHand() {
        return Hand(C(gold, 1), C(gold, 3), C(cups, 1), C(clubs, 4), C(clubs, 5));
    }

    static Play Predict(ABotPlayer bot, Round round) {
        Play prediction = null;
        bot.AddOnPlaySelectedDelegate(p => prediction = p);
        bot.GetNextPlay(round);
        Host.Run(1);
        return prediction;
    }

    static Card PlayCard(ABotPlayer bot, Turn turn) {
        Card played = null;
        bot.AddOnCardSelectedDelegate(c => played = c);
        bot.GetCard(turn);
        Host.Run(1);
        return played;
    }

    [Fact]
    public void SafeBotCountsAcesAndTheirThreesThenTrumpsLow() {
        Table table = new Table();
        table.Seat<SafeBotPlayer>();
        SafeBotPlayer bot = table.Seat<SafeBotPlayer>();
        table.Open();
        bot.Cards = StrongHand();
        Round round = new Round(table.Players, null, 5, 0, null);
        round.Triumph = new Card(clubs);

        Assert.Equal(3, Predict(bot, round).Bet);
        // Unable to follow the 12 of swords, it must trump and does so with its lowest trump.
        Assert.Equal(C(clubs, 4), PlayCard(bot, TurnOnTable(table.Players, clubs, 0, C(swords, 12))));
    }

    [Fact]
    public void RiskyBotBetsOneMoreWhenLeadingAndLeadsItsBestSideCard() {
        Table table = new Table();
        RiskyBotPlayer bot = table.Seat<RiskyBotPlayer>();
        table.Seat<RiskyBotPlayer>();
        table.Open();
        bot.Cards = StrongHand();
        Round round = new Round(table.Players, null, 5, 0, null);
        round.Triumph = new Card(clubs);

        Assert.Equal(4, Predict(bot, round).Bet);
        Assert.Equal(C(gold, 1), PlayCard(bot, TurnOnTable(table.Players, clubs, 0)));
    }

    [Fact]
    public void BotWithItsBetReachedThrowsItsHighestCard() {
        Table table = new Table();
        table.Seat<SafeBotPlayer>();
        SafeBotPlayer bot = table.Seat<SafeBotPlayer>();
        table.Open();
        bot.Cards = Hand(C(swords, 10), C(cups, 2));
        Round round = new Round(table.Players, null, 2, 0, null);
        round.Triumph = new Card(clubs);

        Assert.Equal(0, Predict(bot, round).Bet);
        // Unable to follow the 3 of gold and holding no trump, it may play any card.
        Assert.Equal(C(swords, 10), PlayCard(bot, TurnOnTable(table.Players, clubs, 0, C(gold, 3))));
    }

    // The search runs on a worker thread in real time, while the frames run at once: it gets a
    // third of a second before the think timer ends it.
    static Play PredictAfterSearch(MasterBotPlayer bot, Round round) {
        Play prediction = null;
        bot.AddOnPlaySelectedDelegate(p => prediction = p);
        bot.GetNextPlay(round);
        Thread.Sleep(300);
        Host.Run(4);
        return prediction;
    }

    [Fact]
    public void MasterBotPredictsEveryTrickOfAnUnbeatableHand() {
        Table table = new Table();
        table.UseOwnDataFolder();
        MasterBotPlayer bot = table.Seat<MasterBotPlayer>();
        table.Seat<SafeBotPlayer>().Cards = Hand(C(cups, 2), C(swords, 4));
        table.Open();
        bot.Cards = Hand(C(gold, 1), C(gold, 3));
        Round round = new Round(table.Players, null, 2, 0, null);
        round.Triumph = new Card(gold);

        Assert.Equal(2, PredictAfterSearch(bot, round).Bet);
    }

    [Theory]
    [InlineData(gold, 1, 1)] // the ace of trump beats any card
    [InlineData(cups, 2, 0)] // playing last, the lowest card of a plain suit never takes the trick
    public void MasterBotPredictsAOneCardRoundByHowOftenItsCardWins(ECardSuit suit, int number, int bid) {
        Table table = new Table();
        MasterBotPlayer bot = table.Seat<MasterBotPlayer>();
        table.Seat<SafeBotPlayer>();
        table.Seat<SafeBotPlayer>();
        table.Open();
        bot.Cards = Hand(C(suit, number));
        Round round = new Round(table.Players, null, 1, 1, null);
        round.Triumph = new Card(gold);

        Assert.Equal(bid, PredictAfterSearch(bot, round).Bet);
    }

    [Fact]
    public void MasterBotPlaysTheCardThatKeepsItsBet() {
        Table table = new Table();
        table.UseOwnDataFolder();
        table.Seat<SafeBotPlayer>().Cards = Hand(C(swords, 2));
        MasterBotPlayer bot = table.Seat<MasterBotPlayer>();
        table.Seat<SafeBotPlayer>().Cards = Hand(C(cups, 10), C(cups, 2));
        table.Open();
        bot.Cards = Hand(C(cups, 1), C(cups, 5));
        bot.Play = new Play(1);
        Turn turn = TurnOnTable(table.Players, gold, 0, C(cups, 4));

        // The 5 loses to the 10 now and the ace takes the last trick: exactly one. The ace now could
        // take both tricks.
        Card played = null;
        bot.AddOnCardSelectedDelegate(c => played = c);
        bot.GetCard(turn);
        Thread.Sleep(300);
        Host.Run(4);

        Assert.Equal(C(cups, 5), played);
    }

    [Fact]
    public async Task BotsStillFindANameOnceEveryNameOfTheirListWasUsed() {
        Table table = new Table();
        SafeBotPlayer bot = table.Seat<SafeBotPlayer>();
        NetworkServer.Spawn(bot.gameObject);

        // More names than the male list holds, as a long session gives its bots.
        Task naming = Task.Run(() => {
            for (int i = 0; i < 250; i++) {
                bot.InitNickName();
            }
        });

        Assert.Same(naming, await Task.WhenAny(naming, Task.Delay(30000)));
    }

    // The search's steps run on the test's thread, on the search's own tree.
    class ImperfectInfoSearch : MCTSPochaBidImperfectInfo {
        public ImperfectInfoSearch(APlayer owner, Round round) : base(owner, round) {
        }

        public bool ExpandHead() {
            head.Expand();
            return head.IsFullyExpanded();
        }

        public float Playout() {
            head.Simulate();
            return head.numVisits;
        }
    }

    [Fact]
    public void ImperfectInfoSearchExpandsEveryCardAndPlaysOutForABotNotSeatedLast() {
        Table table = new Table();
        SafeBotPlayer bot = table.Seat<SafeBotPlayer>();
        table.Seat<SafeBotPlayer>();
        table.Seat<SafeBotPlayer>();
        bot.Cards = Hand(C(gold, 1), C(cups, 2));
        Round round = new Round(table.Players, null, 2, 0, null);
        round.Triumph = new Card(gold);
        ImperfectInfoSearch search = new ImperfectInfoSearch(bot, round);

        // Leading, either card may be played: the head is full once both have a child.
        Assert.False(search.ExpandHead());
        Assert.True(search.ExpandHead());
        // The two opponents are dealt random hands for the playout.
        Assert.Equal(1f, search.Playout());
    }
}
