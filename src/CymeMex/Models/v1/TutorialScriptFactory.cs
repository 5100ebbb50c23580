/*
 * Builds a scripted, local-only two-player tutorial match: a human host against a CPU opponent,
 * with rigged decks, starting fiefs and hands, and a fixed list of steps that play out the lesson
 * turn by turn. CreateFirstTutorial fills an AuthoritativeMatch with player entries, creates
 * Player objects from those entries, wraps them in a TutorialMatch, stacks the decks, and then
 * appends lambdas that each take the live match and return the next action. The lambdas run later,
 * against the match state at that moment, so each step depends on the cards placed, drawn or
 * destroyed by the steps before it. The public static fields expose creation methods as
 * CustomCreation delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	public partial class TutorialScriptFactory
	{
		public TutorialScriptFactory ()
		{

		}

		/// <summary>
		/// Holds CreateFirstTutorial as a CustomCreation delegate, so a caller can build this
		/// tutorial without reaching the private method.
		/// </summary>
		public static TutorialScriptFactory.CustomCreation ElredorFirstTutorial = CreateFirstTutorial;
		public static TutorialScriptFactory.CustomCreation ElredorSecondTutorial = CreateSecondTutorial;
		public static TutorialScriptFactory.CustomCreation ElredorThirdTutorial = CreateThirdTutorial;
		public static TutorialScriptFactory.CustomCreation ElredorFourthTutorial = CreateFourthTutorial;
		public static TutorialScriptFactory.CustomCreation ElredorFifthTutorial = CreateFifthTutorial;

		/// <summary>
		/// Builds and returns a complete AuthoritativeMatch with its TutorialMatch and script
		/// attached; nothing is kept between calls.
		/// </summary>
		private static AuthoritativeMatch CreateFirstTutorial ()
		{
			var authoritativeMatch = new AuthoritativeMatch ();
			authoritativeMatch.NumberOfPlayers = 2;
			authoritativeMatch.IsMatchOnlyLocal = true;
			// A fresh identifier is generated on every call, so two tutorial matches built from
			// this method never share one.
			authoritativeMatch.ServiceIdentifier = GUIDGenerator.NewGuid ();

			var playerMatchEntries = new List<PlayerMatchEntry> ();

			var humanPlayerEntry = TutorialScriptFactory.CreatePlayerMatchEntryForHumanPlayer ();
			// The opponent is named Wulfstan here, and the tutorial text below addresses him by
			// that name.
			var aiPlayerEntry = TutorialScriptFactory.CreatePlayerMatchEntryForCPU (1, AIType.Default, "Wulfstan");

			playerMatchEntries.Add (humanPlayerEntry);
			playerMatchEntries.Add (aiPlayerEntry);

			authoritativeMatch.PlayerMatchEntries = playerMatchEntries;
			// The human entry is also the host entry.
			authoritativeMatch.HostMatchEntry = humanPlayerEntry;


			// Create players.
			// Must be done before Deck can be made.
			var players = new List<IPlayer> ();
			// Players are created in entry order, human first and CPU second; the indexing of
			// tutorialMatch.Players below relies on TutorialMatch keeping that order.
			foreach (var entry in authoritativeMatch.PlayerMatchEntries)
			{
				var player = new Player ();
				player.Name = entry.User.Username;
				player.DeckColor = entry.PlayerColor;
				player.UserServiceIdentifier = entry.User.ServiceIdentifier;
				players.Add (player);
			}

			// Create Match
			var tutorialMatch = new TutorialMatch (players);
			authoritativeMatch.SceneName = MatchSceneName.WarTent;



			// Start specfic tutorial here:
			tutorialMatch.TutorialLevel = 0;

			// Index 0 is the human and index 1 is the CPU, because the entries were added in that
			// order.
			var humanPlayer = tutorialMatch.Players [0];
			var aiPlayer = tutorialMatch.Players [1];

			// Hack the decks
			var humanCards = new List<ICard> ();
			// The human deck totals 23 cards: 1 Vassal, 2 Land, 1 Champion, 1 Counter, 1
			// Marketplace, 1 Intrigue, 1 Monk, 1 Castle and 14 Palace. Each non-Palace type is
			// pulled out by type later, either into the opening hand or at a scripted end of turn.
			humanCards.AddRange (CreateCards (CardType.Vassal, 1));
			humanCards.AddRange (CreateCards (CardType.Land, 2));
			humanCards.AddRange (CreateCards (CardType.Champion, 1));
			humanCards.AddRange (CreateCards (CardType.Counter, 1));
			humanCards.AddRange (CreateCards (CardType.Marketplace, 1));
			humanCards.AddRange (CreateCards (CardType.Intrigue, 1));
			humanCards.AddRange (CreateCards (CardType.Monk, 1));
			humanCards.AddRange (CreateCards (CardType.Castle, 1));
			// Fourteen Palaces fill the rest of the deck.
			humanCards.AddRange (CreateCards (CardType.Palace, 14));
			var humanDeck = new TutorialDeck ("TutorialDeck", humanCards);

			var aiCards = new List<ICard> ();
			// The AI deck also totals 23 cards: 3 Lands and 20 Palaces. The script later plays a
			// Land on three AI turns and turns Palaces from the AI hand into towers.
			aiCards.AddRange (CreateCards (CardType.Land, 3));
			aiCards.AddRange (CreateCards (CardType.Palace, 20));
			var aiDeck = new TutorialDeck ("EllasDeck", aiCards);

			// Hack the players cards and fiefs
			humanPlayer.Deck = humanDeck;
			aiPlayer.Deck = aiDeck;

			// Each starting fief is built from a new card, not one popped from the deck. The human
			// fief starts with a Castle, and the AI fief starts with a Palace.
			humanPlayer.AddFief (new Fief (new Card (CardType.Castle, humanPlayer.Deck)));
			aiPlayer.AddFief (new Fief (new Card (CardType.Palace, aiPlayer.Deck)));

			// The opening hand is Vassal, Champion, Counter and both Lands, taken by type. That
			// leaves 18 cards in the deck: Castle, Marketplace, Intrigue, Monk and 14 Palaces.
			humanPlayer.AddCard (TutorialScriptFactory.PopCardFromDeck (humanPlayer.Deck, CardType.Vassal));
			humanPlayer.AddCard (TutorialScriptFactory.PopCardFromDeck (humanPlayer.Deck, CardType.Champion));
			humanPlayer.AddCard (TutorialScriptFactory.PopCardFromDeck (humanPlayer.Deck, CardType.Counter));
			humanPlayer.AddCard (TutorialScriptFactory.PopCardFromDeck (humanPlayer.Deck, CardType.Land));
			humanPlayer.AddCard (TutorialScriptFactory.PopCardFromDeck (humanPlayer.Deck, CardType.Land));

			aiPlayer.AddCard (TutorialScriptFactory.PopCardFromDeck (aiPlayer.Deck, CardType.Land));
			aiPlayer.AddCard (TutorialScriptFactory.PopCardFromDeck (aiPlayer.Deck, CardType.Land));

			// After its two Lands, the AI draws three more cards with PopCard, whatever that
			// returns, which gives it a five-card hand.
			for (int i = 0; (i < 3); i++)
			{
				aiPlayer.AddCard (aiPlayer.Deck.PopCard ());
			}

			// Each entry is a factory, not a ready-made action. It captures humanPlayer and
			// aiPlayer and reads hands, fiefs and the current turn only when the match invokes it.
			// The comments numbered 1 to 9 mark the scripted turns.
			var realTimeActions = new List<Func<IMatch, IOrtusAction>> ();

			// 1.
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					"We are first to act!",
					"Let us play a [h]Land Card[/h] to build up our Forces and our [h]Fief[/h]. We will get an [h]Army Card[/h] for placing a Land in our Earldom. Either an Infantry or if we are lucky a Knight.",
					true);
			});
			// The first Land goes into the Castle fief, and the reward is fixed as an ArmyKnight,
			// so the "if we are lucky" outcome is always the Knight.
			realTimeActions.Add ((match) => {
				return new TutorialAddLandAction (
					match, 
					humanPlayer, 
					humanPlayer.Hand.FirstCardOfType (CardType.Land), 
					humanPlayer.Fiefs [0],
					new List<ICard> (){ new Card (CardType.ArmyKnight) });
			});

			// 2.
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					string.Empty,
					"That was our action this turn. Let's be cautious and place our second [h]Land card[/h] down as a [h]Tower[/h]. This [h]Free Action[/h] will protect us and our Land from Wulfstan.",
					false);
			});
			realTimeActions.Add ((match) => {
				var towers = new CreateTowersAction (match, humanPlayer);
				// The hand is looked up only when this step runs, so it sees the hand after the
				// first Land was played into the fief.
				towers.AddTower (humanPlayer.Hand.FirstCardOfType (CardType.Land));
				return towers;
			});
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					string.Empty,
					"Let us see what Wulfstan will do. Draw a card from your [h]Earl Deck[/h] to end the turn.",
					false);
			});	
			realTimeActions.Add ((match) => {
				// The end-of-turn draw names the card to take, the Castle from the deck's cards,
				// instead of the top card. That Castle is played in turn 8.
				return new TutorialEndTurnAction (match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType (CardType.Castle));
			});

			// 3.
			realTimeActions.Add ((match) => {
				// The AI turn is fully scripted: it plays a Land that yields an Infantry, ends its
				// turn, and then the Viking turn removes a bead and ends.
				return new TutorialAddLandAction (
					match, 
					aiPlayer, 
					aiPlayer.Hand.FirstCardOfType (CardType.Land), 
					aiPlayer.Fiefs [0],
					new List<ICard> (){ new Card (CardType.ArmyInfantry) });
			});
			realTimeActions.Add ((match) => {
				return new EndTurnAction (match, aiPlayer, aiPlayer.Deck);
			});
			realTimeActions.Add ((match) => {
				return new VikingRemoveBeadAction (match);
			});
			realTimeActions.Add ((match) => {
				// The Viking turn acts for match.VikingsPlayer, read from the match passed in
				// rather than captured.
				return new EndVikingTurnAction (match, match.VikingsPlayer);
			});

			// 4.
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					"Wulfstan is still vulnerable.",
					"Let us take an aggressive risk, and place our [h]Vassal[/h] in our [h]Castle[/h], making him a [h]Lord[/h].",
					false);
			});

			realTimeActions.Add ((match) => {
				// Placing the Vassal into fief 0 makes it that fief's Lord. The attack in turn 6
				// reads it back through Fiefs[0].Lord.
				return new InstallLordAction (match, humanPlayer, humanPlayer.Hand.FirstCardOfType (CardType.Vassal), humanPlayer.Fiefs [0]);
			});
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					string.Empty,
					"He will serve us better in battle as a [h]Vassal Lord[/h]. Let us end our turn by drawing another card from our deck.",
					false);
			});
			realTimeActions.Add ((match) => {
				// This time the scripted draw is the Marketplace.
				return new TutorialEndTurnAction (match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType (CardType.Marketplace));
			});

			// 5.
			realTimeActions.Add ((match) => {
				return new TutorialAddLandAction (
					match, 
					aiPlayer, 
					aiPlayer.Hand.FirstCardOfType (CardType.Land), 
					aiPlayer.Fiefs [0],
					new List<ICard> (){ new Card (CardType.ArmyInfantry) });
			});
			// Two separate tower actions each turn one Palace from the AI hand into a tower. This
			// gives the AI the two towers and, with turns 3 and 5, the two Infantry that the
			// battle text counts.
			realTimeActions.Add ((match) => {
				var towers = new CreateTowersAction (match, aiPlayer);
				towers.AddTower (aiPlayer.Hand.FirstCardOfType (CardType.Palace));
				return towers;
			});
			realTimeActions.Add ((match) => {
				var towers = new CreateTowersAction (match, aiPlayer);
				towers.AddTower (aiPlayer.Hand.FirstCardOfType (CardType.Palace));
				return towers;
			});
			realTimeActions.Add ((match) => {
				return new EndTurnAction (match, aiPlayer, aiPlayer.Deck);
			});
			realTimeActions.Add ((match) => {
				return new VikingRemoveBeadAction (match);
			});
			realTimeActions.Add ((match) => {
				return new EndVikingTurnAction (match, match.VikingsPlayer);
			});

			// 6.
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					"Excellent.",
					"Wulfstan is cautious, but we can overcome his defenses and strip some of his [h]Land[/h] if we [h]Raid his Fief[/h]. Let us attack with everything we have at our command!",
					false);
			});
			realTimeActions.Add ((match) => {
				// Declares a raid on the AI's first fief. The steps below find this attack again
				// through match.CurrentTurn().MainAction.
				var attack = new AttackAction (match, humanPlayer, aiPlayer, aiPlayer.Fiefs [0], ActionType.AttackRaid, false);
				return attack;
			});
			realTimeActions.Add ((match) => {
				// The attacking force is the Lord from fief 0, the Champion from hand and the
				// Knight from the army pool. It is handed over as the already selected force of
				// the current turn's attack, cast with as IAttackAction.
				var attack = new DukedomMilitaryForce (match, humanPlayer);
				attack.Add (humanPlayer.Fiefs [0].Lord, humanPlayer.Fiefs [0], true);
				attack.Add (humanPlayer.Hand.FirstCardOfType (CardType.Champion), GameLocation.Hand, true);
				attack.Add (humanPlayer.ArmyHand.FirstCardOfType (CardType.ArmyKnight), GameLocation.ArmyPool, true);

				return new MilitaryForceSelectionAction (match, humanPlayer, (match.CurrentTurn ().MainAction as IAttackAction), true) { SelectedMilitaryForce = attack };
			});
			realTimeActions.Add ((match) => {
				return new TutorialSequentialAction (match, humanPlayer, "We have sent all we can.", new List<object>(), TutorialSubPanelPosition.Towers, 3.0f);
			});
			realTimeActions.Add ((match) => {
				var attackerCards = new List<object> ();
				// Collects the cards in the attack force so the panel can show what is being sent.
				foreach (CardOriginPair cardOriginPair in (match.CurrentTurn ().MainAction as IAttackAction).AttackForce.CardOriginPairs) {
					attackerCards.Add (cardOriginPair.Card);
				}

				return new TutorialSequentialAction (match, humanPlayer, "We are sending [h]5 damage[/h]", attackerCards, TutorialSubPanelPosition.Center, 3.0f);
			});
			realTimeActions.Add ((match) => {
				// These three panels break the stated 5 damage down as 2 to towers, 2 to army
				// cards and 1 to land. The breakdown holds only while the AI has exactly the two
				// towers and two Infantry placed in turns 3 and 5.
				return new TutorialSequentialAction (match, humanPlayer, "Wulfstan's [h]Two towers[/h] will absorb [h]2 damage[/h]", SafeLinq.ToList<ICard> (aiPlayer.Towers), TutorialSubPanelPosition.Center, 3.0f);
			});
			realTimeActions.Add ((match) => {
				return new TutorialSequentialAction (match, humanPlayer, "His [h]Two Army Cards[/h] will absorb [h]2 more damage[/h]", SafeLinq.ToList<ICard> (aiPlayer.ArmyHand), TutorialSubPanelPosition.Center, 3.0f);
			});
			realTimeActions.Add ((match) => {
				return new TutorialSequentialAction (match, humanPlayer, "But our last [h]1 point[/h] should [h]Strip his Land[/h]!", SafeLinq.ToList<ICard> (aiPlayer.Fiefs [0].Properties), TutorialSubPanelPosition.Center, 3.0f);
			});
			realTimeActions.Add ((match) => {
				return new TutorialSequentialAction (match, humanPlayer, "Let the battle begin!", new List<object>(), TutorialSubPanelPosition.Towers, 3.0f);
			});
			realTimeActions.Add ((match) => {
				// The AI defends with every card in its army hand, each added from the army pool.
				var defense = new DukedomMilitaryForce (match, aiPlayer);
				foreach (ICard card in aiPlayer.ArmyHand) {
					defense.Add (card, GameLocation.ArmyPool, true);
				}
				return new MilitaryForceSelectionAction (match, aiPlayer, match.CurrentTurn ().MainAction as IAttackAction, false) { SelectedMilitaryForce = defense };
			});
			realTimeActions.Add ((match) => {
				// The battle card drawn is forced to BattleNormal, so the battle type never
				// varies.
				return new TutorialDrawBattleCardAction (match, aiPlayer, (match.CurrentTurn ().MainAction as IAttackAction), CardType.BattleNormal);
			});
			realTimeActions.Add ((match) => {
				return new TutorialSequentialAction (match, humanPlayer, "Wonderful! It is a [h]Normal Battle[/h].", new List<object>(), TutorialSubPanelPosition.Towers, 3.0f);
			});
			realTimeActions.Add ((match) => {
				var defenderCards = new List<object> ();
				foreach (CardOriginPair cardOriginPair in (match.CurrentTurn ().MainAction as IAttackAction).DefenseForce.CardOriginPairs) {
					defenderCards.Add (cardOriginPair.Card);
				}
				return new TutorialSequentialAction (match, humanPlayer, "Wulfstan sent only [h]2 damage[/h]", defenderCards, TutorialSubPanelPosition.Towers, 3.0f);
			});
			realTimeActions.Add ((match) => {
				// Finds the Vassal in the attack force by card type so the panel can highlight it.
				var killedVassal = (SafeLinq.FirstOrDefault<CardOriginPair> ((match.CurrentTurn ().MainAction as IAttackAction).AttackForce.CardOriginPairs, x => x.Card.Type.Equals (CardType.Vassal)).Card);
				return new TutorialSequentialAction (match, humanPlayer, "Our [h]Vassal Lord[/h] takes [h]1 Damage[/h] but will live.", new List<object> (){ killedVassal }, TutorialSubPanelPosition.Center, 3.0f);
			});
			realTimeActions.Add ((match) => {
				// The Champion is looked up the same way. The variable name is reused, but here it
				// holds the Champion.
				var killedVassal = (SafeLinq.FirstOrDefault<CardOriginPair> ((match.CurrentTurn ().MainAction as IAttackAction).AttackForce.CardOriginPairs, x => x.Card.Type.Equals (CardType.Champion)).Card);
				return new TutorialSequentialAction (match, humanPlayer, "Our [h]Champion[/h] was played from hand and will be discarded.\nIt can take the additional [h]1 Damage[/h].", new List<object> (){ killedVassal }, TutorialSubPanelPosition.Center, 4.0f);
			});
			realTimeActions.Add ((match) => {
				var knight = (SafeLinq.FirstOrDefault<CardOriginPair> ((match.CurrentTurn ().MainAction as IAttackAction).AttackForce.CardOriginPairs, x => x.Card.Type.Equals (CardType.ArmyKnight)).Card);
				return new TutorialSequentialAction (match, humanPlayer, "This leaves our [h]Knight[/h] untouched.\nIt will survive!", new List<object> (){ knight }, TutorialSubPanelPosition.Center, 3.0f);
			});
			realTimeActions.Add ((match) => {
				var attack = (match.CurrentTurn ().MainAction as AttackAction);
				// The human's damage is assigned automatically through AutoAssignRequiredDamage,
				// with no choice left to the player.
				var human = new DamageAssignment (humanPlayer, attack, true);
				human.AutoAssignRequiredDamage (false);
				return new MilitaryDamageAssignmentAction (match, humanPlayer, attack, true) { DamageAssignment = human };
			});
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					string.Empty,
					"Two of our damage points were absorbed by his [h]Two Towers[/h]. Two more points killed his [h]Two Infantry[/h]. And the final point struck his [h]Land[/h]!",
					false);
			});
			realTimeActions.Add ((match) => {
				var attack = (match.CurrentTurn ().MainAction as AttackAction);
				var ai = new DamageAssignment (aiPlayer, attack, false);
				ai.AutoAssignRequiredDamage (false);
				// After the automatic assignment, one more point is put on the property at index 1
				// of the AI's first fief. The struck Land is chosen by its position in Properties,
				// not found by type.
				ai.AssignDamage (aiPlayer.Fiefs [0].Properties [1], 1);
				return new MilitaryDamageAssignmentAction (match, aiPlayer, attack, false) { DamageAssignment = ai };
			});
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					"It's time to claim our spoils!",
					"Because we have a [h]Vassal Lord[/h] in the battle we can seize a destroyed [h]Property[/h]. In this case we have taken one of Wulfstan's [h]Lands![/h]",
					false);
			});

			realTimeActions.Add ((match) => {
				var attack = (match.CurrentTurn ().MainAction as AttackAction);
				// Takes the first Land among the attack's spoils and adds it to the human's first
				// fief. It depends on the damage step above having put a Land into Spoils.
				var add = new SpoilsAddPropertyAction (match, humanPlayer, attack.Spoils.FirstCardOfType (CardType.Land), humanPlayer.Fiefs [0], attack);
				return add;
			});
			realTimeActions.Add ((match) => {
				// The scripted draw this turn is the Intrigue.
				return new TutorialEndTurnAction (match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType (CardType.Intrigue));
			});

			// 7.
			realTimeActions.Add ((match) => {
				// This AI turn repeats turn 5 but builds only one Palace tower.
				return new TutorialAddLandAction (
					match, 
					aiPlayer, 
					aiPlayer.Hand.FirstCardOfType (CardType.Land), 
					aiPlayer.Fiefs [0],
					new List<ICard> (){ new Card (CardType.ArmyInfantry) });
			});
			realTimeActions.Add ((match) => {
				var towers = new CreateTowersAction (match, aiPlayer);
				towers.AddTower (aiPlayer.Hand.FirstCardOfType (CardType.Palace));
				return towers;
			});
			realTimeActions.Add ((match) => {
				return new EndTurnAction (match, aiPlayer, aiPlayer.Deck);
			});
			realTimeActions.Add ((match) => {
				return new VikingRemoveBeadAction (match);
			});
			realTimeActions.Add ((match) => {
				return new EndVikingTurnAction (match, match.VikingsPlayer);
			});

			// 8.	
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					"He is wounded but still dangerous.",
					"We cannot risk losing our only [h]Castle[/h] and being defeated. Let us place another [h]Castle[/h] to create a second [h]Fief[/h].",
					false);
			});

			realTimeActions.Add ((match) => {
				// Builds the second fief from the Castle drawn at the end of turn 2.
				return new BuildFiefAction (match, humanPlayer, humanPlayer.Hand.FirstCardOfType (CardType.Castle));
			});
			realTimeActions.Add ((match) => {
				// The last scripted draw is the Monk, which leaves only Palaces in the human deck.
				return new TutorialEndTurnAction (match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType (CardType.Monk));
			});

			// 9.
			realTimeActions.Add ((match) => {
				return new TutorialInterstitialAction (
					match,
					humanPlayer,
					"You have survived your first test.",
					"[h]Wulfstan[/h] may have been humbled on the battle field, but he will not give up easily. He will employ any means violent or political to defeat us.",
					true);
			});

			// Set the match in the Auth
			tutorialMatch.RealTimeActions = realTimeActions;
			// RealTimeActions is set before the match is attached, so the returned
			// AuthoritativeMatch carries the whole script.
			authoritativeMatch.Match = tutorialMatch;
			return authoritativeMatch;
		}
	}
}
