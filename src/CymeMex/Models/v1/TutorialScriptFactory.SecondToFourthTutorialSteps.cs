/*
 * Builds the scripted middle of the tutorial match. Each internal method takes the live match and
 * returns one ready-made IOrtusAction. Some of these are narration: a TutorialInterstitialAction
 * with a title and text, or a TutorialSequentialAction that shows a line of text over a list of
 * cards at a panel position. The rest are concrete game moves whose choices are fixed in advance:
 * which card is drawn at turn end, which lord is fielded, where each point of damage goes. The
 * three nested classes cover consecutive stretches of the script. Their steps share the
 * humanPlayer and aiPlayer references, and they depend on running in script order. Many steps read
 * match.CurrentTurn().MainAction and expect an earlier step to have started the matching intrigue,
 * politics or attack action. Others look up cards by type in a hand or deck, so an earlier step
 * must already have drawn or recruited that card.
 */
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    public partial class TutorialScriptFactory
    {
        private sealed partial class PoliticsAndMarketTownSteps
        {
            /// <summary>
            /// The AI gives up the current politics battle. The main action is cast with `as`, so
            /// this step must run while an IPoliticsAction is the turn's main action; otherwise the
            /// resign action is built with null.
            /// </summary>
            internal IOrtusAction aiResignsPoliticsBattle(IMatch match)
            {
                return new ResignPoliticsBattleAction(
                    match,
                    aiPlayer,
                    match.CurrentTurn().MainAction as IPoliticsAction);
            }

            /// <summary>
            /// Resolves the human's intrigue by fixing which AI cards are stolen. It always chooses
            /// the first two properties of the AI's first fief, so that fief must hold at least two
            /// properties at this point.
            /// </summary>
            internal IOrtusAction aiLosesFiefLands(IMatch match)
            {
                // A cast with `as` gives null when the main action is not an IntrigueAction, and
                // the constructor below would then receive null.
                IntrigueAction intrigue = match.CurrentTurn().MainAction as IntrigueAction;
                IntrigueFiefChooseStolenCardsAction chooseStolenCards =
                    new IntrigueFiefChooseStolenCardsAction(match, intrigue);
                // Each of the two properties is passed once. Calling AddOrRemoveStolenCard a
                // second time on the same card is not done here.
                chooseStolenCards.AddOrRemoveStolenCard(aiPlayer.Fiefs[0].Properties[0]);
                chooseStolenCards.AddOrRemoveStolenCard(aiPlayer.Fiefs[0].Properties[1]);
                return chooseStolenCards;
            }

            /// <summary>
            /// Narration between resolving the intrigue and placing the spoils. Only text is shown,
            /// and no card is highlighted.
            /// </summary>
            internal IOrtusAction explainIntrigueSucceeded(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "Wonderful.",
                    "He had no [h]Allies[/h] to counter our [h]Intrigue[/h]. Claim those [h]Lands[/h] and place them in our [h]Fief[/h].",
                    false);
            }

            /// <summary>
            /// Places the intrigue's spoil at index 0 into the human's first fief. placeSecondSpoil
            /// does the same for index 1. Between them they handle the two cards chosen in
            /// aiLosesFiefLands, so the intrigue must still be the turn's main action when both
            /// run.
            /// </summary>
            internal IOrtusAction placeFirstSpoil(IMatch match)
            {
                IntrigueAction intrigue = match.CurrentTurn().MainAction as IntrigueAction;
                return new SpoilsAddPropertyAction(
                    match,
                    humanPlayer,
                    intrigue.Spoils[0],
                    humanPlayer.Fiefs[0],
                    intrigue);
            }

            /// <summary>
            /// Identical to placeFirstSpoil except that it uses Spoils[1]. It must run after that
            /// step, and the intrigue must expose at least two spoils.
            /// </summary>
            internal IOrtusAction placeSecondSpoil(IMatch match)
            {
                IntrigueAction intrigue = match.CurrentTurn().MainAction as IntrigueAction;
                return new SpoilsAddPropertyAction(
                    match,
                    humanPlayer,
                    intrigue.Spoils[1],
                    humanPlayer.Fiefs[0],
                    intrigue);
            }

            /// <summary>
            /// Narration that follows the spoils placement and explains the resulting army limits.
            /// </summary>
            internal IOrtusAction explainArmiesRestricted(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "Good.",
                    "We can still [h]Field[/h] our [h]Knight[/h], but Wulfstan cannot [h]Field[/h] or [h]Recruit[/h] any [h]Armies[/h].",
                    false);
            }

            /// <summary>
            /// Ends the human's turn with the deck's first Monk card passed as the card to draw.
            /// humanSendsMonkEmissary later looks for a Monk in the human's hand, which depends on
            /// this draw.
            /// </summary>
            internal IOrtusAction humanEndTurnDrawingMonk(IMatch match)
            {
                return new TutorialEndTurnAction(
                    match,
                    humanPlayer,
                    humanPlayer.Deck,
                    humanPlayer.Deck.Cards.FirstCardOfType(CardType.Monk)
                    );
            }

            /// <summary>
            /// Plain AI turn end. Unlike the human's TutorialEndTurnAction, it is given only the
            /// deck and no specific card.
            /// </summary>
            internal IOrtusAction aiEndTurnAfterIntrigue(IMatch match)
            {
                return new EndTurnAction(
                    match,
                    aiPlayer,
                    aiPlayer.Deck
                    );
            }

            /// <summary>
            /// Highlights each property in the human's first fief at the Towers panel. Because the
            /// list is built when the step is created, it reflects the fief after both spoils have
            /// been placed.
            /// </summary>
            internal IOrtusAction pointOutLands(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Let us increase the power of our [h]Lands[/h].",
                    humanPlayer.Fiefs[0].Properties.ToList(),
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            /// <summary>
            /// Adds the first Marketplace card in the human's hand to the first fief. After this
            /// step the fief's properties at index 1 and 2 are the ones highlighted by
            /// pointOutLandAndMarketTown and explainDoubleRecruit.
            /// </summary>
            internal IOrtusAction humanAddsMarketplace(IMatch match)
            {
                return new AddPropertyAction(
                    match,
                    humanPlayer,
                    humanPlayer.Hand.FirstCardOfType(CardType.Marketplace),
                    humanPlayer.Fiefs[0]
                    );
            }

            /// <summary>
            /// Narration on the Market Town's effect on fielding armies, shown right after the
            /// Marketplace is added.
            /// </summary>
            internal IOrtusAction explainMarketTown(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "We may yet overpower him.",
                    "We may now field two [h]Armies[/h] for every [h]Land[/h] in the same [h]Fief[/h] as our [h]Market Town[/h].",
                    false);
            }

            /// <summary>
            /// Fixes the Banquet as the human's turn-end draw.
            /// VikingsArrivalScript.humanPlaysBanquet later takes that Banquet from the human's
            /// hand.
            /// </summary>
            internal IOrtusAction humanEndTurnDrawingBanquet(IMatch match)
            {
                return new TutorialEndTurnAction(
                    match,
                    humanPlayer,
                    humanPlayer.Deck,
                    humanPlayer.Deck.Cards.FirstCardOfType(CardType.Banquet)
                    );
            }

            /// <summary>
            /// The AI builds with the first Castle card in its hand. Later steps install and read
            /// lords at aiPlayer.Fiefs[1], so by then the AI must hold at least two fiefs.
            /// </summary>
            internal IOrtusAction aiBuildsCastle(IMatch match)
            {
                return new BuildFiefAction(
                    match,
                    aiPlayer,
                    aiPlayer.Hand.FirstCardOfType(CardType.Castle)
                    );
            }

            /// <summary>
            /// Plain AI turn end, given only the AI deck.
            /// </summary>
            internal IOrtusAction aiEndTurnAfterCastle(IMatch match)
            {
                return new EndTurnAction(
                    match,
                    aiPlayer,
                    aiPlayer.Deck
                    );
            }

            /// <summary>
            /// The target list is empty, so this step shows only its text at the Towers panel and
            /// highlights nothing.
            /// </summary>
            internal IOrtusAction suggestMarketTown(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Let us take advantage of our [h]Market Town[/h]",
                    new List<object>(),
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            /// <summary>
            /// Highlights the properties at index 1 and 2 of the human's first fief, which are
            /// meant to be a Land and the Market Town. If the property order in that fief changes,
            /// different cards are highlighted.
            /// </summary>
            internal IOrtusAction pointOutLandAndMarketTown(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Now that we have a [h]Land[/h] and [h]Market Town[/h] in a single [h]Fief[/h]...",
                    new List<object> {
                        humanPlayer.Fiefs[0].Properties.Get(1),
                        humanPlayer.Fiefs[0].Properties.Get(2)
                    },
                    TutorialSubPanelPosition.Fiefs,
                    3.0f);
            }

            /// <summary>
            /// Same two cards as pointOutLandAndMarketTown, but shown at the Towers panel instead
            /// of Fiefs, with the second half of the sentence.
            /// </summary>
            internal IOrtusAction explainDoubleRecruit(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "...when we [h]Recruit[/h] we draw two [h]Army cards[/h] instead of the normal one",
                    new List<object> {
                        humanPlayer.Fiefs[0].Properties.Get(1),
                        humanPlayer.Fiefs[0].Properties.Get(2)
                    },
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            /// <summary>
            /// The recruit result is fixed. Two new Card objects are created, one ArmyInfantry and
            /// one ArmyKnight, instead of being drawn at random. Later steps look up an
            /// ArmyInfantry and an ArmyKnight in the human's ArmyHand.
            /// </summary>
            internal IOrtusAction humanRecruits(IMatch match)
            {
                return new TutorialTrainTroopsAction(
                    match,
                    humanPlayer,
                    new List<ICard>
                    {
                        new Card(CardType.ArmyInfantry),
                        new Card(CardType.ArmyKnight)
                    });
            }

            /// <summary>
            /// Fixes the Counter card as the human's turn-end draw.
            /// </summary>
            internal IOrtusAction humanEndTurnDrawingCounter(IMatch match)
            {
                return new TutorialEndTurnAction(
                    match,
                    humanPlayer,
                    humanPlayer.Deck,
                    humanPlayer.Deck.Cards.FirstCardOfType(CardType.Counter)
                    );
            }

            /// <summary>
            /// Closing narration for this stretch. It has an empty title, and its last argument is
            /// true where most interstitials in this file pass false.
            /// </summary>
            internal IOrtusAction explainSurvivedPolitics(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    string.Empty,
                    "We have survived his political games, and grown in strength. I pray that it is only a matter of time " +
                    "before we have rid ourselves of this pretender!",
                    true);
            }
        }

        /// <summary>
        /// Steps from the first Viking warning through the Viking tower attack, the Banquet and
        /// both Princes, up to the Cathedral.
        /// </summary>
        private sealed class VikingsArrivalScript
        {
            /// <summary>
            /// Both player references must be assigned before any step runs, because every step
            /// dereferences them without a null check.
            /// </summary>
            internal IPlayer humanPlayer;
            internal IPlayer aiPlayer;

            /// <summary>
            /// Opening narration for the Viking stretch, about Black Markers and the Vikings'
            /// arrival.
            /// </summary>
            internal IOrtusAction announceVikingsApproaching(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "The Vikings are Approaching",
                    "Each round without combat has brought them a [h]Black Marker[/h] closer. When all eight markers are out " +
                    "the [h]Vikings[/h] will arrive, and sow chaos and destruction.",
                    true);
            }

            /// <summary>
            /// Installs the AI's first Champion into its second fief. aiSelectsChampionDefense
            /// later fields aiPlayer.Fiefs[1].Lord, and that lord is meant to be this Champion.
            /// </summary>
            internal IOrtusAction aiInstallsChampion(IMatch match)
            {
                return new InstallLordAction(
                    match,
                    aiPlayer,
                    aiPlayer.Hand.FirstCardOfType(CardType.Champion),
                    aiPlayer.Fiefs[1]
                    );
            }

            /// <summary>
            /// Plain AI turn end after the Champion is installed.
            /// </summary>
            internal IOrtusAction aiEndTurnAfterChampion(IMatch match)
            {
                return new EndTurnAction(
                    match,
                    aiPlayer,
                    aiPlayer.Deck
                    );
            }

            /// <summary>
            /// Narration that sets up the Monk emissary move.
            /// </summary>
            internal IOrtusAction suggestEmissary(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    string.Empty,
                    "We should gain influence with the [h]Vikings[/h] now, so that they may help us defeat Wulfstan. Let's send our [h]Monk[/h] to " +
                    "them as an [h]Emissary[/h].",
                    false);
            }

            /// <summary>
            /// Sends the first Monk in the human's hand as an emissary. That Monk comes from the
            /// draw fixed in humanEndTurnDrawingMonk.
            /// </summary>
            internal IOrtusAction humanSendsMonkEmissary(IMatch match)
            {
                return new SendEmissaryAction(
                    match,
                    humanPlayer,
                    humanPlayer.Hand.FirstCardOfType(CardType.Monk)
                    );
            }

            /// <summary>
            /// Narration on what the Monk emissary did: one more Black Marker and two cubes in the
            /// Viking Bag.
            /// </summary>
            internal IOrtusAction explainEmissaries(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "Viking Emissaries",
                    "[h]Emissaries[/h] speed up the [h]Vikings'[/h] arrival. An additional [h]Black Marker[/h] just " +
                    "moved forward. And our [h]Monk[/h] has placed [h]Two Cubes[/h] into the Viking Bag.",
                    false);
            }

            /// <summary>
            /// Narration contrasting Vassal emissaries with the Monk, which prepares the player for
            /// aiSendsVassalEmissary.
            /// </summary>
            internal IOrtusAction explainVassalEmissaries(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    string.Empty,
                    "[h]Vassals[/h] can be Emissaries as well, but they only place [h]One Cube[/h] into the Viking Bag.",
                    false);
            }

            /// <summary>
            /// Fixes a Prince as the human's turn-end draw. humanInstallsPrince later takes a
            /// Prince from the human's hand.
            /// </summary>
            internal IOrtusAction humanEndTurnDrawingPrince(IMatch match)
            {
                return new TutorialEndTurnAction(
                    match,
                    humanPlayer,
                    humanPlayer.Deck,
                    humanPlayer.Deck.Cards.FirstCardOfType(CardType.Prince)
                    );
            }

            /// <summary>
            /// The AI sends the first Vassal in its hand as its emissary.
            /// </summary>
            internal IOrtusAction aiSendsVassalEmissary(IMatch match)
            {
                return new SendEmissaryAction(
                    match,
                    aiPlayer,
                    aiPlayer.Hand.FirstCardOfType(CardType.Vassal)
                    );
            }

            /// <summary>
            /// Plain AI turn end after the emissary.
            /// </summary>
            internal IOrtusAction aiEndTurnAfterEmissary(IMatch match)
            {
                return new EndTurnAction(
                    match,
                    aiPlayer,
                    aiPlayer.Deck
                    );
            }

            /// <summary>
            /// Narration comparing the two emissaries' cube counts.
            /// </summary>
            internal IOrtusAction explainAiInfluence(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "Wulfstan Seeks Influence Too",
                    "Wulfstan only sent a [h]Vassal[/h], and only placed [h]One Cube[/h] into the Viking Bag, so we do have a " +
                    "slight advantage. But these [h]Emissaries[/h] have caused the [h]Vikings[/h] to arrive early.",
                    false);
            }

            /// <summary>
            /// Only the player is given. This step does not choose which token is drawn.
            /// </summary>
            internal IOrtusAction humanDrawsVikingToken(IMatch match)
            {
                return new TutorialVikingDrawPlayerTokenAction(
                    match,
                    humanPlayer);
            }

            /// <summary>
            /// Text only. The empty list means nothing is highlighted.
            /// </summary>
            internal IOrtusAction announceGuidingVikings(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Wonderful! We may guide the [h]Vikings[/h] this turn.",
                    new List<object>(),
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            /// <summary>
            /// Assumes the Vikings player's ArmyHand holds the Chieftain at index 0 and the two
            /// Infantry at index 1 and 2, which pointOutInfantry highlights next.
            /// </summary>
            internal IOrtusAction pointOutChieftain(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Viking [h]Chieftains[/h] send [h]2 Damage[/h]...",
                    new List<object> {
                        match.VikingsPlayer.ArmyHand.Get(0)
                    },
                    TutorialSubPanelPosition.Fiefs,
                    3.0f);
            }

            /// <summary>
            /// Highlights ArmyHand entries 1 and 2, so the Vikings hand must hold at least three
            /// cards at this point.
            /// </summary>
            internal IOrtusAction pointOutInfantry(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "...and Viking [h]Infantry[/h] send [h]1 Damage[/h] each.",
                    new List<object> {
                        match.VikingsPlayer.ArmyHand.Get(1),
                        match.VikingsPlayer.ArmyHand.Get(2)
                    },
                    TutorialSubPanelPosition.Fiefs,
                    3.0f);
            }

            /// <summary>
            /// Text-only lead-in to the Viking tower attack.
            /// </summary>
            internal IOrtusAction suggestAttackingTowers(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Let us aim the horde at [h]Wulfstan's Towers[/h].",
                    new List<object>(),
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            /// <summary>
            /// The human attacks the AI's towers. The target fief is null because a tower attack
            /// names no fief, unlike vikingsRaidHumanFief, which passes Fiefs[0]. The final true
            /// appears on both Viking-force attacks in this file and false on the AI's attack with
            /// its lords.
            /// </summary>
            internal IOrtusAction humanAttacksTowersWithVikings(IMatch match)
            {
                return new AttackAction(
                    match,
                    humanPlayer,
                    aiPlayer,
                    null,
                    ActionType.AttackTowers,
                    true);
            }

            /// <summary>
            /// The attacker's force selection. The constructor flag is true in every attacker-side
            /// selection in this file and false in every defender-side one. aiSelectsVikingForce
            /// repeats this construction with aiPlayer as the acting player.
            /// </summary>
            internal IOrtusAction humanSelectsVikingForce(IMatch match)
            {
                MilitaryForceSelectionAction forceSelection = new MilitaryForceSelectionAction(
                    match,
                    humanPlayer,
                    match.CurrentTurn().MainAction as IAttackAction,
                    true);
                // The Viking force belongs to the match's Vikings player, not to the human who
                // directs the attack.
                VikingMilitaryForce vikingForce = new VikingMilitaryForce(match, match.VikingsPlayer);
                // Adds all cards currently in the Vikings ArmyHand with ArmyPool as their origin.
                // Their order here is the order that the index-based picks in humanAssignsDamage
                // rely on.
                foreach (ICard card in match.VikingsPlayer.ArmyHand)
                {
                    vikingForce.Add(card, GameLocation.ArmyPool, true);
                }
                forceSelection.SelectedMilitaryForce = vikingForce;
                return forceSelection;
            }

            /// <summary>
            /// The AI defends with only the lord of its second fief, the Champion installed in
            /// aiInstallsChampion, which is taken from that fief.
            /// </summary>
            internal IOrtusAction aiSelectsChampionDefense(IMatch match)
            {
                DukedomMilitaryForce defenseForce = new DukedomMilitaryForce(match, aiPlayer);
                defenseForce.Add(aiPlayer.Fiefs[1].Lord, aiPlayer.Fiefs[1], true);
                return new MilitaryForceSelectionAction(
                    match,
                    aiPlayer,
                    match.CurrentTurn().MainAction as IAttackAction,
                    false)
                    {
                        SelectedMilitaryForce = defenseForce
                    };
            }

            /// <summary>
            /// Fixes the battle card drawn for this attack to a normal battle card. This draw is
            /// made with aiPlayer as the acting player, whereas the two draws in
            /// VikingRaidAndCaptureSteps use humanPlayer.
            /// </summary>
            internal IOrtusAction drawNormalBattleCard(IMatch match)
            {
                return new TutorialDrawBattleCardAction(
                    match,
                    aiPlayer,
                    (match.CurrentTurn().MainAction as IAttackAction),
                    CardType.BattleNormal);
            }

            /// <summary>
            /// Finds the first Champion in the defense force chosen by aiSelectsChampionDefense and
            /// highlights it. That selection must already be on the attack for a Champion to be
            /// found.
            /// </summary>
            internal IOrtusAction pointOutChampionDamage(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Wulfstan's [h]Champion Lord[/h] deals [h]2 damage[/h]",
                    new List<object> {
                        (match.CurrentTurn().MainAction as IAttackAction).DefenseForce.CardOriginPairs.FirstOrDefault(
                            x => x.Card.Type.Equals(CardType.Champion)
                        ).Card
                    },
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            /// <summary>
            /// Text only, shown at the Center panel with nothing highlighted.
            /// </summary>
            internal IOrtusAction pointOutVikingBagAdvantage(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "We do have a slight advantage in the [h]Viking Bag[/h]",
                    new List<object>(),
                    TutorialSubPanelPosition.Center,
                    3.0f);
            }

            /// <summary>
            /// Collects each attack-force card of type VikingArmyViking, which are the two cards
            /// the text calls Viking Infantry. The list is built when the step is created, from the
            /// force already selected.
            /// </summary>
            internal IOrtusAction pointOutVikingInfantry(IMatch match)
            {
                List<object> vikingInfantry = new List<object>();
                foreach (CardOriginPair pair in (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs)
                {
                    if (pair.Card.Type.Equals(CardType.VikingArmyViking))
                    {
                        vikingInfantry.Add(pair.Card);
                    }
                }
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Let's assign the [h]2 Damage[/h] points to the [h]Two Viking Infantry[/h]...",
                    vikingInfantry,
                    TutorialSubPanelPosition.Center,
                    4.0f);
            }

            /// <summary>
            /// Highlights the first VikingArmyChieftain in the attack force, the card that
            /// humanAssignsDamage leaves without damage.
            /// </summary>
            internal IOrtusAction pointOutVikingChieftain(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "...leaving the more powerful [h]Viking Chieftain[/h] alive.",
                    new List<object> {
                        (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs.FirstOrDefault(
                            x => x.Card.Type.Equals(CardType.VikingArmyChieftain)
                        ).Card
                    },
                    TutorialSubPanelPosition.Center,
                    3.0f);
            }

            /// <summary>
            /// The human, as attacker, takes the 2 damage sent back by the Champion. One point goes
            /// to attack-force entry 1 and one to entry 2, for 1 + 1 = 2 points. These should be
            /// the two Infantry only if the force keeps the ArmyHand order in which
            /// humanSelectsVikingForce added them, with the Chieftain at entry 0.
            /// </summary>
            internal IOrtusAction humanAssignsDamage(IMatch match)
            {
                AttackAction attack = match.CurrentTurn().MainAction as AttackAction;
                DamageAssignment damageAssignment = new DamageAssignment(humanPlayer, attack, true);
                damageAssignment.AssignDamage(attack.AttackForce.CardOriginPairs[1].Card, 1);
                damageAssignment.AssignDamage(attack.AttackForce.CardOriginPairs[2].Card, 1);
                // The `true` matches the attacker-side DamageAssignment above. The defender steps
                // pass false to both.
                return new MilitaryDamageAssignmentAction(
                    match,
                    humanPlayer,
                    attack,
                    true)
                    {
                        DamageAssignment = damageAssignment
                    };
            }

            /// <summary>
            /// The AI, as defender, spreads 3 points: 1 on its only defense-force card (the
            /// Champion), then 1 on Towers[0] and 1 on Towers[1]. This needs the AI to hold at
            /// least two towers.
            /// </summary>
            internal IOrtusAction aiAssignsDamage(IMatch match)
            {
                AttackAction attack = match.CurrentTurn().MainAction as AttackAction;
                DamageAssignment damageAssignment = new DamageAssignment(aiPlayer, attack, false);
                damageAssignment.AssignDamage(attack.DefenseForce.CardOriginPairs[0].Card, 1);
                damageAssignment.AssignDamage(aiPlayer.Towers[0], 1);
                damageAssignment.AssignDamage(aiPlayer.Towers[1], 1);
                return new MilitaryDamageAssignmentAction(
                    match,
                    aiPlayer,
                    attack,
                    false)
                    {
                        DamageAssignment = damageAssignment
                    };
            }

            /// <summary>
            /// Narration that leads into the Banquet play.
            /// </summary>
            internal IOrtusAction suggestBanquet(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "We have done well.",
                    "Wulfstan's [h]Towers[/h] are nearly gone. But jumping to attack him too " +
                    "soon could risk failure. Let us play our [h]Banquet Card[/h] and [h]Draw Two Cards[/h], to better " +
                    "prepare for victory.",
                    false);
            }

            /// <summary>
            /// Plays the Banquet from the human's hand. The two cards drawn are fixed as the deck's
            /// first Mercenary and first Church, and the Mercenary is later placed in
            /// humanPlacesMercenary.
            /// </summary>
            internal IOrtusAction humanPlaysBanquet(IMatch match)
            {
                return new TutorialBanquetAction(
                    match,
                    humanPlayer,
                    humanPlayer.Hand.FirstCardOfType(CardType.Banquet),
                    new List<ICard>
                    {
                        humanPlayer.Deck.Cards.FirstCardOfType(CardType.Mercenary),
                        humanPlayer.Deck.Cards.FirstCardOfType(CardType.Church)
                    }
                    );
            }

            /// <summary>
            /// Fixes a Champion as the human's turn-end draw.
            /// </summary>
            internal IOrtusAction humanEndTurnDrawingChampion(IMatch match)
            {
                return new TutorialEndTurnAction(
                    match,
                    humanPlayer,
                    humanPlayer.Deck,
                    humanPlayer.Deck.Cards.FirstCardOfType(CardType.Champion)
                    );
            }

            /// <summary>
            /// Installs the AI's Prince into its first fief. aiSelectsLordsForce later fields the
            /// lords of both AI fiefs, this Prince and the earlier Champion.
            /// </summary>
            internal IOrtusAction aiInstallsPrince(IMatch match)
            {
                return new InstallLordAction(
                    match,
                    aiPlayer,
                    aiPlayer.Hand.FirstCardOfType(CardType.Prince),
                    aiPlayer.Fiefs[0]
                    );
            }

            /// <summary>
            /// Picks the AI hand card by position (index 1), not by type, so the outcome depends on
            /// the order of the AI's hand after the Prince has left it.
            /// </summary>
            internal IOrtusAction aiCreatesTower(IMatch match)
            {
                CreateTowersAction createTowers = new CreateTowersAction(match, aiPlayer);
                createTowers.AddTower(aiPlayer.Hand[1]);
                return createTowers;
            }

            /// <summary>
            /// Plain AI turn end after the tower is created.
            /// </summary>
            internal IOrtusAction aiEndTurnAfterTower(IMatch match)
            {
                return new EndTurnAction(
                    match,
                    aiPlayer,
                    aiPlayer.Deck);
            }

            /// <summary>
            /// Narration on the Vikings' draws. It has an empty title.
            /// </summary>
            internal IOrtusAction explainVikingDraws(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    string.Empty,
                    "The [h]Vikings[/h] will continue to [h]Draw a Card[/h] every turn. But they will " +
                    "only be active when they have [h]More Cards[/h] then the [h]Number of Earls[/h] who " +
                    "started the Game.",
                    false);
            }

            /// <summary>
            /// Narration that sets up humanInstallsPrince.
            /// </summary>
            internal IOrtusAction suggestInstallingPrince(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    string.Empty,
                    "We will follow in Wulfstan's footsteps only this once, and place a [h]Prince[/h] " +
                    "into our [h]Castle[/h]. We can only ever have [h]One Prince in Play[/h] at a time.",
                    false);
            }

            /// <summary>
            /// Installs the Prince drawn in humanEndTurnDrawingPrince into the human's first fief.
            /// The raid and tower defenses in VikingRaidAndCaptureSteps field
            /// humanPlayer.Fiefs[0].Lord, which is this Prince.
            /// </summary>
            internal IOrtusAction humanInstallsPrince(IMatch match)
            {
                return new InstallLordAction(
                    match,
                    humanPlayer,
                    humanPlayer.Hand.FirstCardOfType(CardType.Prince),
                    humanPlayer.Fiefs[0]
                    );
            }

            /// <summary>
            /// Fixes a Banner as the human's turn-end draw.
            /// </summary>
            internal IOrtusAction humanEndTurnDrawingBanner(IMatch match)
            {
                return new TutorialEndTurnAction(
                    match,
                    humanPlayer,
                    humanPlayer.Deck,
                    humanPlayer.Deck.Cards.FirstCardOfType(CardType.Banner)
                    );
            }

            /// <summary>
            /// The AI adds the first Cathedral in its hand to its first fief.
            /// </summary>
            internal IOrtusAction aiAddsCathedral(IMatch match)
            {
                return new AddPropertyAction(
                    match,
                    aiPlayer,
                    aiPlayer.Hand.FirstCardOfType(CardType.Cathedral),
                    aiPlayer.Fiefs[0]
                    );
            }

            /// <summary>
            /// Narration on the Cathedral's effects. Its last argument is true, like the other
            /// headline interstitials in this file.
            /// </summary>
            internal IOrtusAction explainCathedral(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "The Power of the Church",
                    "Wulfstan attempts to use the power of the [h]Cathedral[/h] against us. There can only be one [h]Cathedral[/h]. It " +
                    "grants him control of the [h]Church Decides Battle Card[/h]. And prevents us from [h]Bequeathing our Earldom[/h].",
                    true);
            }

            /// <summary>
            /// Plain AI turn end that closes this stretch.
            /// </summary>
            internal IOrtusAction aiEndTurnAfterCathedral(IMatch match)
            {
                return new EndTurnAction(
                    match,
                    aiPlayer,
                    aiPlayer.Deck);
            }
        }

        private sealed partial class VikingRaidAndCaptureSteps
        {
            /// <summary>
            /// Both references must be set before any step runs, because every step uses them
            /// without a null check.
            /// </summary>
            internal IPlayer humanPlayer;
            internal IPlayer aiPlayer;

            /// <summary>
            /// Opening narration for the raid stretch. Its last argument is true.
            /// </summary>
            internal IOrtusAction announceVikingsEncamped(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "The Long Boats Stayed for the Season",
                    "The World is much more dangerous now that the [h]Vikings[/h] have encamped in our lands. They are fickle Allies " +
                    "at the best of times, and can mortally wound an [h]Earldom[/h] if the mood strikes them.",
                    true);
            }

            /// <summary>
            /// The AI draws the Viking token this time, so it directs the raid that follows.
            /// </summary>
            internal IOrtusAction aiDrawsVikingToken(IMatch match)
            {
                return new TutorialVikingDrawPlayerTokenAction(
                    match,
                    aiPlayer
                    );
            }

            /// <summary>
            /// The AI sends the Vikings on a raid against the human's first fief. This is the only
            /// attack here that names a target fief, and like the other Viking attack it passes
            /// true as its final argument.
            /// </summary>
            internal IOrtusAction vikingsRaidHumanFief(IMatch match)
            {
                return new AttackAction(
                    match,
                    aiPlayer,
                    humanPlayer,
                    humanPlayer.Fiefs[0],
                    ActionType.AttackRaid,
                    true);
            }

            /// <summary>
            /// Same construction as VikingsArrivalScript.humanSelectsVikingForce, with the AI as
            /// the acting attacker. The whole Vikings ArmyHand is fielded from the ArmyPool.
            /// </summary>
            internal IOrtusAction aiSelectsVikingForce(IMatch match)
            {
                MilitaryForceSelectionAction forceSelection = new MilitaryForceSelectionAction(
                    match,
                    aiPlayer,
                    match.CurrentTurn().MainAction as IAttackAction,
                    true);
                VikingMilitaryForce vikingForce = new VikingMilitaryForce(match, match.VikingsPlayer);
                foreach (ICard card in match.VikingsPlayer.ArmyHand)
                {
                    vikingForce.Add(card, GameLocation.ArmyPool, true);
                }
                forceSelection.SelectedMilitaryForce = vikingForce;
                return forceSelection;
            }

            /// <summary>
            /// Narration that tells the player which defense to field against the raid.
            /// </summary>
            internal IOrtusAction explainVikingRaid(IMatch match)
            {
                return new TutorialInterstitialAction(match,
                    humanPlayer,
                    "Alas, they have turned against us!",
                    "Wulfstan knows that the [h]Vikings[/h] do not quite have the strength to [h]Siege our Castle[/h], " +
                    "so he has convinced them to [h]Raid our Fief[/h]. Still, they could strip our [h]Lands[/h]. " +
                    "Field our [h]Prince Lord[/h], for he will most likely live.",
                    false);
            }

            /// <summary>
            /// Highlights every card in the selected Viking attack force, whatever it contains,
            /// under the "4 Damage" text.
            /// </summary>
            internal IOrtusAction pointOutVikingDamage(IMatch match)
            {
                List<object> attackCards = new List<object>();
                foreach (CardOriginPair pair in (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs)
                {
                    attackCards.Add(pair.Card);
                }
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "The [h]Vikings[/h] are sending [h]4 Damage[/h].",
                    attackCards,
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            /// <summary>
            /// Highlights the human's Fiefs[0] lord (the Prince) and Towers[0], so the human must
            /// have at least one tower.
            /// </summary>
            internal IOrtusAction pointOutLordAndTower(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Our [h]Prince Lord[/h] and [h]Tower[/h] can absorb [h]2 Damage[/h]...",
                    new List<object> {
                        humanPlayer.Fiefs[0].Lord,
                        humanPlayer.Towers.Get(0)
                    },
                    TutorialSubPanelPosition.Towers,
                    3.0f);
            }

            /// <summary>
            /// Highlights the first ArmyInfantry and first ArmyKnight in the human's ArmyHand,
            /// which are the same two cards humanSelectsRaidDefense fields next.
            /// </summary>
            internal IOrtusAction pointOutArmyCards(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "...so we only need to field [h]Two Army Cards[/h] to save our [h]Lands[/h].",
                    new List<object> {
                        humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyInfantry),
                        humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyKnight)
                    },
                    TutorialSubPanelPosition.Fiefs,
                    3.0f);
            }

            /// <summary>
            /// The human defends with three cards. The Prince comes from its fief, and one Infantry
            /// and one Knight come from the ArmyPool. Per the narration, the lord and tower absorb
            /// 2 of the 4 Viking damage and the two army cards absorb the other 2.
            /// </summary>
            internal IOrtusAction humanSelectsRaidDefense(IMatch match)
            {
                DukedomMilitaryForce defenseForce = new DukedomMilitaryForce(match, humanPlayer);
                defenseForce.Add(humanPlayer.Fiefs[0].Lord, humanPlayer.Fiefs[0], true);
                defenseForce.Add(humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyInfantry), GameLocation.ArmyPool, true);
                defenseForce.Add(humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyKnight), GameLocation.ArmyPool, true);
                return new MilitaryForceSelectionAction(
                    match,
                    humanPlayer,
                    match.CurrentTurn().MainAction as IAttackAction,
                    false)
                    {
                        SelectedMilitaryForce = defenseForce
                    };
            }

            /// <summary>
            /// Highlights each card in the defense force just selected, so it must follow
            /// humanSelectsRaidDefense.
            /// </summary>
            internal IOrtusAction pointOutDefenseForce(IMatch match)
            {
                List<object> defenseCards = new List<object>();
                foreach (CardOriginPair pair in (match.CurrentTurn().MainAction as IAttackAction).DefenseForce.CardOriginPairs)
                {
                    defenseCards.Add(pair.Card);
                }
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "We should kill all the [h]Vikings[/h] with this force, but sadly we will " +
                    "lose our [h]Two Army Cards[/h].",
                    defenseCards,
                    TutorialSubPanelPosition.Fiefs,
                    4.0f);
            }

            /// <summary>
            /// Fixes this battle's card to Defender Wins.
            /// </summary>
            internal IOrtusAction drawDefenderWinsCard(IMatch match)
            {
                return new TutorialDrawBattleCardAction(
                    match,
                    humanPlayer,
                    (match.CurrentTurn().MainAction as IAttackAction),
                    CardType.BattleDefenderWins);
            }

            /// <summary>
            /// Shows the battle card stored on the current attack, so it must follow
            /// drawDefenderWinsCard.
            /// </summary>
            internal IOrtusAction showBattleCard(IMatch match)
            {
                return new TutorialInformationalAction(
                    match,
                    humanPlayer,
                    (match.CurrentTurn().MainAction as IAttackAction).BattleCard);
            }

            /// <summary>
            /// Narration explaining the Defender Wins result.
            /// </summary>
            internal IOrtusAction explainDefenderWins(IMatch match)
            {
                return new TutorialInterstitialAction(match,
                    humanPlayer,
                    "The Defender Wins Card",
                    "Wonderful, the [h]Defender Wins Card[/h]! The Battle was a great victory for us. [h]Defender Wins[/h] " +
                    "means that the Attacker sends [h]No Damage[/h]. [h]Wulfstan[/h] may possess the [h]Cathedral[/h] but " +
                    "fate seems to be on our side.",
                    false);
            }

            /// <summary>
            /// The attacker's side uses AutoAssignRequiredDamage(false) instead of listing targets
            /// card by card, as humanAssignsDamage does.
            /// </summary>
            internal IOrtusAction aiAssignsRaidDamage(IMatch match)
            {
                AttackAction attack = match.CurrentTurn().MainAction as AttackAction;
                DamageAssignment damageAssignment = new DamageAssignment(aiPlayer, attack, true);
                damageAssignment.AutoAssignRequiredDamage(false);
                return new MilitaryDamageAssignmentAction(
                    match,
                    aiPlayer,
                    attack,
                    true)
                    {
                        DamageAssignment = damageAssignment
                    };
            }

            /// <summary>
            /// The defender's DamageAssignment is submitted without any AssignDamage or
            /// AutoAssignRequiredDamage call.
            /// </summary>
            internal IOrtusAction humanAssignsRaidDamage(IMatch match)
            {
                AttackAction attack = match.CurrentTurn().MainAction as AttackAction;
                DamageAssignment damageAssignment = new DamageAssignment(humanPlayer, attack, false);
                return new MilitaryDamageAssignmentAction(
                    match,
                    humanPlayer,
                    attack,
                    false)
                    {
                        DamageAssignment = damageAssignment
                    };
            }

            /// <summary>
            /// Narration that leads into the Mercenary play.
            /// </summary>
            internal IOrtusAction suggestGatheringPower(IMatch match)
            {
                return new TutorialInterstitialAction(match,
                    humanPlayer,
                    string.Empty,
                    "Hopefully that victory has given us the edge. But let us gather some real power to crush our foe.",
                    false);
            }

            /// <summary>
            /// Places the first Mercenary in the human's hand, which is the one drawn through
            /// humanPlaysBanquet.
            /// </summary>
            internal IOrtusAction humanPlacesMercenary(IMatch match)
            {
                return new PlaceMercenaryAction(
                    match,
                    humanPlayer,
                    humanPlayer.Hand.FirstCardOfType(CardType.Mercenary)
                    );
            }

            /// <summary>
            /// Narration that sets up slotting a Knight into the Mercenary's garrison.
            /// </summary>
            internal IOrtusAction explainMercenary(IMatch match)
            {
                return new TutorialInterstitialAction(
                    match,
                    humanPlayer,
                    "The Mercenary",
                    "The [h]Mercenary[/h] plays like a [h]Knight Card[/h] on the table. But it also has a [h]Garrison Slot[/h]. We have more " +
                    "[h]Army Cards[/h] than we can field into battle with our [h]Two Lands[/h]. Place a [h]Knight Card[/h] in the [h]Mercenary's Garrison[/h].",
                    false);
            }

            /// <summary>
            /// Slots the first Knight in the human's ArmyHand into ArmyLeaders[0]. This assumes the
            /// Mercenary placed two steps earlier is the first army leader.
            /// </summary>
            internal IOrtusAction humanSlotsKnight(IMatch match)
            {
                return new SlotArmyAction(
                    match,
                    humanPlayer,
                    humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyKnight),
                    humanPlayer.ArmyLeaders[0]
                    );
            }

            /// <summary>
            /// Narration on the Mercenary's vulnerability to Politics.
            /// </summary>
            internal IOrtusAction explainMercenaryRisk(IMatch match)
            {
                return new TutorialInterstitialAction(match,
                    humanPlayer,
                    string.Empty,
                    "That Force should give Wulfstan something to think about. [h]Mercenaries[/h] are powerful, but they are vulnerable to [h]Politics[/h], " +
                    "it is fortunate that we have an [h]Allies Card[/h] just in case.",
                    false);
            }

            /// <summary>
            /// Fixes a Prince as the human's turn-end draw.
            /// </summary>
            internal IOrtusAction humanEndTurnDrawingPrince(IMatch match)
            {
                return new TutorialEndTurnAction(
                    match,
                    humanPlayer,
                    humanPlayer.Deck,
                    humanPlayer.Deck.Cards.FirstCardOfType(CardType.Prince)
                    );
            }

            /// <summary>
            /// The AI attacks the human's towers with no target fief. Its final false differs from
            /// the two Viking-force attacks, which pass true.
            /// </summary>
            internal IOrtusAction aiAttacksTowers(IMatch match)
            {
                return new AttackAction(
                    match,
                    aiPlayer,
                    humanPlayer,
                    null,
                    ActionType.AttackTowers,
                    false);
            }

            /// <summary>
            /// The AI attacks with both of its lords: the Prince from Fiefs[0], added first, and
            /// the Champion from Fiefs[1]. Each lord is recorded with its own fief as origin.
            /// </summary>
            internal IOrtusAction aiSelectsLordsForce(IMatch match)
            {
                DukedomMilitaryForce attackForce = new DukedomMilitaryForce(match, aiPlayer);
                attackForce.Add(aiPlayer.Fiefs[0].Lord, aiPlayer.Fiefs[0], true);
                attackForce.Add(aiPlayer.Fiefs[1].Lord, aiPlayer.Fiefs[1], true);
                return new MilitaryForceSelectionAction(match,
                    aiPlayer,
                    match.CurrentTurn().MainAction as IAttackAction,
                    true)
                    {
                        SelectedMilitaryForce = attackForce
                    };
            }

            /// <summary>
            /// Narration that tells the player to field only the Prince.
            /// </summary>
            internal IOrtusAction explainAiDesperate(IMatch match)
            {
                return new TutorialInterstitialAction(match,
                    humanPlayer,
                    "Wulfstan is Desperate",
                    "He is only attacking our single [h]Tower[/h]. But we have to be careful, our [h]Army Cards[/h] and [h]Mercenary[/h] will die upon " +
                    "taking [h]Damage[/h], while his [h]Lords[/h] will live. Let's defend cautiously and field only our [h]Prince Lord[/h].",
                    false);
            }

            /// <summary>
            /// Fields only the Prince, which makes it entry 0 of the defense force read later by
            /// pointOutCapturedPrince.
            /// </summary>
            internal IOrtusAction humanSelectsPrinceDefense(IMatch match)
            {
                DukedomMilitaryForce defenseForce = new DukedomMilitaryForce(match, humanPlayer);
                defenseForce.Add(humanPlayer.Fiefs[0].Lord, humanPlayer.Fiefs[0], true);
                return new MilitaryForceSelectionAction(match,
                    humanPlayer,
                    match.CurrentTurn().MainAction as IAttackAction,
                    false)
                    {
                        SelectedMilitaryForce = defenseForce
                    };
            }

            /// <summary>
            /// Narration giving the damage arithmetic: 3 sent against 1 absorbed by the Prince.
            /// </summary>
            internal IOrtusAction explainCautiousDefense(IMatch match)
            {
                return new TutorialInterstitialAction(match,
                    humanPlayer,
                    string.Empty,
                    "This will probably not save our [h]Tower[/h]. Wulfstan is sending [h]3 Damage[/h] and our [h]Prince Lord[/h] will only absorb " +
                    "[h]1 Damage[/h]. But participating in a [h]Battle[/h] will draw a [h]Battle Card[/h], let's hope for [h]Defender Wins[/h].",
                    false);
            }

            /// <summary>
            /// Fixes this battle's card to CardType.BattleAttackWins, which is the result the
            /// capture steps that follow depend on.
            /// </summary>
            internal IOrtusAction drawAttackerWinsCard(IMatch match)
            {
                return new TutorialDrawBattleCardAction(
                    match,
                    humanPlayer,
                    (match.CurrentTurn().MainAction as IAttackAction),
                    CardType.BattleAttackWins);
            }

            /// <summary>
            /// Narration explaining the Attacker Wins result and the capture of fielded lords.
            /// </summary>
            internal IOrtusAction explainAttackerWins(IMatch match)
            {
                return new TutorialInterstitialAction(match,
                    humanPlayer,
                    "Alas, The Attacker Wins Card.",
                    "The Battle was a great defeat. Our [h]Forces[/h] deal [h]No Damage[/h] and any [h]Lords[/h] that were fielded are " +
                    "[h]Captured by the Attacker[/h].",
                    false);
            }

            /// <summary>
            /// Highlights defense-force entry 0, the Prince fielded in humanSelectsPrinceDefense,
            /// which is its only card.
            /// </summary>
            internal IOrtusAction pointOutCapturedPrince(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "Our [h]Prince Lord[/h] has been captured by Wulfstan.",
                    new List<object> {
                        (match.CurrentTurn().MainAction as IAttackAction).DefenseForce.CardOriginPairs.Get(0).Card
                    },
                    TutorialSubPanelPosition.Center,
                    3.0f);
            }

            /// <summary>
            /// Text only, shown at the Towers panel. The empty list means no card is highlighted.
            /// </summary>
            internal IOrtusAction explainFreeingCapturedLord(IMatch match)
            {
                return new TutorialSequentialAction(
                    match,
                    humanPlayer,
                    "A [h]Captured Lord[/h] can be freed with a [h]Property or Castle[/h] from our Earldom.",
                    new List<object>(),
                    TutorialSubPanelPosition.Towers,
                    4.0f);
            }
        }
    }
}
