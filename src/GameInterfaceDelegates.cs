/*
 * Declares the signatures that game events are raised with. None returns a value, so a handler
 * cannot pass anything back to whoever raises the event. The using directives supply List<Card>
 * for the dealt cards and GameObject for the two handlers that get a scene object instead of an
 * APlayer.
 */
using System.Collections.Generic;
using UnityEngine;

// The events of IGameInterface, one delegate type each.
public delegate void OnBidReceivedDelegate(BiddedPlay bid);
public delegate void OnCardReceivedDelegate(Card card);
public delegate void OnPlayReceivedDelegate(Play play);
public delegate void OnGameStartedDelegate(int numPlayers);
public delegate void OnGameEndedDelegate();
/// <summary>
/// The five ints are told apart only by position, so a call that swaps two of them still compiles.
/// </summary>
public delegate void OnRoundStartedDelegate(int triumphSuit, int triumphNumber, int triumphPoints, int roundType, int startingPlayerID);
public delegate void OnDealAnimationsEndedDelegate();
public delegate void OnRoundEndedDelegate();
public delegate void OnTurnStartedDelegate(int startingPlayerID);
public delegate void OnTurnEndedDelegate(APlayer winnerPlayer);
public delegate void OnPlayerThinkingPlayDelegate(APlayer player);
public delegate void OnPlayerThinkingCardDelegate(APlayer player);
public delegate void OnPlayerThinkingBidDelegate(APlayer player);
public delegate void OnCardsDealtDelegate(List<Card> cards);
public delegate void OnCardPlayedDelegate(APlayer player, Card card);
/// <summary>
/// Gets the player's GameObject rather than an APlayer, as OnPlayerLoggedInDelegate also does.
/// </summary>
public delegate void OnPlayPlayedDelegate(GameObject playerObject, int bet);
public delegate void OnBidPlayedDelegate(APlayer player, BiddedPlay bid);
public delegate void OnBidEndedDelegate(BiddedPlay winnerBid);
public delegate void OnPlayerLoggedInDelegate(GameObject playerObject, int numPlayers);
public delegate void OnScoreUpdatedDelegate(APlayer player);
public delegate void OnPlayerAttributeUpdatedDelegate(APlayer player);
public delegate void OnWaitingForPlayerStartedDelegate(APlayer player);
public delegate void OnWaitingForPlayerEndedDelegate(APlayer player);
public delegate void OnSendChatMessageDelegate(string playerName, string message);
public delegate void OnChatMessageReceivedDelegate(string playerName, string message);
