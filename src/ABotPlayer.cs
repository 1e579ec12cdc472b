/*
 * A bot player that answers the game's three requests: a bet estimate for a round, a card for a
 * turn and a bid for a bidded round. Each request runs in two timed stages on one shared UITimer.
 * Start resumes any pending request after a fixed delay. The bot then decides at once, storing the
 * result in cardToPlay or play, and waits a random "thinking" time before handing that result to
 * the round or turn through the notify delegates. Bet estimates come from hand heuristics
 * (GetSafePlay, GetRiskyPlay), and bids try each suit as triumph and let a subclass choose among
 * the results.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;
using System.Linq;

#pragma warning disable 0484
/// <summary>
/// Subclasses supply EstimatePlay, which must leave its estimate in play, and SelectBestBid; the
/// other virtual hooks let them swap the stored decision just before it is delivered.
/// </summary>
public abstract class ABotPlayer : APlayer
{
	protected UITimer thinkTimer;
	
	/// <summary>
	/// Defaults to true, so the longer random think times are used unless a caller switches this
	/// off.
	/// </summary>
	private bool isOnlineGame = true;
	public bool IsOnlineGame {get {return isOnlineGame;} set {isOnlineGame = value;}}
	
	/// <summary>
	/// Fixed wait, in seconds, used by the three Delay methods before a resumed request is handled.
	/// </summary>
	private float delayActionsSeconds = 1;
	
	private Game game;
	public Game Game { get { return game; } set { game = value; } }
	
	/// <summary>
	/// Think time used by every Think method when IsOnlineGame is false; subclasses may override
	/// it.
	/// </summary>
	protected virtual float OfflineThinkTime { get { return 0.5f; } }
	
	//The card selected to performe an action when no other info is available
	protected Card cardToPlay;

	/********************************************
	* GAMEOBJECT RELATED FUNCTIONS
	********************************************/
	private void Start()
	{
		// The tagged scene object is only a template: it is cloned so this bot gets its own timer,
		// because the handlers below subscribe to and reset it. With no such object thinkTimer
		// stays null, and the timer-driven steps are skipped.
		var thinkTimerGameObject = GameObject.FindGameObjectWithTag("ThinkTimer");
		if(thinkTimerGameObject != null)
		{
			var thinkTimerPrefab = thinkTimerGameObject.GetComponent<UITimer>(); 
			thinkTimer = Instantiate(thinkTimerPrefab);
		}
		
        // Picks up a request that was already pending when this object started, for example a bot
        // spawned in ThinkingCard, after the one-second delay.
        switch (PlayerState)
        {
		case EPlayerState.ThinkingPlay:
			DelayGetNextPlay ();
			break;
		case EPlayerState.ThinkingCard:
			DelayGetCard ();
			break;
		case EPlayerState.ThinkingBid:
			DelayGetBidPlay ();
			break;
		case EPlayerState.Idle:
		default:
			break;
        }
	}
	
	/********************************************
	* APlayer - ABotPlayer specifics
	********************************************/
	
	private static List<string> botNameUsed = new List<string>(0);
	/// <summary>
	/// Names may repeat within and across both lists; the retry loop in InitNickName keeps
	/// nicknames unique regardless, until every name of a list has been used.
	/// </summary>
	private static string[] BotMaleNames =
	{"Santiago", "Lautaro", "Tomas", "Lucas", "Joaquin", "Agusin", "Thiago", "Nicolas", 
	 "Jack", "Joshua", "Lachlan", "William", "Thomas", "Riley", "James", "Cooper", "Ethan", "Noah", 
	 "Lukas", "Tobias", "David", "Florian", "Simon", "Maximilian", "Fabian", "Alexander", "Sebastian", "Julian", 
	 "Mohamed", "Adam", "Rayan", "Nathan", "Gabriel", "Ayoub", "Mehdi", 
	 "Louis", "Arthur", "Milan", "Mathis", "Hugo", "Lars", "Daan", "Senne", "Robbe", "Stan", "Kobe", "Jasper", "Tom",
	 "Pedro", "Matheus", "Guilherme", "Luiz", "Rafael",
	 "Aidan", "Jacob", "Logan", "Liam", "Owen", "Matthew",
	 "Vicente", "Martin", "Sebastian", "Diego", "Cristobal",
	 "Jakub", "Jan", "Thomas", "Daniel", "Filip",
	 "Jens", "Peter", "Michael", "Henrik", "Soren", "Niels", "Hans", "Jorgen", 
	 "Oliver", "Harry", "Charlie", "Alfie", "Johannes", "Mikael", "Matias", "Onni", "Olavi",  "Elias", "Oskari", "Ilmari", "Aleksi", 
	 "Enzo", "Nolan", "Kilian", "Raphael", "Leon", "Paul", "Felix", "Lukas", "Tim", "David", "Daniel", "Peter", 
	 "Sean", "Conor", "Ryan", "Luke", "Cian", "Josh", "Lewis", "Charles", "Alex", "Sam", "George", "Ben", 
	 "Francesco", "Alessandro", "Matteo", "Lorenzo", "Simone", "Davide", 
	 "Matas", "Nojus", "Dovvdas", "Kajus", "Rokas", "Dominvkas", "Mantas", "Ignas", "Arnas", 
	 "Aleksandar", "Zoran", "Nikola", "Goran", "Dragan", "Dejan", "Igor", "Petar", "Ljupco",  
	 "Jake", "John", "Nicholas", "Kieran", "Isaac", "Andrew", "Alejandro", "Emiliano", "Jesus", "Leonardo", "Eduardo", 
	 "Lieke", "Fleur", "Sem", "Ruben", "Stijn", "Samuel", "Benjamin", "Dylan", "Ben", "Mathias", "Jonas", 
	 "Markus", "Kristian", "Magnus", "Emil", 
	 "Andrezj", "Piotr", "Krzysztof", "Stanislaw", "Tomasz", "Pawel", "Marcin", "Marek", 
	 "Ivan", "Maxim", "Artyom", "Mikhail", "Danil", "Yegor", "Dmitry", "Alexei", "Andrei", 
	 "Alexandru", "Stefan", "Mihai", "Ionut", "Florin", "Matei", 
	 "Callum", "Cameron", "Jamie", "Luka", "Marko", "Pablo", "Adrian", "Alvaro", "Javier", "Sergio", "Pol", "Pau", "Arnau", "Eric", "Iker", "Oscar", 
	 "Viktor",  "Erik", "Isak", 
	 "Olexandr", "Danylo", "Maksym", "Vladyslav", "Kyrylo"};
	
	private static string[] BotFemaleNames = 
	{"Sofia", "Camila", "Valentina", "Martina", "Agustina", "Micaela", "Lucía", "Milagros", "Victoria", "Julieta", 
	 "Ella", "Emily", "Mia", "Isabella", "Chloe", "Charlotte", "Olivia", "Sophie", "Lily", "Sienna", 
	 "Noah", "Lena", "Leonie", "Sarah", "Anna", "Julia", "Katharina", "Hannah", "Laura",  
	 "Lisa", "Lina", "Aya", "Yasmine", "Rania", "Sara", "Salma", "Imane", "Ines", "Clara", 
	 "Mohamed", "Amine", 
	 "Emma", "Louise", "Marie", "Julie", "Lore", "Amber", "Hanne", "Luna", "Lucie", "Camille",
	 "Maria", "Ana", "Leticia", "Vitoria", "Giovanna", "Yasmin", "Beatriz", "Mariana", "Larissa", "Sophia", 
	 "Ava", "Hailey", "Abigail", "Madison", 
	 "Constanza", "Catalina", "Javiera", "Antonia", "Isidora", 
	 "Francesca", 
	 "Jana", "Petra", "Lenka", "Katerina", "Eva", "Monika", "Hana", "Markéta", 
	 "Anne", "Kirsten", "Mette", "Helle", "Susanne", "Lene", "Karen", "Inge", 
	 "Grace", "Ruby", "Jessica", "Amelia", 
	 "Emilia", "Sofia", "Aino", "Amanda", "Aurora", "Matilda", "Helmi", "Ilona", "Juhani",  
	 "Louanne", "Jade", "Enzo", "Nolan", "Kilian", "Raphael", 
	 "Sophie", "Anna", "Johanna", "Hannah", "Hanna", "Zsófia", "Lili", "Eszter", "Bence", 
	 "Katie", "Aoife", "Kate", "Isabelle", "Lucy", "Summer", "Holly", 
	 "Giulia", "Chiara", "Alessia", "Giorgia", "Giada", "Andrea", "Mattia", "Simone", "Gabriele", 
	 "Emiliia", "Gabiia", "Goda", "Karina", "Marja", 
	 "Biljana", "Elena", "Vesna", "Snezana", "Violeta", "Aleksandra", "Suzana", "Ljubica", "Katerina", 
	 "Christina", "Elisa", "Emma", "Nicole", "Amy", 
	 "Michela", "Valeria", "Ximena", "Daniela", 
	 "Sanne", "Fleur", "Ellie", "Erin", "Thea", "Nora", "Ida", "Emilie", "Ingrid", "Sofie", "Emil", 
	 "Katarzyna", "Malgorzata", "Agnieszka", "Krystyna", "Barbara", "Ewa", "Elzbieta", "Zofia", 
	 "Anastasiya", "Mariya", "Dariya", "Inna", "Polina", "Yekaterina", "Ksenia", "Viktoria", "Yelizaveta", "Nikita", 
	 "Andreea", "Alexandra", "Denisa", "Georgiana", "Amy", 
	 "Milica", "Andjela", "Jovana", "Teodora", "Marija", "Katarina", "Anja", "Jelena", "Nemanja", "Lucia", 
	 "Paula", "Claudia", "Irene", "Marta", "Alba", "Carla", "Laia", "Maria", "Wilma", "Maja", 
	 "Alice", "Alva", "Linnea", "Ebba", "Nina", "Alina", "Lea", "Lara", 
	 "Anastasia", "Daria", "Kateryna", "Natalia", "Yulia", "Yelyzaveta", 
	 "Olexandr", "Mykyta", "Artem", "Kyrylo", "Ilya"};
	
	/// <summary>
	/// Only the instance with authority picks the nickname.
	/// </summary>
	public override void InitNickName()
	{
		if(!this.hasAuthority)
		{
			return;
		}
		base.InitNickName();
		
		bool isMale = true;
		// Gender comes from the avatar name: any avatar whose name contains "female", in any
		// letter case, draws from the female list.
		if(this.AvatarName != null && this.AvatarName.ToLower().Contains("female"))
		{
			isMale = false;
		}
		
		// Retries until an unused name comes up. botNameUsed is static, so once every name of the
		// list is taken the names start over; else this loop would never end.
		string[] names = isMale ? BotMaleNames : BotFemaleNames;
		if(names.All(botNameUsed.Contains))
		{
			botNameUsed.Clear();
		}
		do
		{
			Nickname = GenerateRandomName(isMale);
		}while(botNameUsed.Contains(Nickname));
		// Recording the name in the shared static list keeps later bots, whether they use the male
		// or female list, from drawing it until that list is exhausted.
		botNameUsed.Add(Nickname);
	}
	
	/// <summary>
	/// Draws one name from the chosen list, seeded from the current clock milliseconds, and also
	/// sets the object's name to it so the two match.
	/// </summary>
	private string GenerateRandomName(bool isMale)
	{
		System.Random random;
		DateTime time = DateTime.Now;
		random = new System.Random(time.Millisecond);
		
		int size;
		if(isMale)
		{
			size = BotMaleNames.Length;
		}
		else
		{
			size = BotFemaleNames.Length;
		}
		
		int nameIndex = random.Next(size);
		if(isMale)
		{
			string botMaleName = BotMaleNames[nameIndex];
			this.name = botMaleName;
			return botMaleName;
		}
		else
		{
			string botFemaleName = BotFemaleNames[nameIndex];
			this.name = botFemaleName;
			return botFemaleName;
		}
	}
	

	/// <summary>
	/// Each Delay/OnDelay pair follows one pattern: subscribe a handler, run the timer for
	/// delayActionsSeconds, then in the handler unsubscribe and reset. Only then can the same timer
	/// be reused by the next stage.
	/// </summary>
	private void DelayGetNextPlay()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes += OnDelayGetNextPlayTimerComplete;
			thinkTimer.finalTime = delayActionsSeconds;
			thinkTimer.Play();
		}
	}
	
	private void OnDelayGetNextPlayTimerComplete()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes -= OnDelayGetNextPlayTimerComplete;
			thinkTimer.Reset();
		}
		Round round = Game.GetCurrentRound ();
		if(round != null)
		{
			// The round's receiver is registered before GetNextPlay starts, so the notify sent
			// when thinking ends reaches the round.
			AddOnPlaySelectedDelegate(round.OnPlayReceived);
			GetNextPlay (round);
		}
	}
	
	private void DelayGetCard()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes += OnDelayGetCardTimerComplete;
			thinkTimer.finalTime = delayActionsSeconds;
			thinkTimer.Play();
		}
	}
	
	private void OnDelayGetCardTimerComplete()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes -= OnDelayGetCardTimerComplete;
			thinkTimer.Reset();
		}
		// Both a current round and a current turn are needed; if either is null the request is
		// dropped without a card being chosen.
		Round round = Game.GetCurrentRound ();
		if(round != null)
		{
			Turn turn = round.GetCurrentTurn();
			if(turn != null)
			{
				AddOnCardSelectedDelegate(turn.OnCardReceived);
				GetCard (turn);
			}
		}
	}
	
	private void DelayGetBidPlay()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes += OnDelayGetBidPlayTimerComplete;
			thinkTimer.finalTime = delayActionsSeconds;
			thinkTimer.Play();
		}
	}
	
	private void OnDelayGetBidPlayTimerComplete()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes -= OnDelayGetBidPlayTimerComplete;
			thinkTimer.Reset();
		}
		// The cast yields null for a round that is not a BiddedRound, and then no bid is
		// requested.
		BiddedRound round = Game.GetCurrentRound() as BiddedRound;
		if(round != null)
		{
			AddOnBidSelectedDelegate(round.OnBidRetrieved);
			GetBidPlay (round);
		}
	}
	
	/// <summary>
	/// After the base step, ThinkPlay only waits; the play being delivered must already be in the
	/// play field, normally set by EstimatePlay in a subclass.
	/// </summary>
	public override void GetNextPlay (Round round)
	{
		base.GetNextPlay (round);
		
		ThinkPlay ();
	}

	/// <summary>
	/// Empty by default. GetBidPlay calls it once per suit and reads the result from play.Bet, so
	/// overrides must store their estimate in play.
	/// </summary>
	public virtual void EstimatePlay(Round round)
	{
		
	}
	
	protected void ThinkCard()
	{
		if(thinkTimer != null)
		{
			float thinkTime = OfflineThinkTime;
			if(IsOnlineGame)
			{
				// Online card think time is uniform between 1 and 3.5 seconds, since Random.value
				// lies in [0, 1].
				thinkTime = 2.5f * UnityEngine.Random.value + 1;
			}
			thinkTimer.onTimerFinishes += OnThinkCardEnded;
			thinkTimer.finalTime = thinkTime;
			thinkTimer.Play();
		}
	}

	public void OnThinkCardEnded()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes -= OnThinkCardEnded;
			thinkTimer.Reset();
		}
		// GetThoughtCard returns the card chosen in GetCard unless a subclass overrides it; a null
		// card is passed on as is.
		cardToPlay = GetThoughtCard();
		OnCardReceived(cardToPlay);
	}

	protected void ThinkPlay()
	{
		if(thinkTimer != null)
		{
			float thinkTime = OfflineThinkTime;
			if(IsOnlineGame)
			{
				// Online play think time is between 1 and 5 seconds.
				thinkTime = 4.0f * UnityEngine.Random.value + 1;
			}
			thinkTimer.onTimerFinishes += OnThinkPlayEnded;
			thinkTimer.finalTime = thinkTime;
			thinkTimer.Play();
		}
	}

	public void OnThinkPlayEnded()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes -= OnThinkPlayEnded;
			thinkTimer.Reset();
		}
		play = GetThoughtPlay();
		OnPlayReceived(play);
	}
	
	protected virtual void ThinkBid()
	{
		if(thinkTimer != null)
		{
			float thinkTime = OfflineThinkTime;
			if(IsOnlineGame)
			{
				// Online bid think time is between 5 and 10 seconds, longer than the card and play
				// ranges.
				thinkTime = 5 * UnityEngine.Random.value + 5;
			}
			thinkTimer.onTimerFinishes += OnThinkBidEnded;
			thinkTimer.finalTime = thinkTime;
			thinkTimer.Play();
		}
	}
	
	public virtual void OnThinkBidEnded()
	{
		if(thinkTimer != null)
		{
			thinkTimer.onTimerFinishes -= OnThinkBidEnded;
			thinkTimer.Reset();
		}
		// GetThoughtBid returns null when play is not a BiddedPlay.
		play = GetThoughtBid();
		OnBidPlayReceived(play as BiddedPlay);
	}
	
	/// <summary>
	/// The card is picked and taken out of the hand now; the think delay only postpones its
	/// delivery. With no suitable cards cardToPlay becomes null and that null is what gets
	/// delivered.
	/// </summary>
	public override void GetCard(Turn turn)
	{
		turn.GetCardsSuitability(cards, out suitableCards, null);
		
		Card card = null;
		if (suitableCards.Count > 0)
		{
			// While the bet is not yet reached the bot plays to win tricks; once it is reached it
			// tries to lose them.
			if (NeedToWin())
			{
				card = GetBestSuitableCard(turn, suitableCards);
			}
			else
			{
				card = GetWorstSuitableCard(turn, suitableCards);
			}
			cards.Remove(card);
		}
		cardToPlay = card;
		ThinkCard();
	}
	
	protected virtual Card GetThoughtCard()
	{
		return cardToPlay;
	}
	
	protected virtual Play GetThoughtPlay()
	{
		return play;
	}
	
	protected virtual BiddedPlay GetThoughtBid()
	{
		return play as BiddedPlay;
	}
	
	/// <summary>
	/// Callers must pass a non-empty list, because Min and Max throw on an empty sequence. Leading,
	/// it plays the highest-value card outside the triumph suit, or the lowest triumph card if it
	/// holds only triumph. Following, it plays its lowest card. Ties go to the first card in list
	/// order.
	/// </summary>
	protected Card GetBestSuitableCard(Turn turn, List<Card> suitableCards)
	{
		ECardSuit triumphSuit = turn.Triumph.Suit;
		Card bestCard;
		if (turn.IsFirstPlayer ())
		{
			var nonTriumphCards = suitableCards.Where(c => c.Suit != triumphSuit);
			if (nonTriumphCards.Count () > 0)
			{
				//playing first, if possible, play high value cards of non triumph suit
				int highestNonTriumphCardValue = nonTriumphCards.Max (c => c.PointValue);
				var bestNonTriumphCards = nonTriumphCards.Where (c => c.PointValue == highestNonTriumphCardValue);
				bestCard = bestNonTriumphCards.First ();
			}
			else
			{
				var triumphCards = suitableCards.Where(c => c.Suit == triumphSuit);
				int lowestTriumphCardValue = triumphCards.Min (c => c.PointValue);
				var bestTriumphCards = triumphCards.Where (c => c.PointValue == lowestTriumphCardValue);
				bestCard = bestTriumphCards.First ();
			}
		}
		else
		{
			int lowestCardValue =suitableCards.Min (c => c.PointValue);
			var bestCards = suitableCards.Where (c => c.PointValue == lowestCardValue);
			bestCard = bestCards.First ();
		}
		
		return bestCard;
	}
	
	/// <summary>
	/// Mirrors GetBestSuitableCard to shed tricks. Leading, it plays its highest triumph card, or
	/// its lowest card if it has no triumph. Following, it plays its highest card, taking the last
	/// one among ties.
	/// </summary>
	protected Card GetWorstSuitableCard(Turn turn, List<Card> suitableCards)
	{
		ECardSuit triumphSuit = turn.Triumph.Suit;
		Card worstCard;
		//If there are winning cards, we will play those ones first
		var triumphCards = suitableCards.Where(c => c.Suit == triumphSuit);
		if (turn.IsFirstPlayer ())
		{
			if (triumphCards.Count () > 0)
			{
				int highestTriumphCardValue = triumphCards.Max (c => c.PointValue);
				var worstTriumphCards = triumphCards.Where (c => c.PointValue == highestTriumphCardValue);
				worstCard = worstTriumphCards.First ();
			}
			else
			{
				int lowestCardValue =suitableCards.Min (c => c.PointValue);
				var worstCards = suitableCards.Where (c => c.PointValue == lowestCardValue);
				worstCard = worstCards.First ();
			}
		}
		else
		{
			int highestCardValue =suitableCards.Max (c => c.PointValue);
			var worstCards = suitableCards.Where (c => c.PointValue == highestCardValue);
			worstCard = worstCards.Last ();
		}
		
		return worstCard;
	}
	
	protected bool NeedToWin()
	{
		// Reads the bet stored in play, so a play must already have been set for this round.
		return !play.IsBetReached();
	}

	public override void OnCardReceived (Card card)
	{
		base.OnCardReceived (card);
		NotifiyCardSelected(card);
	}

	/// <summary>
	/// With at most 3 cards, each triumph card counts one. One more is added for leading with a
	/// non-triumph card of PointValue 8 or more, or else for holding a triumph card of PointValue 8
	/// or more plus at least two such side cards. Example: 3 cards, two triumph, not leading, one
	/// side card of PointValue 10 gives 2. With more cards, each card numbered 1 counts, then each
	/// of them with a 3 of its suit, then each triumph card beyond two. Example: ace and 3 of
	/// triumph, two other triumph, one side card gives 1+1+2 = 4.
	/// </summary>
	protected Play GetSafePlay(Round round)
	{
		int bet = 0;
		
		if (cards.Count <= 3)
		{
			var triumphCards = cards.Where (c => c.Suit == round.Triumph.Suit);
			//Cards of triumph color are likely to win (if there only 2-3 cards in hand)
			bet += triumphCards.Count ();
			var highTriumptCards = triumphCards.Where (c => c.PointValue >= 8);
			
			var firstPlayer = round.GetPlayerFromPlayOrder (0);
			var aSideCards = cards.Where (c => c.PointValue >= 8 && c.Suit != round.Triumph.Suit);
			if (firstPlayer != null && firstPlayer == this && aSideCards.Count () > 0)
			{
				//First player with a A is a high score
				bet++;
			}
			else
				if (highTriumptCards.Count () > 0 && aSideCards.Count () > 1)
				{
					//tump A-3-AnyOtherCard is a great hand too
					bet++;
				}
		}
		else
		{
			//Cards 3 or A are likely to win (if there are more than 3 cards in hand)
			//Count A ...
			var aCards = cards.Where (c => c.Number == 1);
			int numberOfACards = aCards.Count ();
			bet += numberOfACards;
			
			//... count 3 with A of the same color ...
			var threeCards = cards.Where (c => c.Number == 3);
			var aAndThree = aCards.Where (c => threeCards.Where (d => d.Suit == c.Suit).Count () > 0);
			int numberOfThreeCardsWithA = aAndThree.Count ();
			
			//so know they are already counted
			bet += numberOfThreeCardsWithA;
			
			//... and count triump cards (IF they are not already counted)
			//so taking the valid of safe on the above bet evaluation of triump cards
			var triumphCards = cards.Where (c => c.Suit == round.Triumph.Suit);
			int numberOfTriumphCards= triumphCards.Count() ;
			if (numberOfTriumphCards > 2)
			{
				//we already know bet comes from an A or a 3 card of triump color
				bet += numberOfTriumphCards - 2;
			}
		}
		
		//The bets are the amount of estimated winning hands, so a bet > of the amount of cards IS impossible
		bet = Mathf.Min (bet, cards.Count ());
		
		return new Play (bet);
	}

	/// <summary>
	/// With more than 3 cards it adds an extra amount to the safe bet. The sum counts: non-ace
	/// cards whose suit holds more than one card numbered 3; queens sharing a suit with a card
	/// numbered 1; triumph cards numbered above 3; and cards of PointValue 11 whose suit has at
	/// least three cards. That sum is divided by 2.5 and floored, so 5 gives 2 and 4 gives 1.
	/// Leading adds one more.
	/// </summary>
	protected Play GetRiskyPlay(Round round)
	{
		int mustBeat = 0;
		
		if (cards.Count > 3)
		{
			int numberOfCardsWhoseColorMightWin = 0;
			
			//get cards that must win
			var aCards = cards.Where (c => c.Number == 1);
			var threeCards = cards.Where (c => c.Number == 3);
			
			var aAndThreeAndThree = cards.Where (c => threeCards.Where (d => d.Suit == c.Suit && c.Number != 1).Count () > 1);
			int numberOfThreeCardsWithAAndColorAlreadyMarked = aAndThreeAndThree.Count ();
			
			//Count the colors with a Q of same color as an A
			var qCards = cards.Where (c => c.Number == 12);
			var qAndA = qCards.Where (c => aCards.Where (d => d.Suit == c.Suit).Count () > 0);
			int numberOfQCardsWithAAndColorAlreadyMarked = qAndA.Count ();
			
			//Count triump cards major 
			var greaterTriumpCard = cards.Where (c => c.Suit == round.Triumph.Suit && c.Number > 3);
			int numberOfGreaterTriumphCards = greaterTriumpCard.Count ();
			
			//repeat the same operations but for colors (suits)
			var aCardsOkColor = cards.Where (c => c.PointValue == 11);
			foreach (Card c in aCardsOkColor)
			{
				//Count if we have at least another card of the same color of the A 
				var sameSuitAwinners = cards.Where (d => d.Suit == c.Suit);
				int numberOfCardOfTheSuitOfA = sameSuitAwinners.Count ();
				if (numberOfCardOfTheSuitOfA >= 3)
				{
					++numberOfCardsWhoseColorMightWin;
				}
			}
			
			//Combining repetitions (colors with A and 3 and A and Q)
			numberOfCardsWhoseColorMightWin += (numberOfThreeCardsWithAAndColorAlreadyMarked
				+ numberOfQCardsWithAAndColorAlreadyMarked 
				+ numberOfGreaterTriumphCards);
			
			//evaluate the bet
			mustBeat = (int)Math.Floor (numberOfCardsWhoseColorMightWin / 2.5f);
			
			var firstPlayer = round.GetPlayerFromPlayOrder (0);
			
			if (firstPlayer != null && firstPlayer == this)
			{
				//is the first play, so risky bet
				mustBeat++;
			}
		}
		
		Play play = GetSafePlay (round);
		play.Bet += mustBeat;
		// Clamped again because the extra amount can push the total past the number of cards in
		// hand.
		play.Bet = Mathf.Min(play.Bet, cards.Count());
		return play;
	}
	
	public override void OnPlayReceived(Play play)
	{
		base.OnPlayReceived(play);
		NotifiyPlaySelected(play);
	}
	
	public override void GetBidPlay(BiddedRound biddedRound)
	{
		base.GetBidPlay (biddedRound);
		//Calculates an estimate play for each suit and bids the best one from there 
		int minimiumBet = biddedRound != null ? biddedRound.MaxBid : 0;
		
		// The loop skips ECardSuit.none, so the capacity leaves it out.
		int numberOfSuits = Enum.GetValues (typeof(ECardSuit)).Length-1;
		List<BiddedPlay> bids = new List<BiddedPlay>(numberOfSuits);
		
		foreach (ECardSuit suit in Enum.GetValues(typeof(ECardSuit)))
		{
			if (suit != ECardSuit.none)
			{
				var actualPlayers = biddedRound != null ? biddedRound.Players : null;
				// A throwaway round per suit, with that suit as triumph, lets EstimatePlay value
				// the hand as if that suit were trump. The estimate overwrites play each pass, so
				// only the bid list keeps each suit's result.
				Round round = new Round(actualPlayers,null,0,0,null);
				round.Triumph = new Card(suit);
				this.EstimatePlay(round);
				if (play.Bet > minimiumBet)
				{
					bids.Add(new BiddedPlay(play.Bet, suit));
				}
			}
		}
		
		// SelectBestBid may receive an empty list when no suit beats the current bid.
		play = SelectBestBid(bids);
		ThinkBid ();
	}
	
	protected abstract BiddedPlay SelectBestBid(List<BiddedPlay> bids);
	
	public override void OnBidPlayReceived(BiddedPlay bid)
	{
		base.OnBidPlayReceived(bid);
		NotifiyBidSelected(bid);
	}

	/// <summary>
	/// A bid of 0 with clubs as its suit.
	/// </summary>
	protected BiddedPlay GetZeroBid()
	{
		var zeroBid = new BiddedPlay();
		zeroBid.Bet = 0;
		zeroBid.Suit = ECardSuit.clubs;
		return zeroBid;
	}
}
