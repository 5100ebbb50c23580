/*
 * Builds a local two-player tutorial match in which a human faces a CPU opponent named Wulfstan,
 * with a fixed opening position and a fixed sequence of moves that walks through Viking
 * emissaries, a Viking-led attack on towers and the Cathedral. CreateThirdTutorial first fills an
 * AuthoritativeMatch with player entries, then wraps matching Player objects in a TutorialMatch
 * and sets decks, fiefs, towers, discards, hands and armies directly. It then records an ordered
 * list of factories, each taking the match and returning the next action. Most factories capture
 * humanPlayer and aiPlayer and look up hands, decks, fiefs or the current attack only when they
 * are invoked, so each step depends on the state left by the steps before it and reordering the
 * list changes what they find.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

using System;
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    /// <summary>
    /// Creates scripts for the tutorial matches.
    /// </summary>
    public partial class TutorialScriptFactory
    {
        /// <summary>
        /// Third Tutorial involves Battle!
        /// </summary>
        /// <returns>Authoritative Match Object</returns>
        private static AuthoritativeMatch CreateThirdTutorial()
        {
            AuthoritativeMatch auth = new AuthoritativeMatch();

            // Two players, matching the two entries added to PlayerMatchEntries below.
            auth.NumberOfPlayers = 2;
            auth.IsMatchOnlyLocal = true;
            // Each call gets a newly generated identifier, so separately created tutorial matches
            // do not share one.
            auth.ServiceIdentifier = GUIDGenerator.NewGuid();

            List<PlayerMatchEntry> playerMatchEntries = new List<PlayerMatchEntry>();
            PlayerMatchEntry humanMatchEntry = CreatePlayerMatchEntryForHumanPlayer();
            // The name passed here is the one the tutorial text uses for the opponent throughout
            // the script.
            PlayerMatchEntry aiMatchEntry = CreatePlayerMatchEntryForCPU(1, AIType.Default, "Wulfstan");

            playerMatchEntries.Add(humanMatchEntry);
            playerMatchEntries.Add(aiMatchEntry);

            // The human entry doubles as the host entry.
            auth.HostMatchEntry = humanMatchEntry;
            auth.PlayerMatchEntries = playerMatchEntries;

            List<IPlayer> players = new List<IPlayer>();

            // Players are created in entry order, human first; the code below reads m.Players[0]
            // as the human and m.Players[1] as the AI, relying on TutorialMatch keeping this
            // order.
            foreach (var pme in auth.PlayerMatchEntries)
            {
                IPlayer p = new Player();
                p.Name = pme.User.Username;
                p.DeckColor = pme.PlayerColor;
                p.UserServiceIdentifier = pme.User.ServiceIdentifier;
                players.Add(p);
            }

            TutorialMatch m = new TutorialMatch(players);
            auth.SceneName = MatchSceneName.WarRoom;
            m.TutorialLevel = 2;

            IPlayer humanPlayer = m.Players[0];
            IPlayer aiPlayer = m.Players[1];

            // Fifteen cards: one each of nine types plus six Palaces. Each of those nine
            // non-Palace types is later pulled out by name, either into the opening hand, by a
            // scripted end of turn or by the Banquet draw, so every scripted lookup finds exactly
            // one match.
            List<ICard> humanCards = new List<ICard>();
            humanCards.AddRange(CreateCards(CardType.Banner, 1));
            humanCards.AddRange(CreateCards(CardType.Banquet, 1));
            humanCards.AddRange(CreateCards(CardType.Counter, 1));
            humanCards.AddRange(CreateCards(CardType.Champion, 1));
            humanCards.AddRange(CreateCards(CardType.Monk, 1));
            humanCards.AddRange(CreateCards(CardType.Land, 1));
            humanCards.AddRange(CreateCards(CardType.Prince, 1));
            humanCards.AddRange(CreateCards(CardType.Church, 1));
            humanCards.AddRange(CreateCards(CardType.Mercenary, 1));
            humanCards.AddRange(CreateCards(CardType.Palace, 6));

            // Sixteen cards: four single cards that become the opening hand below, plus twelve
            // Palaces.
            List<ICard> aiCards = new List<ICard>();
            aiCards.AddRange(CreateCards(CardType.Champion, 1));
            aiCards.AddRange(CreateCards(CardType.Vassal, 1));
            aiCards.AddRange(CreateCards(CardType.Prince, 1));
            aiCards.AddRange(CreateCards(CardType.Cathedral, 1));
            aiCards.AddRange(CreateCards(CardType.Palace, 12));

            humanPlayer.Deck = new TutorialDeck("TutorialDeck", humanCards);
            aiPlayer.Deck = new TutorialDeck("EllasDeck", aiCards);

            // Board, discard and army cards are new Card objects rather than cards taken from the
            // deck lists above.
            humanPlayer.AddFief(new Fief(new Card(CardType.Castle, humanPlayer.Deck)));
            // Fiefs[0] is the castle fief from the previous line, the only fief the human is
            // given, which starts with two Land properties.
            humanPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.AddTowerCard(new Card(CardType.Palace, humanPlayer.Deck));

            // Order matters: scripted steps later use Fiefs[1] (the Castle fief) for the AI
            // Champion and Fiefs[0] (the Palace fief) for its Prince and Cathedral.
            aiPlayer.AddFief(new Fief(new Card(CardType.Palace, aiPlayer.Deck)));
            aiPlayer.AddFief(new Fief(new Card(CardType.Castle, aiPlayer.Deck)));

            // Three Land towers; the AI's damage step later assigns damage to Towers[0] and
            // Towers[1].
            for (int i = 0; i < 3; i++)
            {
                aiPlayer.AddTowerCard(new Card(CardType.Land, aiPlayer.Deck));
            }

            // Five beads are removed before play starts, so the opening message about approaching
            // Vikings matches the board; the script removes more beads later.
            for (int i = 0; i < 5; i++)
            {
                m.Vikings.RemoveBead();
            }

            humanPlayer.AddDiscardedCard(new Card(CardType.Champion, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Counter, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Vassal, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Castle, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Intrigue, humanPlayer.Deck));

            aiPlayer.AddDiscardedCard(new Card(CardType.Treachery, aiPlayer.Deck));
            aiPlayer.AddDiscardedCard(new Card(CardType.Vassal, aiPlayer.Deck));
            aiPlayer.AddDiscardedCard(new Card(CardType.Vassal, aiPlayer.Deck));

            // Each call names a type the human deck holds exactly once, giving an opening hand of
            // Counter, Banquet, Monk and Land.
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Counter));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Banquet));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Monk));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Land));

            humanPlayer.AddArmyCard(new Card(CardType.ArmyKnight));
            humanPlayer.AddArmyCard(new Card(CardType.ArmyKnight));
            humanPlayer.AddArmyCard(new Card(CardType.ArmyInfantry));


            // The AI hand starts as Champion, Vassal, Prince, Cathedral; scripted steps take the
            // Champion, Vassal, Prince and Cathedral back out by type.
            aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Champion));
            aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Vassal));
            aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Prince));
            aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Cathedral));
            aiPlayer.AddArmyCard(new Card(CardType.ArmyKnight));

            // Each entry is a factory called with the match to produce one action; the list order
            // is the play order, starting with the AI because it is set as starting player.
            List<Func<IMatch, IOrtusAction>> realTimeScripts = new List<Func<IMatch, IOrtusAction>>();

            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, "The Vikings are Approaching", "Each round without combat has brought them a [h]Black Marker[/h] closer. When all eight markers are out the [h]Vikings[/h] will arrive, and sow chaos and destruction.", true));

            // AI turn: install its Champion as lord of the Castle fief, then end the turn.
            realTimeScripts.Add((match) => new InstallLordAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Champion), aiPlayer.Fiefs[1]));
            realTimeScripts.Add((match) => new EndTurnAction(match, aiPlayer, aiPlayer.Deck));
            // Viking turn: one bead removed, then the Viking turn ends.
            realTimeScripts.Add((match) => new VikingRemoveBeadAction(match));
            realTimeScripts.Add((match) => new EndVikingTurnAction(match, match.VikingsPlayer));

            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, string.Empty, "We should gain influence with the [h]Vikings[/h] now, so that they may help us defeat Wulfstan. Let's send our [h]Monk[/h] to them as an [h]Emissary[/h].", false));
            realTimeScripts.Add((match) => new SendEmissaryAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Monk)));
            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, "Viking Emissaries", "[h]Emissaries[/h] speed up the [h]Vikings'[/h] arrival. An additional [h]Black Marker[/h] just moved forward. And our [h]Monk[/h] has placed [h]Two Cubes[/h] into the Viking Bag.", false));
            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, string.Empty, "[h]Vassals[/h] can be Emissaries as well, but they only place [h]One Cube[/h] into the Viking Bag.", false));
            // The human's turn ends naming the Prince in the deck; the human later installs a
            // Prince from hand.
            realTimeScripts.Add((match) => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Prince)));
            // The AI answers with its Vassal as emissary; the text below refers to this.
            realTimeScripts.Add((match) => new SendEmissaryAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Vassal)));
            realTimeScripts.Add((match) => new EndTurnAction(match, aiPlayer, aiPlayer.Deck));
            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, "Wulfstan Seeks Influence Too", "Wulfstan only sent a [h]Vassal[/h], and only placed [h]One Cube[/h] into the Viking Bag, so we do have a slight advantage. But these [h]Emissaries[/h] have caused the [h]Vikings[/h] to arrive early.", false));
            realTimeScripts.Add((match) => new VikingRemoveBeadAction(match));
            // The Viking draw is fixed as Chieftain then two Viking infantry, so later steps can
            // reach them through ArmyHand.Get(0), Get(1) and Get(2).
            realTimeScripts.Add((match) => new TutorialVikingDrawCardsAction(match, new List<ICard>() { new Card(CardType.VikingArmyChieftain), new Card(CardType.VikingArmyViking), new Card(CardType.VikingArmyViking) }));
            realTimeScripts.Add((match) => new TutorialVikingDrawPlayerTokenAction(match, humanPlayer));

            // Captioned steps: a message, the objects to highlight, a panel position and a
            // duration.
            realTimeScripts.Add((match) => new TutorialSequentialAction(match, humanPlayer, "Wonderful! We may guide the [h]Vikings[/h] this turn.", new List<object>() { }, TutorialSubPanelPosition.Towers, 3.0f));
            realTimeScripts.Add((match) => new TutorialSequentialAction(match, humanPlayer, "Viking [h]Chieftains[/h] send [h]2 Damage[/h]...", new List<object>() { match.VikingsPlayer.ArmyHand.Get(0) }, TutorialSubPanelPosition.Fiefs, 3.0f));
            realTimeScripts.Add((match) => new TutorialSequentialAction(match, humanPlayer, "...and Viking [h]Infantry[/h] send [h]1 Damage[/h] each.", new List<object>() { match.VikingsPlayer.ArmyHand.Get(1), match.VikingsPlayer.ArmyHand.Get(2) }, TutorialSubPanelPosition.Fiefs, 3.0f));
            realTimeScripts.Add((match) => new TutorialSequentialAction(match, humanPlayer, "Let us aim the horde at [h]Wulfstan's Towers[/h].", new List<object>() { }, TutorialSubPanelPosition.Towers, 3.0f));
            // Human directs the Viking attack at the AI's towers; later steps reach this attack
            // through match.CurrentTurn().MainAction.
            realTimeScripts.Add((match) => new AttackAction(match, humanPlayer, aiPlayer, null, ActionType.AttackTowers, true));

            realTimeScripts.Add((match) =>
            {
                // The attack comes from the previous step's action; the "as" cast yields null if
                // the current main action is not an attack.
                MilitaryForceSelectionAction mfsa = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
                VikingMilitaryForce vikingForce = new VikingMilitaryForce(match, match.VikingsPlayer);

                // Every card in the Viking army hand joins the attack from the army pool, so the
                // attack force holds Chieftain, Viking, Viking in hand order.
                foreach (var card in match.VikingsPlayer.ArmyHand)
                {
                    vikingForce.Add(card, GameLocation.ArmyPool, true);
                }

                mfsa.SelectedMilitaryForce = vikingForce;
                return mfsa;
            });

            realTimeScripts.Add((match) =>
            {
                // The AI defends with the Champion installed as lord of Fiefs[1] on its first
                // turn.
                DukedomMilitaryForce defenseForce = new DukedomMilitaryForce(match, aiPlayer);
                defenseForce.Add(aiPlayer.Fiefs[1].Lord, aiPlayer.Fiefs[1], true);
                return new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, false) { SelectedMilitaryForce = defenseForce };
            });

            // The AI's battle card is fixed as a normal one instead of a random draw.
            realTimeScripts.Add((match) => new TutorialDrawBattleCardAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleNormal));
            // Highlights the defending Champion, found by type in the defense force.
            realTimeScripts.Add((match) => new TutorialSequentialAction(match, humanPlayer, "Wulfstan's [h]Champion Lord[/h] deals [h]2 damage[/h]", new List<object>() { (match.CurrentTurn().MainAction as IAttackAction).DefenseForce.CardOriginPairs.FirstOrDefault(x => x.Card.Type.Equals(CardType.Champion)).Card }, TutorialSubPanelPosition.Towers, 3.0f));
            realTimeScripts.Add((match) => new TutorialSequentialAction(match, humanPlayer, "We do have a slight advantage in the [h]Viking Bag[/h]", new List<object>() { }, TutorialSubPanelPosition.Center, 3.0f));
            realTimeScripts.Add((match) =>
            {
                List<object> vikings = new List<object>();

                // Collects both Viking infantry cards from the attack force so they are
                // highlighted together.
                foreach (var pair in (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs)
                {
                    if (pair.Card.Type.Equals(CardType.VikingArmyViking))
                    {
                        vikings.Add(pair.Card);
                    }
                }

                return new TutorialSequentialAction(match, humanPlayer, "Let's assign the [h]2 Damage[/h] points to the [h]Two Viking Infantry[/h]...", vikings, TutorialSubPanelPosition.Center, 4.0f);
            });
            // Highlights the Chieftain, the card left without damage in the next step.
            realTimeScripts.Add((match) => new TutorialSequentialAction(match, humanPlayer, "...leaving the more powerful [h]Viking Chieftain[/h] alive.", new List<object>() { (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs.FirstOrDefault(x => x.Card.Type.Equals(CardType.VikingArmyChieftain)).Card }, TutorialSubPanelPosition.Center, 3.0f));

            realTimeScripts.Add((match) => 
            {
                // The human spreads 2 damage: 1 to attack-force entries 1 and 2, which are the two
                // infantry given the Chieftain, Viking, Viking order set above.
                AttackAction action = match.CurrentTurn().MainAction as AttackAction;
                DamageAssignment damage = new DamageAssignment(humanPlayer, action, true);
                damage.AssignDamage(action.AttackForce.CardOriginPairs[1].Card, 1);
                damage.AssignDamage(action.AttackForce.CardOriginPairs[2].Card, 1);
                return new MilitaryDamageAssignmentAction(match, humanPlayer, action, true) { DamageAssignment = damage };
            });

            realTimeScripts.Add((match) =>
            {
                // The AI takes 3 damage: 1 to its defending Champion (defense entry 0) and 1 each
                // to Towers[0] and Towers[1].
                AttackAction action = match.CurrentTurn().MainAction as AttackAction;
                DamageAssignment damage = new DamageAssignment(aiPlayer, action, false);
                damage.AssignDamage(action.DefenseForce.CardOriginPairs[0].Card, 1);
                damage.AssignDamage(aiPlayer.Towers[0], 1);
                damage.AssignDamage(aiPlayer.Towers[1], 1);
                return new MilitaryDamageAssignmentAction(match, aiPlayer, action, false) { DamageAssignment = damage };
            });

            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, "We have done well.", "Wulfstan's [h]Towers[/h] are nearly gone. But jumping to attack him too soon could risk failure. Let us play our [h]Banquet Card[/h] and [h]Draw Two Cards[/h], to better prepare for victory.", false));
            // Banquet is played and draws the Mercenary and Church, each found by type in the
            // human deck when the step runs.
            realTimeScripts.Add((match) => new TutorialBanquetAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Banquet), new List<ICard>() { humanPlayer.Deck.Cards.FirstCardOfType(CardType.Mercenary), humanPlayer.Deck.Cards.FirstCardOfType(CardType.Church) }));
            realTimeScripts.Add((match) => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Champion)));
            // AI turn: its Prince goes into Fiefs[0], the Palace fief.
            realTimeScripts.Add((match) => new InstallLordAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Prince), aiPlayer.Fiefs[0]));
            // Adds two separate tower-building steps for the AI.
            for (int i = 0; i < 2; i++)
            {
                // Hand[1] is read when each step runs, so the second step takes whatever occupies
                // index 1 after the first tower has been built.
                realTimeScripts.Add((match) =>
                {
                    CreateTowersAction createT = new CreateTowersAction(match, aiPlayer);
                    createT.AddTower(aiPlayer.Hand[1]);
                    return createT;
                });
            }
            realTimeScripts.Add((match) => new EndTurnAction(match, aiPlayer, aiPlayer.Deck));
            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, string.Empty, "The [h]Vikings[/h] will continue to [h]Draw a Card[/h] every turn. But they will only be active when they have [h]More Cards[/h] then the [h]Number of Earls[/h] who started the Game.", false));
            // The Vikings draw one more infantry card and end their turn with no attack.
            realTimeScripts.Add((match) => new TutorialVikingDrawCardsAction(match, new List<ICard>() { new Card(CardType.VikingArmyViking) }));
            realTimeScripts.Add((match) => new EndVikingTurnAction(match, match.VikingsPlayer));
            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, string.Empty, "We will follow in Wulfstan's footsteps only this once, and place a [h]Prince[/h] into our [h]Castle[/h]. We can only ever have [h]One Prince in Play[/h] at a time.", false));

            // The human installs its Prince into Fiefs[0], its Castle fief; the turn then ends
            // naming the Banner in the deck.
            realTimeScripts.Add((match) => new InstallLordAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Prince), humanPlayer.Fiefs[0]));
            realTimeScripts.Add((match) => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Banner)));
            // The Cathedral is added as a property of the AI's Palace fief, and the closing
            // message explains it.
            realTimeScripts.Add((match) => new AddPropertyAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Cathedral), aiPlayer.Fiefs[0]));
            realTimeScripts.Add((match) => new TutorialInterstitialAction(match, humanPlayer, "The Power of the Church", "Wulfstan attempts to use the power of the [h]Cathedral[/h] against us. There can only be one [h]Cathedral[/h]. It grants him control of the [h]Church Decides Battle Card[/h]. And prevents us from [h]Bequeathing our Earldom[/h].", true));
            realTimeScripts.Add((match) => new EndTurnAction(match, aiPlayer, aiPlayer.Deck));

            // The finished script and the AI as starting player are attached to the match, which
            // the authoritative match then carries.
            m.RealTimeActions = realTimeScripts;
            m.StartingPlayer = aiPlayer;
            auth.Match = m;

            return auth;
        }
    }
}
