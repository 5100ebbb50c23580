/*
 * Builds a local-only, two-player scripted tutorial match with one human host entry and one CPU
 * entry, and wraps it in an authoritative match record. A tutorial match is created whose players
 * copy their name, colour and service identifier from those entries. It then stages a fixed
 * starting board: decks, fiefs, tower cards, hands, army cards, a discard and viking beads. Last,
 * it attaches an ordered list of action factories that script each step of the lesson. Each
 * factory receives the live match, so current-turn actions and hand lookups are read when that
 * step is produced, and later steps rely on what earlier ones created.
 */
namespace CymeMex.Models.v1 {
    using CymeMex.Utilities.Shared;
    using System;
    using System.Collections.Generic;

    public partial class TutorialScriptFactory {
        /// <summary>
        /// Returns the authoritative match with its Match set to the tutorial match, so callers get
        /// both the service-side record and the playable scripted state from one call.
        /// </summary>
        private static DTO.v1.AuthoritativeMatch CreateSecondTutorial() {
            var hostEntry = CreatePlayerMatchEntryForHumanPlayer();
            // The host entry goes first; later code treats tutorialMatch.Players[0] as the human
            // and Players[1] as the CPU opponent, so this order matters.
            var playerEntries = new List<DTO.v1.PlayerMatchEntry> {
            hostEntry,
                CreatePlayerMatchEntryForCPU(1, AIType.Default, "Wulfstan"),
            };
            // NumberOfPlayers is set by hand and matches the two entries in playerEntries.
            var authMatch = new DTO.v1.AuthoritativeMatch {
                NumberOfPlayers = 2,
                IsMatchOnlyLocal = true,
                ServiceIdentifier = GUIDGenerator.NewGuid(),
                PlayerMatchEntries = playerEntries,
                HostMatchEntry = hostEntry
            };
            var players = new List<IPlayer>();
            // Builds one Player per entry, in entry order, from the entry's user and colour.
            foreach (var playerEntry in authMatch.PlayerMatchEntries) {
                var player = new Player();
                player.Name = playerEntry.User.Username;
                player.DeckColor = playerEntry.PlayerColor;
                player.UserServiceIdentifier = playerEntry.User.ServiceIdentifier;
                players.Add(player);
            }
            var tutorialMatch = new TutorialMatch(players);
            authMatch.SceneName = DTO.v1.MatchSceneName.Pub;

            tutorialMatch.TutorialLevel = 1;
            var humanPlayer = tutorialMatch.Players[0];
            var aiPlayer = tutorialMatch.Players[1];
            // The human deck holds 2 + 1 + 1 + 1 + 1 + 1 + 11 = 18 cards. The script draws
            // Counter, Marketplace, Intrigue and Land cards into the hand by type. It also looks
            // up Monk, Banquet and Counter cards in the deck at the scripted end turns, so each of
            // those types must be present here.
            var humanTutorialCards = new List<ICard>();
            humanTutorialCards.AddRange(CreateCards(CardType.Counter, 2));
            humanTutorialCards.AddRange(CreateCards(CardType.Marketplace, 1));
            humanTutorialCards.AddRange(CreateCards(CardType.Land, 1));
            humanTutorialCards.AddRange(CreateCards(CardType.Intrigue, 1));
            humanTutorialCards.AddRange(CreateCards(CardType.Monk, 1));
            humanTutorialCards.AddRange(CreateCards(CardType.Banquet, 1));
            humanTutorialCards.AddRange(CreateCards(CardType.Palace, 11));

            // The CPU deck holds 1 + 2 + 1 + 15 = 19 cards. Its Treachery, both Vassals and the
            // Castle are the cards later drawn into the CPU hand by type.
            var aiTutorialCards = new List<ICard>();
            aiTutorialCards.AddRange(CreateCards(CardType.Treachery, 1));
            aiTutorialCards.AddRange(CreateCards(CardType.Vassal, 2));
            aiTutorialCards.AddRange(CreateCards(CardType.Castle, 1));
            aiTutorialCards.AddRange(CreateCards(CardType.Palace, 15));

            humanPlayer.Deck = new TutorialDeck("TutorialDeck", humanTutorialCards);
            aiPlayer.Deck = new TutorialDeck("EllasDeck", aiTutorialCards);

            // The human's first fief gets a Castle, two Lands and a Vassal lord, and a second,
            // empty Castle fief is added. Fiefs[0] is the fief the script targets with Treachery,
            // takes its Lord from, and fills with spoils and the Marketplace.
            humanPlayer.AddFief(new Fief(new Card(CardType.Castle, humanPlayer.Deck)));
            humanPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.Fiefs[0].SetLord(new Card(CardType.Vassal, humanPlayer.Deck));
            humanPlayer.AddFief(new Fief(new Card(CardType.Castle, humanPlayer.Deck)));
            humanPlayer.AddTowerCard(new Card(CardType.Palace, humanPlayer.Deck));

            // The CPU's single fief is built on a Palace card with exactly two Lands. The intrigue
            // step later selects Properties[0] and Properties[1], so it needs both to exist.
            aiPlayer.AddFief(new Fief(new Card(CardType.Palace, aiPlayer.Deck)));
            aiPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, aiPlayer.Deck));
            aiPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, aiPlayer.Deck));
            for (int i = 0; i < 3; i++) {
                aiPlayer.AddTowerCard(new Card(CardType.Palace, aiPlayer.Deck));
            }

            // Takes two beads off the vikings before play starts.
            for (int i = 0; i < 2; i++) {
                tutorialMatch.Vikings.RemoveBead();
            }

            // Seeds the human with a discarded Champion, four hand cards drawn from the deck by
            // type, and one Knight army card.
            humanPlayer.AddDiscardedCard(new Card(CardType.Champion, humanPlayer.Deck));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Counter));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Marketplace));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Intrigue));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Land));
            humanPlayer.AddArmyCard(new Card(CardType.ArmyKnight));

            // The CPU hand gets the Treachery, both Vassals and the Castle, which the CPU steps
            // below play in that sequence.
            aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Treachery));
            aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Vassal));
            aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Vassal));
            aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Castle));
            aiPlayer.AddArmyCard(new Card(CardType.ArmyKnight));

            // Each entry is a factory, not a built action. This defers reading
            // match.CurrentTurn().MainAction and FirstCardOfType until the step is produced. For
            // example, the two CPU Vassal plays each look up the hand at their own run time.
            var realTimeActions = new List<Func<IMatch, IOrtusAction>>();
            // The last constructor argument is true only on this first interstitial and on the
            // closing one, and false on all the others.
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "Political Turmoil",
                "I fear that Wulfstan is plotting against our new [h]Vassal Lord[/h]. But we have an [h]Allies Card[/h], so let us prepare for the worst.",
                true));
            // The CPU plays Treachery against the human's Fiefs[0]. The Counter, Vassal and resign
            // steps that follow read the current turn's MainAction as IPoliticsAction, so they
            // rely on this Treachery being that main action.
            realTimeActions.Add(match => new TreacheryAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Treachery), humanPlayer, humanPlayer.Fiefs[0]));
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "",
                "Wulfstan is using a [h]Treachery Card[/h] to try and remove our [h]Vassal Lord[/h] and its entire [h]Fief[/h]. Fortunately we have an [h]Allies Card[/h] to foil his scheme.",
                false));
            realTimeActions.Add(match => new CounterAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Counter), match.CurrentTurn().MainAction as IPoliticsAction));
            // The CPU adds a Vassal from its hand, so its origin location is the hand.
            realTimeActions.Add(match => new PlayVassalAsPoliticsAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Vassal), match.CurrentTurn().MainAction as IPoliticsAction, new OrtusLocation(GameLocation.Hand)));
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "A Political Struggle!",
                "Only [h]Vassals[/h] matter in this struggle. Fortunately, we do have our [h]Vassal Lord[/h]. Send him out to test Wulfstan's resolve.",
                false));
            // The human's Vassal comes from Fiefs[0].Lord, so the origin passed is that fief
            // rather than the hand.
            realTimeActions.Add(match => new PlayVassalAsPoliticsAction(match, humanPlayer, humanPlayer.Fiefs[0].Lord, match.CurrentTurn().MainAction as IPoliticsAction, new OrtusLocation(humanPlayer.Fiefs[0])));
            realTimeActions.Add(match => new PlayVassalAsPoliticsAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Vassal), match.CurrentTurn().MainAction as IPoliticsAction, new OrtusLocation(GameLocation.Hand)));
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "",
                "Alas, he was better prepared than I hoped. We have no more [h]Vassals[/h] to contest this [h]Political Struggle[/h]. We must concede and deal with the consequences.",
                false));
            // The human resigns the struggle started by the Treachery. The CPU's end turn and the
            // viking bead removal and end turn then close the round, and the same three steps
            // close later rounds.
            realTimeActions.Add(match => new ResignPoliticsBattleAction(match, humanPlayer, match.CurrentTurn().MainAction as IPoliticsAction));
            realTimeActions.Add(match => new EndTurnAction(match, aiPlayer, aiPlayer.Deck));
            realTimeActions.Add(match => new VikingRemoveBeadAction(match));
            realTimeActions.Add(match => new EndVikingTurnAction(match, match.VikingsPlayer));
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "All is not Lost",
                "Like Wulfstan, we can also use [h]Politics[/h]. Let us use our [h]Intrigue Card[/h] to steal both of his [h]Lands[/h]. Perhaps he has no true [h]Allies[/h].",
                false));
            // The human's Intrigue targets the CPU's Fiefs[0]. The CPU then resigns, and the next
            // steps read this IntrigueAction back from the current turn's MainAction.
            realTimeActions.Add(match => new IntrigueAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Intrigue), aiPlayer, aiPlayer.Fiefs[0]));
            realTimeActions.Add(match => new ResignPoliticsBattleAction(match, aiPlayer, match.CurrentTurn().MainAction as IPoliticsAction));
            // Both CPU Lands are chosen by index, each passed once to AddOrRemoveStolenCard.
            realTimeActions.Add(match => {
                var intrigueAction = match.CurrentTurn().MainAction as IntrigueAction;
                var chooseAction = new IntrigueFiefChooseStolenCardsAction(match, intrigueAction);
                chooseAction.AddOrRemoveStolenCard(aiPlayer.Fiefs[0].Properties[0]);
                chooseAction.AddOrRemoveStolenCard(aiPlayer.Fiefs[0].Properties[1]);
                return chooseAction;
            });
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "Wonderful.",
                "He had no [h]Allies[/h] to counter our [h]Intrigue[/h]. Claim those [h]Lands[/h] and place them in our [h]Fief[/h].",
                false));
            // Spoils[0] and Spoils[1] are taken one per step into the human's Fiefs[0], matching
            // the two Lands chosen as stolen cards.
            realTimeActions.Add(match => {
                var intrigueAction = match.CurrentTurn().MainAction as IntrigueAction;
                return new SpoilsAddPropertyAction(match, humanPlayer, intrigueAction.Spoils[0], humanPlayer.Fiefs[0], intrigueAction);
            });
            realTimeActions.Add(match => {
                var intrigueAction = match.CurrentTurn().MainAction as IntrigueAction;
                return new SpoilsAddPropertyAction(match, humanPlayer, intrigueAction.Spoils[1], humanPlayer.Fiefs[0], intrigueAction);
            });
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "Good.",
                "We can still [h]Field[/h] our [h]Knight[/h], but Wulfstan cannot [h]Field[/h] or [h]Recruit[/h] any [h]Armies[/h].",
                false));
            // Ends the human turn and passes along the Monk card found in the human deck at that
            // moment.
            realTimeActions.Add(match => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Monk)));
            realTimeActions.Add(match => new EndTurnAction(match, aiPlayer, aiPlayer.Deck));
            realTimeActions.Add(match => new VikingRemoveBeadAction(match));
            realTimeActions.Add(match => new EndVikingTurnAction(match, match.VikingsPlayer));
            // ToList() takes the fief's properties as they stand when this step is produced, after
            // the stolen Lands were added.
            realTimeActions.Add(match => new TutorialSequentialAction(match, humanPlayer, "Let us increase the power of our [h]Lands[/h].", humanPlayer.Fiefs[0].Properties.ToList(), TutorialSubPanelPosition.Towers, 3f));
            // The Marketplace from the hand is added to Fiefs[0], where the Lands are.
            realTimeActions.Add(match => new AddPropertyAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Marketplace), humanPlayer.Fiefs[0]));
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "We may yet overpower him.",
                "We may now field two [h]Armies[/h] for every [h]Land[/h] in the same [h]Fief[/h] as our [h]Market Town[/h].", false));
            realTimeActions.Add(match => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Banquet)));
            // The CPU builds a new fief from the Castle in its hand.
            realTimeActions.Add(match => new BuildFiefAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Castle)));
            realTimeActions.Add(match => new EndTurnAction(match, aiPlayer, aiPlayer.Deck));
            realTimeActions.Add(match => new VikingRemoveBeadAction(match));
            realTimeActions.Add(match => new EndVikingTurnAction(match, match.VikingsPlayer));
            // No targets are passed, so this step shows text only.
            realTimeActions.Add(match => new TutorialSequentialAction(match, humanPlayer, "Let us take advantage of our [h]Market Town[/h]", new List<object>(), TutorialSubPanelPosition.Towers, 3f));
            // Properties.Get(1) and Get(2) pick items by position, so they depend on the property
            // order built by the earlier steps.
            realTimeActions.Add(match => new TutorialSequentialAction(match, humanPlayer, "Now that we have a [h]Land[/h] and [h]Market Town[/h] in a single [h]Fief[/h]...", new List<object>() { humanPlayer.Fiefs[0].Properties.Get (1), humanPlayer.Fiefs[0].Properties.Get(2) }, TutorialSubPanelPosition.Fiefs, 3f));
            realTimeActions.Add(match => new TutorialSequentialAction(match, humanPlayer, "...when we [h]Recruit[/h] we draw two [h]Army cards[/h] instead of the normal one", new List<object>() { humanPlayer.Fiefs[0].Properties.Get(1), humanPlayer.Fiefs[0].Properties.Get(2) }, TutorialSubPanelPosition.Towers, 3f));
            // Two new army cards, an Infantry and a Knight, are passed, matching the text that
            // recruiting draws two.
            realTimeActions.Add(match => new TutorialTrainTroopsAction(match, humanPlayer, new List<ICard>() { new Card(CardType.ArmyInfantry), new Card(CardType.ArmyKnight) }));
            realTimeActions.Add(match => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Counter)));
            // The closing interstitial takes true as its last argument, like the opening one.
            realTimeActions.Add(match => new TutorialInterstitialAction(match, humanPlayer,
                "",
                "We have survived his political games, and grown in strength. I pray that it is only a matter of time before we have rid ourselves of this pretender!",
                true));
            // The script is stored once it is complete.
            tutorialMatch.RealTimeActions = realTimeActions;

            // The CPU starts because the first playable step is its Treachery.
            tutorialMatch.StartingPlayer = aiPlayer;
            authMatch.Match = tutorialMatch;
            return authMatch;
        }

    }

}
