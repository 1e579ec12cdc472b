using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A table in a fresh engine: the scene's "ThinkTimer" template that rounds, turns and bots copy,
/// the gameplay scene's game interface (with no screen behind it: only bots sit at these tables,
/// so it is never asked to show a question), and bots seated by index.
/// </summary>
public class Table {
    public readonly GameInterfaceImpl Interface;
    public readonly List<APlayer> Players = new List<APlayer>();

    public Table() {
        Host.Reset();
        GameObject timer = new GameObject("ThinkTimer");
        timer.tag = "ThinkTimer";
        timer.AddComponent<UITimer>().initialTime = 0;
        Interface = new GameObject("GameInterface").AddComponent<GameInterfaceImpl>();
    }

    public T Seat<T>() where T : ABotPlayer {
        GameObject go = new GameObject("Player" + Players.Count);
        go.tag = "Player";
        T bot = go.AddComponent<T>();
        bot.CustomId = Players.Count + 1;
        bot.IsOnlineGame = false;
        Players.Add(bot);
        return bot;
    }

    /// <summary>Runs the first frame, in which the bots find their think timer.</summary>
    public void Open() {
        Host.Step();
    }

    /// <summary>Points the persistent data path (PlayerPrefs, saved user) at a folder of this test's own.</summary>
    public void UseOwnDataFolder() {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PochaTests-" + System.Guid.NewGuid().ToString("N"));
        System.Environment.SetEnvironmentVariable("POCHA_DATA_PATH", folder);
    }

    public static Card C(ECardSuit suit, int number) {
        return new Card(suit, number, Deck.GetPointValue(number));
    }

    public static List<Card> Hand(params Card[] cards) {
        return cards.ToList();
    }

    /// <summary>A turn of these players, led by that seat, with that trump and these cards already played.</summary>
    public static Turn TurnOnTable(List<APlayer> players, ECardSuit trump, int leader, params Card[] cards) {
        Turn turn = new Turn(players, null, true);
        turn.Triumph = new Card(trump);
        turn.StartingPlayerIndex = leader;
        foreach (Card card in cards) {
            turn.AddCard(card);
        }
        return turn;
    }

    /// <summary>Deals the round, swaps in the hands given, sets the trump and ends the deal animation.</summary>
    public void Start(Round round, ECardSuit? trump, params List<Card>[] hands) {
        round.PlayRound();
        for (int i = 0; i < hands.Length; i++) {
            Players[i].Cards = hands[i];
        }
        if (trump.HasValue) {
            round.Triumph = new Card(trump.Value);
        }
        Interface.DealAnimationEnd();
    }
}
