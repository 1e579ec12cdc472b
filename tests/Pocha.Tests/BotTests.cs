using System.Collections.Generic;
using System.Threading;
using UnityEngine;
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

    static Turn TurnOnTable(Table table, ECardSuit trump, int leader, params Card[] cards) {
        Turn turn = new Turn(table.Players, null, true);
        turn.Triumph = new Card(trump);
        turn.StartingPlayerIndex = leader;
        foreach (Card card in cards) {
            turn.AddCard(card);
        }
        return turn;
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
        Assert.Equal(C(clubs, 4), PlayCard(bot, TurnOnTable(table, clubs, 0, C(swords, 12))));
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
        Assert.Equal(C(gold, 1), PlayCard(bot, TurnOnTable(table, clubs, 0)));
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
        Assert.Equal(C(swords, 10), PlayCard(bot, TurnOnTable(table, clubs, 0, C(gold, 3))));
    }

    // MasterBotPlayer itself needs GlobalState; these go through the searches it runs.
    [Fact]
    public void MasterSearchBidsEveryTrickOfAnUnbeatableHand() {
        Table table = new Table();
        APlayer master = table.Seat<SafeBotPlayer>();
        table.Seat<SafeBotPlayer>().Cards = Hand(C(cups, 2), C(swords, 4));
        master.Cards = Hand(C(gold, 1), C(gold, 3));
        Round round = new Round(table.Players, null, 2, 0, null);
        round.Triumph = new Card(gold);

        MCTSPochaBid search = new MCTSPochaBid(master, round);
        search.Search();
        Thread.Sleep(100);

        Assert.Equal(2, search.GetBestBid());
    }

    [Theory]
    [InlineData(gold, 1, 1)] // the ace of trump beats any card
    [InlineData(cups, 2, 0)] // playing last, the lowest card of a plain suit never takes the trick
    public void MasterOneCardSearchBidsOneOnlyOnAWinningCard(ECardSuit suit, int number, int bid) {
        Table table = new Table();
        APlayer master = table.Seat<SafeBotPlayer>();
        table.Seat<SafeBotPlayer>();
        table.Seat<SafeBotPlayer>();
        master.Cards = Hand(C(suit, number));
        Round round = new Round(table.Players, null, 1, 1, null);
        round.Triumph = new Card(gold);

        MCTSPochaBid search = new MCTSPochaBidOneCard(master, round);
        search.Search();
        Thread.Sleep(100);

        Assert.Equal(bid, search.GetBestBid());
    }
}
