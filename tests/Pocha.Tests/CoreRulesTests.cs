/*
 * Tests the card game's rules without the menus. The helpers imported from Table build hands and
 * turns, seat bots at a Table and start a Round with chosen hands and trump. Host.Run or Host.Step
 * then moves the simulated clock so the bots bid and play. The assertions read the rule objects
 * directly: the legal cards of a Turn, the trick's winner, the deal and the trump, the bid
 * restriction, the auction, the scores and the rounds of a whole game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Table;

public class CoreRulesTests {
    /// <summary>
    /// These are constants because attribute arguments, such as those of InlineData, must be
    /// compile-time values.
    /// </summary>
    const ECardSuit clubs = ECardSuit.clubs, swords = ECardSuit.swords, gold = ECardSuit.gold, cups = ECardSuit.cups;

    // One row per branch of Turn.GetCardsSuitability: the table (trump gold), the hand, the legal cards.
    public static IEnumerable<object[]> LegalCardsCases() {
        // Each row gives a label, the cards already on the table in play order, the hand, and the
        // legal cards in hand order. As the rows show, the 3 beats the 12 and the 4, the 7 beats
        // the 4, and the ace beats the 10, while neither the 5 nor the 7 beats the 10 and the 2
        // does not beat the 4.
        Card[] anyHand = { C(cups, 4), C(gold, 5), C(swords, 1) };
        yield return new object[] { "leading: any card", new Card[0], anyHand, anyHand };

        // Gold is led: with gold 12 on the table only gold 3 beats it, so gold 4 and cups 1 are
        // both barred.
        yield return new object[] { "trump led: overtrump", new[] { C(gold, 12) },
            new[] { C(gold, 4), C(gold, 3), C(cups, 1) }, new[] { C(gold, 3) } };
        yield return new object[] { "trump led: cannot overtrump, any trump", new[] { C(gold, 3) },
            new[] { C(gold, 4), C(gold, 12), C(cups, 1) }, new[] { C(gold, 4), C(gold, 12) } };
        yield return new object[] { "trump led: a single trump", new[] { C(gold, 3) },
            new[] { C(gold, 4), C(cups, 1) }, new[] { C(gold, 4) } };
        yield return new object[] { "trump led: no trump, any card", new[] { C(gold, 3) },
            new[] { C(cups, 4), C(swords, 1) }, new[] { C(cups, 4), C(swords, 1) } };

        // When the led suit has already been trumped, following suit is enough. Cups 5 is legal
        // although it beats nothing, and gold 1 may not be played.
        yield return new object[] { "suit trumped: follow suit without beating", new[] { C(cups, 10), C(gold, 4) },
            new[] { C(cups, 5), C(gold, 1) }, new[] { C(cups, 5) } };
        yield return new object[] { "suit trumped: cannot follow, overtrump", new[] { C(cups, 10), C(gold, 4) },
            new[] { C(gold, 2), C(gold, 7), C(swords, 1) }, new[] { C(gold, 7) } };
        yield return new object[] { "suit trumped: cannot follow nor overtrump, any card", new[] { C(cups, 10), C(gold, 4) },
            new[] { C(gold, 2), C(swords, 1) }, new[] { C(gold, 2), C(swords, 1) } };

        yield return new object[] { "suit led: follow and beat", new[] { C(cups, 10) },
            new[] { C(cups, 5), C(cups, 1), C(gold, 1) }, new[] { C(cups, 1) } };
        yield return new object[] { "suit led: cannot beat, any card of the suit", new[] { C(cups, 10) },
            new[] { C(cups, 5), C(cups, 7), C(gold, 1) }, new[] { C(cups, 5), C(cups, 7) } };
        yield return new object[] { "suit led: cannot follow, must trump", new[] { C(cups, 10) },
            new[] { C(swords, 1), C(gold, 2) }, new[] { C(gold, 2) } };
        yield return new object[] { "suit led: cannot follow nor trump, any card", new[] { C(cups, 10) },
            new[] { C(swords, 1), C(clubs, 2) }, new[] { C(swords, 1), C(clubs, 2) } };
    }

    [Theory]
    [MemberData(nameof(LegalCardsCases))]
    public void LegalCardsFollowSuitAndTrumpRules(string rule, Card[] table, Card[] hand, Card[] legal) {
        // Every row is played with gold as trump and seat 0 leading.
        Turn turn = TurnOnTable(null, gold, 0, table);

        // SequenceEqual also compares order, so the expected cards are listed in the order they
        // have in the hand. The row's label is the failure message.
        Assert.True(legal.SequenceEqual(turn.GetCardsSuitability(hand.ToList())), rule);
    }

    [Theory]
    [InlineData(clubs, 2)] // the 2 of trump beats the led ace of cups
    [InlineData(swords, 1)] // no trump: the ace of the led suit, the 12 of another suit does not count
    public void TrickGoesToHighestTrumpElseHighestOfLedSuit(ECardSuit trump, int winnerSeat) {
        // Seats 3, 0, 1, 2 play in that order: 3 of cups, 1 of cups, 12 of swords, 2 of clubs.
        Turn turn = TurnOnTable(null, trump, 3, C(cups, 3), C(cups, 1), C(swords, 12), C(clubs, 2));

        // With clubs as trump, the 2 of clubs from seat 2 is the only trump and wins. With swords
        // as trump, the 12 of swords from seat 1 is the only trump and wins. Ended is called
        // before the winner is read.
        turn.Ended();

        Assert.Equal(winnerSeat, turn.GetWinnerPlayerIndex());
    }

    [Theory]
    [InlineData(5, 8)]
    [InlineData(6, 6)]
    public void RoundDealsTheWholeDeckAndTheDealersLastCardIsTrump(int numPlayers, int numCards) {
        Table table = new Table();
        for (int i = 0; i < numPlayers; i++) {
            table.Seat<SafeBotPlayer>();
        }
        // With a null interface, the test reads only what PlayRound leaves in the hands and in
        // Triumph.
        Round round = new Round(table.Players, new Deck(numPlayers), numCards, 2, null);

        round.PlayRound();

        List<Card> dealt = table.Players.SelectMany(p => p.Cards).ToList();
        // Every seat holds numCards and no card repeats: 5 × 8 = 40 and 6 × 6 = 36, so the deck
        // for that many players is dealt out completely.
        Assert.All(table.Players, p => Assert.Equal(numCards, p.Cards.Count));
        Assert.Equal(Deck.GetNumCards(numPlayers), dealt.Distinct().Count());
        // Assert.Same requires the trump to be the very card object that ends seat 1's hand, not
        // an equal copy.
        Assert.Same(table.Players[1].Cards.Last(), round.Triumph);
    }

    [Fact]
    public void LastPlayerCannotMakeTheBetsAddUpToTheTricks() {
        Table table = new Table();
        for (int i = 0; i < 3; i++) {
            table.Seat<SafeBotPlayer>();
        }
        table.Open();
        // Two cards each make two tricks, so the last bettor may not bring the sum to 2. The
        // restricted value is 2 − (0 + 1) = 1.
        Round round = new Round(table.Players, new Deck(3), 2, 0, table.Interface);

        // Seat 0 bets 0, seat 1 bets 1 on its trump; seat 2 would bet 1 on its trump, the forbidden
        // value, and goes down to 0.
        table.Start(round, clubs, Hand(C(cups, 4), C(swords, 5)), Hand(C(clubs, 7), C(cups, 6)), Hand(C(clubs, 10), C(swords, 2)));
        Host.Run(3);

        Assert.True(round.IsBidRestricted);
        Assert.Equal(1, round.BidRestriction);
        Assert.Equal(new[] { 0, 1, 0 }, round.Plays.Select(p => p.Bet));
    }

    [Fact]
    public void AuctionGoesToTheHighestBidWhoseSuitIsTrumpAndWhoLeads() {
        Table table = new Table();
        for (int i = 0; i < 3; i++) {
            table.Seat<RiskyBotPlayer>();
        }
        table.Open();
        // Start gets no trump for a bidded round; the trump comes from the suit of the winning
        // bid.
        BiddedRound round = new BiddedRound(table.Players, new Deck(3), 3, 1, table.Interface);

        // Seat 1 bids 1, seat 2 bids 2 in gold, seat 0 cannot go higher and passes.
        table.Start(round, null, Hand(C(cups, 2), C(clubs, 5), C(swords, 10)),
            Hand(C(swords, 5), C(cups, 4), C(clubs, 6)), Hand(C(gold, 7), C(gold, 6), C(swords, 4)));
        Host.Run(3); // three bids and two predictions of half a second each, then the first trick starts

        Assert.Equal(2, round.MaxBid);
        Assert.Equal(2, round.StartingPlayerIndex);
        Assert.Equal(gold, round.Triumph.Suit);
        // The winner's play comes first in Plays, and the first turn starts at the winner's seat.
        Assert.Same(round.Plays[0], table.Players[2].Play);
        Assert.Equal(2, round.GetCurrentTurn().StartingPlayerIndex);
    }

    [Theory]
    [InlineData(clubs, 15, 10, -5)]
    [InlineData(gold, 30, 20, -10)]
    public void RoundScoresExactBetsAndMissesDoubledWithGoldTrump(ECardSuit trump, int leader, int second, int last) {
        Table table = new Table();
        for (int i = 0; i < 3; i++) {
            table.Seat<SafeBotPlayer>();
        }
        table.Open();
        Round round = new Round(table.Players, new Deck(3), 1, 0, table.Interface);

        // Bets 1, 0, and 1 for the restricted last player; the ace of trump takes the only trick.
        table.Start(round, trump, Hand(C(trump, 1)), Hand(C(cups, 3)), Hand(C(swords, 2)));
        // Ten seconds leave time for the bets, the only trick and the scoring.
        Host.Run(10);

        // In the clubs row, seat 0 bets 1 and wins 1 for 15, seat 1 bets 0 and wins 0 for 10, and
        // seat 2 bets 1 and wins 0 for −5. Gold as trump doubles each of these to 30, 20 and −10.
        Assert.Equal(new[] { leader, second, last }, table.Players.Select(p => p.Score));
    }

    [Fact]
    public void GamePlaysItsRoundsInTurnThenEnds() {
        Table table = new Table();
        for (int i = 0; i < 3; i++) {
            table.Seat<SafeBotPlayer>();
        }
        table.Open();
        bool ended = false;
        int scoreUpdates = 0;
        // The test stands in for the screen: it listens for the end and score events and, below,
        // ends each round's deal animation itself.
        table.Interface.AddOnGameEndedDelegate(() => ended = true);
        table.Interface.AddOnScoreUpdatedDelegate(p => scoreUpdates++);
        List<Round> rounds = new List<Round>();
        Game game = new Game(table.Players, Game.EGameLength._TestExtraShort, table.Interface, false);

        game.StartGame();
        // The loop is bounded by 30 * 60 steps, so a game that never ends fails on
        // Assert.True(ended) instead of running forever.
        for (int frame = 0; frame < 30 * 60 && !ended; frame++) {
            Round round = game.GetCurrentRound();
            // DealAnimationEnd is sent once per round, the first time that round is seen.
            if (round != null && !rounds.Contains(round)) {
                rounds.Add(round);
                table.Interface.DealAnimationEnd();
            }
            Host.Step();
        }

        Assert.True(ended);
        // _TestExtraShort plays two rounds, of 1 and 2 cards, with the lead moving from seat 0 to
        // seat 1. Six score updates match three seats over two rounds.
        Assert.Equal(new[] { 1, 2 }, rounds.Select(r => r.NumCardsPerPlayer));
        Assert.Equal(new[] { 0, 1 }, rounds.Select(r => r.StartingPlayerIndex));
        Assert.Equal(6, scoreUpdates);
    }

    [Fact]
    public void CountdownTimerGivesTheShareOfItsTimeGone() {
        new Table();
        UITimer timer = new GameObject("Countdown").AddComponent<UITimer>();

        // From 20 down to 0, as the timer stands by default.
        timer.Reset();
        timer.Play();
        Host.Run(5);

        // Five of twenty seconds have gone: 5 / 20 = 0.25, checked to two decimal places.
        Assert.Equal(0.25f, timer.GetValueUnit(), 2);
    }
}
