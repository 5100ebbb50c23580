/*
 * Builds the scripted moves of tutorial matches. Static helpers take cards out of decks, make runs
 * of new cards, and create match entries: CPU players get a colour from their seat number, and the
 * human is Blue, using the logged-in user or a guest. One-line factories return the fixed Viking
 * actions for several tutorials. Two nested step classes share two player fields, which the caller
 * must set first, and each method builds one action for the next step from the match as it stands.
 * Many steps look up the current turn's main action or the first card of a type in a hand or deck,
 * so they only work in script order, after earlier steps have run.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    public partial class TutorialScriptFactory
    {
        /// <summary>
        /// Finds the first card of the requested type in the deck's card list, then removes that
        /// same instance from the deck, so the caller holds a card the deck no longer contains.
        /// </summary>
        private static ICard PopCardFromDeck(IFiniteDeck deck, CardType cardtype)
        {
            ICard card = deck.Cards.FirstCardOfType(cardtype);
            deck.RemoveCard(card);

            return card;
        }

        /// <summary>
        /// Each pass adds a distinct new Card, so the list holds separate instances rather than one
        /// shared card. A quantity of zero or less skips the loop and returns an empty list.
        /// </summary>
        private static List<ICard> CreateCards(CardType cardtype, int quantity)
        {
            List<ICard> cards = new List<ICard>();

            for (int i = 0; i < quantity; i++)
            {
                cards.Add(new Card(cardtype));
            }
            return cards;
        }

        /// <summary>
        /// CPU entry with a prebuilt deck. A new GUID is drawn on each call, so CPUs with the same
        /// username still get distinct service identifiers.
        /// </summary>
        private static DTO.v1.PlayerMatchEntry CreatePlayerMatchEntryForCPU(int playerNumber, AIType type, PrebuiltDeckType playerDeckType, string username)
        {
            var entry = new DTO.v1.PlayerMatchEntry();
            entry.User = new DTO.v1.User { Username = username, ServiceIdentifier = GUIDGenerator.NewGuid() };
            entry.PlayerAIType = type;
            entry.Deck = PrebuiltDeckFactory.DeckWithType(playerDeckType);

            // Seats 1, 2 and 3 map to Red, Green and Yellow, which stay apart from the human's
            // Blue. Any other number, such as 0 or 4, throws instead of leaving the colour unset.
            switch (playerNumber)
            {
                case 1:
                    entry.PlayerColor = PlayerColor.Red;
                    break;
                case 2:
                    entry.PlayerColor = PlayerColor.Green;
                    break;
                case 3:
                    entry.PlayerColor = PlayerColor.Yellow;
                    break;
                default:
                    throw new Exception("Unsupported playerNumber for CPU");
            }

            return entry;
        }

        /// <summary>
        /// The human is given the stored logged-in user when there is one. Otherwise a guest user
        /// named "Player 1" is made with a fresh GUID, so two guest entries never share an
        /// identifier.
        /// </summary>
        private static DTO.v1.PlayerMatchEntry CreatePlayerMatchEntryForHumanPlayer(PrebuiltDeckType playerDeckType)
        {
            var entry = new DTO.v1.PlayerMatchEntry();
            if (CymeMexSettings.Instance.IsLoggedIn)
            {
                entry.User = CymeMexSettings.Instance.LoggedInUser;
            }
            else
            {
                entry.User = new DTO.v1.User { Username = "Player 1", ServiceIdentifier = GUIDGenerator.NewGuid() };
            }
            // The deck is assigned after the user branch, so logged-in and guest players receive
            // the same prebuilt deck type.
            entry.Deck = PrebuiltDeckFactory.DeckWithType(playerDeckType);
            entry.PlayerColor = PlayerColor.Blue;
            entry.PlayerAIType = AIType.NotAI;
            return entry;
        }

        /// <summary>
        /// Same seat-to-colour mapping as the overload above, but Deck is never assigned, so the
        /// entry keeps whatever deck the PlayerMatchEntry constructor leaves.
        /// </summary>
        private static DTO.v1.PlayerMatchEntry CreatePlayerMatchEntryForCPU(int playerNumber, AIType type, string username)
        {
            var entry = new DTO.v1.PlayerMatchEntry();
            entry.User = new DTO.v1.User { Username = username, ServiceIdentifier = GUIDGenerator.NewGuid() };
            entry.PlayerAIType = type;

            switch (playerNumber)
            {
                case 1:
                    entry.PlayerColor = PlayerColor.Red;
                    break;
                case 2:
                    entry.PlayerColor = PlayerColor.Green;
                    break;
                case 3:
                    entry.PlayerColor = PlayerColor.Yellow;
                    break;
                default:
                    throw new Exception("Unsupported playerNumber for CPU");
            }

            return entry;
        }

        /// <summary>
        /// Deckless counterpart of the human entry. User, colour and AI type are set exactly as in
        /// the overload that takes a deck type, but Deck is not.
        /// </summary>
        private static DTO.v1.PlayerMatchEntry CreatePlayerMatchEntryForHumanPlayer()
        {
            var entry = new DTO.v1.PlayerMatchEntry();
            if (CymeMexSettings.Instance.IsLoggedIn)
            {
                entry.User = CymeMexSettings.Instance.LoggedInUser;
            }
            else
            {
                entry.User = new DTO.v1.User { Username = "Player 1", ServiceIdentifier = GUIDGenerator.NewGuid() };
            }
            entry.PlayerColor = PlayerColor.Blue;
            entry.PlayerAIType = AIType.NotAI;
            return entry;
        }

        /// <summary>
        /// Each Viking step factory builds a fresh action bound to the match passed in when the
        /// script reaches that step. End-turn steps read match.VikingsPlayer at that moment instead
        /// of holding a player reference.
        /// </summary>
        private static IOrtusAction FirstTutorialRemoveVikingBead1(IMatch match)
        {
            return new VikingRemoveBeadAction(match);
        }
        private static IOrtusAction FirstTutorialEndVikingTurn1(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction FirstTutorialRemoveVikingBead2(IMatch match)
        {
            return new VikingRemoveBeadAction(match);
        }
        private static IOrtusAction FirstTutorialEndVikingTurn2(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction FirstTutorialRemoveVikingBead3(IMatch match)
        {
            return new VikingRemoveBeadAction(match);
        }
        private static IOrtusAction FirstTutorialEndVikingTurn3(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction SecondTutorialRemoveVikingBead1(IMatch match)
        {
            return new VikingRemoveBeadAction(match);
        }
        private static IOrtusAction SecondTutorialEndVikingTurn1(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction SecondTutorialRemoveVikingBead2(IMatch match)
        {
            return new VikingRemoveBeadAction(match);
        }
        private static IOrtusAction SecondTutorialEndVikingTurn2(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction SecondTutorialRemoveVikingBead3(IMatch match)
        {
            return new VikingRemoveBeadAction(match);
        }
        private static IOrtusAction SecondTutorialEndVikingTurn3(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction ThirdTutorialRemoveVikingBead1(IMatch match)
        {
            return new VikingRemoveBeadAction(match);
        }
        private static IOrtusAction ThirdTutorialEndVikingTurn1(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction ThirdTutorialRemoveVikingBead2(IMatch match)
        {
            return new VikingRemoveBeadAction(match);
        }
        /// <summary>
        /// The Viking draw is scripted: these three new cards (one Chieftain and two Vikings) are
        /// handed to the draw action directly instead of being drawn from a deck, so the tutorial
        /// shows the same stronger army every time.
        /// </summary>
        private static IOrtusAction ThirdTutorialDrawChieftainAndTwoVikings(IMatch match)
        {
            var strongerArmy = new List<ICard>();
            strongerArmy.Add(new Card(CardType.VikingArmyChieftain));
            strongerArmy.Add(new Card(CardType.VikingArmyViking));
            strongerArmy.Add(new Card(CardType.VikingArmyViking));
            return new TutorialVikingDrawCardsAction(match, strongerArmy);
        }
        /// <summary>
        /// A single new Viking card gives the weaker army shown against the three-card draw before
        /// it.
        /// </summary>
        private static IOrtusAction ThirdTutorialDrawOneViking(IMatch match)
        {
            var weakerArmy = new List<ICard>();
            weakerArmy.Add(new Card(CardType.VikingArmyViking));
            return new TutorialVikingDrawCardsAction(match, weakerArmy);
        }
        private static IOrtusAction ThirdTutorialEndVikingTurn2(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction FourthTutorialDrawOneViking(IMatch match)
        {
            var weakerArmy = new List<ICard>();
            weakerArmy.Add(new Card(CardType.VikingArmyViking));
            return new TutorialVikingDrawCardsAction(match, weakerArmy);
        }
        /// <summary>
        /// A single Chieftain is injected as the whole draw. The next Chieftain draw builds its own
        /// list and card, so the two steps never share an instance.
        /// </summary>
        private static IOrtusAction FourthTutorialDrawChieftain1(IMatch match)
        {
            var stronkerArmy = new List<ICard>();
            stronkerArmy.Add(new Card(CardType.VikingArmyChieftain));
            return new TutorialVikingDrawCardsAction(match, stronkerArmy);
        }
        private static IOrtusAction FourthTutorialEndVikingTurn1(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        private static IOrtusAction FourthTutorialDrawChieftain2(IMatch match)
        {
            var stronkerArmy = new List<ICard>();
            stronkerArmy.Add(new Card(CardType.VikingArmyChieftain));
            return new TutorialVikingDrawCardsAction(match, stronkerArmy);
        }
        private static IOrtusAction FourthTutorialEndVikingTurn2(IMatch match)
        {
            return new EndVikingTurnAction(match, match.VikingsPlayer);
        }
        /// <summary>
        /// All three of these fifth-tutorial draws inject one new Viking card each, so three
        /// separate Viking instances come out of three separate actions.
        /// </summary>
        private static IOrtusAction FifthTutorialDrawOneViking1(IMatch match)
        {
            var weakerArmy = new List<ICard>();
            weakerArmy.Add(new Card(CardType.VikingArmyViking));
            return new TutorialVikingDrawCardsAction(match, weakerArmy);
        }
        private static IOrtusAction FifthTutorialDrawOneViking2(IMatch match)
        {
            var weakerArmy = new List<ICard>();
            weakerArmy.Add(new Card(CardType.VikingArmyViking));
            return new TutorialVikingDrawCardsAction(match, weakerArmy);
        }
        private static IOrtusAction FifthTutorialDrawOneViking3(IMatch match)
        {
            var weakerArmy = new List<ICard>();
            weakerArmy.Add(new Card(CardType.VikingArmyViking));
            return new TutorialVikingDrawCardsAction(match, weakerArmy);
        }
        /// <summary>
        /// Holds the scripted steps of the land-building and raid tutorial. Both player fields
        /// start unset and must be assigned before any step runs. Steps look up cards by type in
        /// hands, decks and fiefs when called, so each one depends on the state the earlier steps
        /// left behind.
        /// </summary>
        private sealed class LandAndRaidSteps
        {
            internal IPlayer humanPlayer;
            internal IPlayer aiPlayer;
            public LandAndRaidSteps()
            {
            }

            internal IOrtusAction announceFirstToAct(IMatch match)
            {
                // Only this step and announceFirstTestSurvived pass true as the last argument in
                // this class; every other interstitial here passes false.
                return new TutorialInterstitialAction(match, humanPlayer,
                    "We are first to act!",
                    "Let us play a [h]Land Card[/h] to build up our Forces and our [h]Fief[/h]. We will get an [h]Army Card[/h] for placing a Land in our Earldom. Either an Infantry or if we are lucky a Knight.",
                    true);
            }

            internal IOrtusAction humanAddsLand(IMatch match)
            {
                // Takes the first Land in the human's hand and places it in the first fief.
                var landCard = humanPlayer.Hand.FirstCardOfType(CardType.Land);
                var landFief = humanPlayer.Fiefs[0];
                // The army reward is a scripted new Knight rather than a random draw.
                // humanSelectsAttackForce later fetches this Knight from the army hand for the
                // raid.
                var armyCards = new List<ICard>();
                armyCards.Add(new Card(CardType.ArmyKnight));
                return new TutorialAddLandAction(match, humanPlayer, landCard, landFief, armyCards);
            }

            internal IOrtusAction suggestLandTower(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer, 
                    String.Empty,
                    "That was our action this turn. Let's be cautious and place our second [h]Land card[/h] down as a [h]Tower[/h]. This [h]Free Action[/h] will protect us and our Land from Wulfstan.",
                    false);
            }

            internal IOrtusAction humanBuildsLandTower(IMatch match)
            {
                var action = new CreateTowersAction(match, humanPlayer);
                // This takes the first Land in hand again. It is a different card from the one
                // humanAddsLand used only if that step's action has taken its card out of the hand
                // before this step runs.
                action.AddTower(humanPlayer.Hand.FirstCardOfType(CardType.Land));
                return action;
            }

            internal IOrtusAction suggestEndingTurn(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer, 
                    String.Empty, 
                    "Let us see what Wulfstan will do. Draw a card from your [h]Earl Deck[/h] to end the turn.",
                    false);
            }

            internal IOrtusAction humanEndTurnDrawingCastle(IMatch match)
            {
                // The end-turn draw is fixed to the first Castle in the human's deck. That drawn
                // Castle is the card humanBuildsSecondFief later pulls from the hand.
                return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Castle));
            }

            internal IOrtusAction aiAddsFirstLand(IMatch match)
            {
                // The AI's first Land goes into its first fief and yields a scripted Infantry.
                // Together with the second land's Infantry it makes the two army cards that
                // pointOutAiArmyCards highlights.
                var landCard = aiPlayer.Hand.FirstCardOfType(CardType.Land);
                var landFief = aiPlayer.Fiefs[0];
                var armyCards = new List<ICard>();
                armyCards.Add(new Card(CardType.ArmyInfantry));
                return new TutorialAddLandAction(match, aiPlayer, landCard, landFief, armyCards);
            }

            internal IOrtusAction aiEndTurnAfterFirstLand(IMatch match)
            {
                // A plain EndTurnAction with no chosen card, unlike the human's tutorial end
                // turns, which each name the card to draw.
                return new EndTurnAction(match, aiPlayer, aiPlayer.Deck);
            }

            internal IOrtusAction suggestInstallingVassal(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "Wulfstan is still vulnerable.",
                    "Let us take an aggressive risk, and place our [h]Vassal[/h] in our [h]Castle[/h], making him a [h]Lord[/h].",
                    false);
            }

            internal IOrtusAction humanInstallsVassal(IMatch match)
            {
                // The first Vassal in hand is installed as Lord of the first fief. This Lord is
                // later sent into the raid and, in the politics steps, into the political
                // struggle.
                return new InstallLordAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Vassal), humanPlayer.Fiefs[0]);
            }

            internal IOrtusAction explainVassalLord(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    String.Empty,
                    "He will serve us better in battle as a [h]Vassal Lord[/h]. Let us end our turn by drawing another card from our deck.",
                    false);
            }

            internal IOrtusAction humanEndTurnDrawingMarketplace(IMatch match)
            {
                // The draw is fixed to the first Marketplace in the human's deck.
                return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Marketplace));
            }

            internal IOrtusAction aiAddsSecondLand(IMatch match)
            {
                var landCard = aiPlayer.Hand.FirstCardOfType(CardType.Land);
                var landFief = aiPlayer.Fiefs[0];
                var armyCards = new List<ICard>();
                armyCards.Add(new Card(CardType.ArmyInfantry)); 
                return new TutorialAddLandAction(match, aiPlayer, landCard, landFief, armyCards);
            }

            /// <summary>
            /// Each Palace tower step builds its own CreateTowersAction holding one Palace. The two
            /// steps give the "two towers" that the raid text counts as absorbing 2 damage.
            /// </summary>
            internal IOrtusAction aiBuildsFirstPalaceTower(IMatch match)
            {
                var action = new CreateTowersAction(match, aiPlayer);
                action.AddTower(aiPlayer.Hand.FirstCardOfType(CardType.Palace));
                return action;
            }

            internal IOrtusAction aiBuildsSecondPalaceTower(IMatch match)
            {
                var action = new CreateTowersAction(match, aiPlayer);
                action.AddTower(aiPlayer.Hand.FirstCardOfType(CardType.Palace));
                return action;
            }

            internal IOrtusAction aiEndTurnAfterTowers(IMatch match)
            {
                return new EndTurnAction(match, aiPlayer, aiPlayer.Deck);
            }

            internal IOrtusAction suggestRaid(IMatch match)
            {
                // The raid arithmetic lives only in the script text: 5 sent, 2 absorbed by towers,
                // 2 by Infantry, and 1 left to strip a Land (5 - 2 - 2 = 1). Nothing here computes
                // these numbers, so they must be kept in step with the scripted cards.
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "Excellent.",
                    "Wulfstan is cautious, but we can overcome his defenses and strip some of his [h]Land[/h] if we [h]Raid his Fief[/h]. Let us attack with everything we have at our command!",
                    false);
            }

            internal IOrtusAction humanRaidsAiFief(IMatch match)
            {
                // Declares a raid on the AI's first fief. The later steps that cast the current
                // turn's main action to an attack type rely on this action being that main action.
                var action = new AttackAction(match, humanPlayer, aiPlayer, aiPlayer.Fiefs[0], ActionType.AttackRaid, false);                
                return action;
            }

            internal IOrtusAction humanSelectsAttackForce(IMatch match)
            {
                // The attack force is built from three cards, each tagged with where it sits: the
                // Lord from its fief, a Champion from the hand, and the scripted Knight from the
                // army pool.
                var military = new DukedomMilitaryForce(match, humanPlayer);
                military.Add(humanPlayer.Fiefs[0].Lord, humanPlayer.Fiefs[0], true);
                military.Add(humanPlayer.Hand.FirstCardOfType(CardType.Champion), GameLocation.Hand, true);
                military.Add(humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyKnight), GameLocation.ArmyPool, true);

                // The as-cast gives null if the current main action is not an attack, so this step
                // has to follow humanRaidsAiFief.
                return new MilitaryForceSelectionAction(match, humanPlayer, (match.CurrentTurn().MainAction as IAttackAction),true)
                    {
                        SelectedMilitaryForce = military
                    };
            }

            internal IOrtusAction announceAttackSent(IMatch match)
            {
                return new TutorialSequentialAction(
                        match,
                        humanPlayer,
                        "We have sent all we can.", 
                        new List<object>(), 
                        TutorialSubPanelPosition.Towers,
                        3.0f);
            }

            internal IOrtusAction pointOutAttackDamage(IMatch match)
            {
                var cardsToHighlight = new List<object>();
                // Collects every card in the attack force for highlighting, so the highlight
                // follows whatever humanSelectsAttackForce committed.
                foreach (var cop in (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs)
                {
                    cardsToHighlight.Add(cop.Card);
                }
                
                return new TutorialSequentialAction(
                    match, 
                    humanPlayer,
                    "We are sending [h]5 damage[/h]",
                    cardsToHighlight,
                    TutorialSubPanelPosition.Center,
                    3.0f);
            }

            internal IOrtusAction pointOutAiTowers(IMatch match)
            {
                // The highlight list is a snapshot of the AI's towers taken when this step is
                // built.
                return new TutorialSequentialAction(
                        match, 
                        humanPlayer,
                        "Wulfstan's [h]Two towers[/h] will absorb [h]2 damage[/h]",
                        aiPlayer.Towers.ToList(),
                        TutorialSubPanelPosition.Center,
                        3.0f);
            }

            internal IOrtusAction pointOutAiArmyCards(IMatch match)
            {
                return new TutorialSequentialAction(
                        match,
                        humanPlayer,
                        "His [h]Two Army Cards[/h] will absorb [h]2 more damage[/h]",
                        aiPlayer.ArmyHand.ToList(),
                        TutorialSubPanelPosition.Center,
                        3.0f);
            }

            internal IOrtusAction pointOutAiLands(IMatch match)
            {
                // Highlights every property in the AI's first fief, including the Land that
                // aiAssignsDamage later damages.
                return new TutorialSequentialAction(
                        match,
                        humanPlayer,
                        "But our last [h]1 point[/h] should [h]Strip his Land[/h]!", 
                        aiPlayer.Fiefs[0].Properties.ToList(),
                        TutorialSubPanelPosition.Center,
                        3.0f);
            }

            internal IOrtusAction announceBattleBegins(IMatch match)
            {
                return new TutorialSequentialAction(
                        match,
                        humanPlayer,
                        "Let the battle begin!",
                        new List<object>(),
                        TutorialSubPanelPosition.Towers,
                        3.0f);
            }

            internal IOrtusAction aiSelectsDefenseForce(IMatch match)
            {
                var military = new DukedomMilitaryForce(match, aiPlayer);
                // The AI commits every card in its army hand (the two Infantry at this point),
                // which gives the 2 damage quoted in pointOutDefenseDamage.
                foreach (var pool in aiPlayer.ArmyHand)
                {
                    military.Add(pool, GameLocation.ArmyPool, true);
                }

                return new MilitaryForceSelectionAction(match, aiPlayer, (match.CurrentTurn().MainAction as IAttackAction),false)
                {
                    SelectedMilitaryForce = military
                };
            }

            internal IOrtusAction drawNormalBattleCard(IMatch match)
            {
                // The battle card type is forced to BattleNormal instead of being drawn at random,
                // so the "Normal Battle" text that follows stays true.
                return new TutorialDrawBattleCardAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleNormal);
            }

            internal IOrtusAction announceNormalBattle(IMatch match)
            {
                return new TutorialSequentialAction(
                        match,
                        humanPlayer,
                        "Wonderful! It is a [h]Normal Battle[/h].",
                        new List<object>(),
                        TutorialSubPanelPosition.Towers,
                        3.0f);
            }

            internal IOrtusAction pointOutDefenseDamage(IMatch match)
            {
                var cardsToHighlight = new List<object>();
                // Highlights the cards of the defense force, the counterpart of
                // pointOutAttackDamage.
                foreach (var cop in (match.CurrentTurn().MainAction as IAttackAction).DefenseForce.CardOriginPairs)
                {
                    cardsToHighlight.Add(cop.Card);
                }

                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Wulfstan sent only [h]2 damage[/h]",
                    cardsToHighlight,
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            internal IOrtusAction pointOutVassalLordDamage(IMatch match)
            {
                // Finds the Vassal in the attack force, which is the Lord added by
                // humanSelectsAttackForce. This step assumes such a card is there.
                var vassalCard = (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs.FirstOrDefault(x => x.Card.Type.Equals(CardType.Vassal)).Card;
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Our [h]Vassal Lord[/h] takes [h]1 Damage[/h] but will live.",
                    new List<object> { vassalCard },
                    TutorialSubPanelPosition.Center,
                    3.0f);
            }

            internal IOrtusAction pointOutChampionDamage(IMatch match)
            {
                var championCard = (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs.FirstOrDefault(x => x.Card.Type.Equals(CardType.Champion)).Card;

                // The duration is 4.0f here, not the 3.0f used by the other sequential steps, to
                // go with its longer two-line text.
                return new TutorialSequentialAction(
                    match, 
                    humanPlayer,
                    "Our [h]Champion[/h] was played from hand and will be discarded.\nIt can take the additional [h]1 Damage[/h].",
                    new List<object> { championCard },
                    TutorialSubPanelPosition.Center,
                    4.0f);
            }

            internal IOrtusAction pointOutKnightSurvives(IMatch match)
            {
                var knightCard = (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs.FirstOrDefault(x => x.Card.Type.Equals(CardType.ArmyKnight)).Card;

                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "This leaves our [h]Knight[/h] untouched.\nIt will survive!",
                    new List<object> { knightCard },
                    TutorialSubPanelPosition.Center,
                    3.0f);
            }

            internal IOrtusAction humanAssignsDamage(IMatch match)
            {
                // Uses a cast to the concrete AttackAction rather than the interface because the
                // damage assignment and the action constructor take that type.
                var attackActionMatch = match.CurrentTurn().MainAction as AttackAction;
                var damageAssignment = new DamageAssignment(humanPlayer, attackActionMatch, true);
                // Required damage is assigned automatically before the assignment is wrapped in
                // the action, so the human's damage follows the tutorial text without any manual
                // choice.
                damageAssignment.AutoAssignRequiredDamage(false);

                return new MilitaryDamageAssignmentAction(match, humanPlayer, attackActionMatch, true)
                {
                    DamageAssignment = damageAssignment
                };
            }

            internal IOrtusAction explainRaidDamage(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    String.Empty,
                    "Two of our damage points were absorbed by his [h]Two Towers[/h]. Two more points killed his [h]Two Infantry[/h]. And the final point struck his [h]Land[/h]!",
                    false);
            }

            internal IOrtusAction aiAssignsDamage(IMatch match)
            {
                var attackActionMatch = match.CurrentTurn().MainAction as AttackAction;
                // Mirrors the human assignment for the defender, with false as the flag where the
                // human side passes true.
                var damageAssignment = new DamageAssignment(aiPlayer, attackActionMatch, false);
                damageAssignment.AutoAssignRequiredDamage(false);

                // After the automatic part, the last scripted point is put on property index 1 of
                // the AI's first fief. That fief must hold at least two properties by now, and
                // this is the Land the explainRaidDamage text describes.
                damageAssignment.AssignDamage(aiPlayer.Fiefs[0].Properties[1], 1);

                return new MilitaryDamageAssignmentAction(match, aiPlayer, attackActionMatch, false)
                {
                    DamageAssignment = damageAssignment
                };
            }

            internal IOrtusAction explainSpoils(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "It's time to claim our spoils!",
                    "Because we have a [h]Vassal Lord[/h] in the battle we can seize a destroyed [h]Property[/h]. In this case we have taken one of Wulfstan's [h]Lands![/h]",
                    false);
            }

            internal IOrtusAction humanClaimsLandSpoil(IMatch match)
            {
                var attackActionMatch = match.CurrentTurn().MainAction as AttackAction;
                // Claims the first Land among the raid's spoils and places it in the human's first
                // fief. This relies on aiAssignsDamage having sent that Land into the spoils.
                var action = new SpoilsAddPropertyAction(match, humanPlayer, attackActionMatch.Spoils.FirstCardOfType(CardType.Land), humanPlayer.Fiefs[0], attackActionMatch);
                return action;
            }

            internal IOrtusAction humanEndTurnDrawingIntrigue(IMatch match)
            {
                // The draw is fixed to the first Intrigue in the deck.
                // PoliticsAndMarketTownSteps.humanPlaysIntrigue later plays that card from the
                // hand.
                return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Intrigue));
            }

            internal IOrtusAction aiAddsThirdLand(IMatch match)
            {
                var landCard = aiPlayer.Hand.FirstCardOfType(CardType.Land);
                var landFief = aiPlayer.Fiefs[0];
                var armyCards = new List<ICard>();
                // The third Land again yields a scripted Infantry, rebuilding the AI's army after
                // its two Infantry died in the raid.
                armyCards.Add(new Card(CardType.ArmyInfantry));
                return new TutorialAddLandAction(match, aiPlayer, landCard, landFief, armyCards);
            }

            internal IOrtusAction aiBuildsThirdPalaceTower(IMatch match)
            {
                var action = new CreateTowersAction(match, aiPlayer);
                action.AddTower(aiPlayer.Hand.FirstCardOfType(CardType.Palace));
                return action;
            }

            internal IOrtusAction aiEndTurnAfterThirdLand(IMatch match)
            {
                return new EndTurnAction(match, aiPlayer, aiPlayer.Deck);
            }

            internal IOrtusAction suggestSecondFief(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "He is wounded but still dangerous.",
                    "We cannot risk losing our only [h]Castle[/h] and being defeated. Let us place another [h]Castle[/h] to create a second [h]Fief[/h].",
                    false);
            }

            internal IOrtusAction humanBuildsSecondFief(IMatch match)
            {
                // Builds the second fief from the first Castle in hand, which is the one drawn in
                // humanEndTurnDrawingCastle. From here on the human has two fiefs, but steps keep
                // using index 0.
                return new BuildFiefAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Castle));
            }

            internal IOrtusAction humanEndTurnDrawingMonk(IMatch match)
            {
                // The draw is fixed to the first Monk in the human's deck.
                return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Monk));
            }

            internal IOrtusAction announceFirstTestSurvived(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "You have survived your first test.",
                    "[h]Wulfstan[/h] may have been humbled on the battle field, but he will not give up easily. He will employ any means violent or political to defeat us.",
                    true);
            }
        }

        private sealed partial class PoliticsAndMarketTownSteps
        {
            /// <summary>
            /// Same shared-player pattern as LandAndRaidSteps: both fields must be assigned before
            /// the steps run.
            /// </summary>
            internal IPlayer humanPlayer;
            internal IPlayer aiPlayer;
            public PoliticsAndMarketTownSteps()
            {
            }

            internal IOrtusAction announcePoliticalTurmoil(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "Political Turmoil",
                    "I fear that Wulfstan is plotting against our new [h]Vassal Lord[/h]. But we have an [h]Allies Card[/h], so let us prepare for the worst.",
                    true);
            }

            internal IOrtusAction aiPlaysTreachery(IMatch match)
            {
                // Treachery targets the human's first fief, which holds the Vassal Lord installed
                // earlier.
                return new TreacheryAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Treachery), humanPlayer, humanPlayer.Fiefs[0]);
            }

            internal IOrtusAction explainTreachery(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    String.Empty,
                    "Wulfstan is using a [h]Treachery Card[/h] to try and remove our [h]Vassal Lord[/h] and its entire [h]Fief[/h]. Fortunately we have an [h]Allies Card[/h] to foil his scheme.",
                    false);
            }

            internal IOrtusAction humanCountersTreachery(IMatch match)
            {
                // The counter is aimed at the current turn's main action, cast to a politics
                // action. That is the Treachery only if aiPlaysTreachery ran just before;
                // otherwise the cast gives null.
                return new CounterAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Counter), match.CurrentTurn().MainAction as IPoliticsAction);
            }

            internal IOrtusAction aiPlaysFirstVassal(IMatch match)
            {
                // An AI Vassal joins the struggle from the hand, so its origin is given as
                // GameLocation.Hand.
                return new PlayVassalAsPoliticsAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Vassal), match.CurrentTurn().MainAction as IPoliticsAction, new OrtusLocation(GameLocation.Hand));               
            }

            internal IOrtusAction explainPoliticalStruggle(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "A Political Struggle!",
                    "Only [h]Vassals[/h] matter in this struggle. Fortunately, we do have our [h]Vassal Lord[/h]. Send him out to test Wulfstan's resolve.",
                    false);
            }

            internal IOrtusAction humanPlaysVassalLord(IMatch match)
            {
                // The human's Vassal is the Lord sitting in the first fief, so its origin is that
                // fief and not the hand.
                return new PlayVassalAsPoliticsAction(match, humanPlayer, humanPlayer.Fiefs[0].Lord, match.CurrentTurn().MainAction as IPoliticsAction, new OrtusLocation(humanPlayer.Fiefs[0]));                
            }

            internal IOrtusAction aiPlaysSecondVassal(IMatch match)
            {
                // This takes the first Vassal in the AI's hand again. It differs from the one
                // aiPlaysFirstVassal used only if that card has left the hand by the time this
                // step is built.
                return new PlayVassalAsPoliticsAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Vassal), match.CurrentTurn().MainAction as IPoliticsAction, new OrtusLocation(GameLocation.Hand));
            }

            internal IOrtusAction adviseConceding(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match, 
                    humanPlayer,
                    String.Empty,
                    "Alas, he was better prepared than I hoped. We have no more [h]Vassals[/h] to contest this [h]Political Struggle[/h]. We must concede and deal with the consequences.",
                    false);
            }

            internal IOrtusAction humanResignsPoliticsBattle(IMatch match)
            {
                // Resigns the struggle held in the current main action, and the consequences are
                // left to the resign action.
                return new ResignPoliticsBattleAction(match, humanPlayer, match.CurrentTurn().MainAction as IPoliticsAction);
            }

            internal IOrtusAction aiEndTurnAfterTreachery(IMatch match)
            {
                return new EndTurnAction(match, aiPlayer, aiPlayer.Deck);
            }

            internal IOrtusAction suggestIntrigue(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "All is not Lost",
                    "Like Wulfstan, we can also use [h]Politics[/h]. Let us use our [h]Intrigue Card[/h] to steal both of his [h]Lands[/h]. Perhaps he has no true [h]Allies[/h].",
                    false);
            }

            internal IOrtusAction humanPlaysIntrigue(IMatch match)
            {
                // Plays the Intrigue drawn in humanEndTurnDrawingIntrigue against the AI's first
                // fief, the one whose Lands the script text means to steal.
                return new IntrigueAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Intrigue), aiPlayer, aiPlayer.Fiefs[0]);
            }
        }
    }
}
