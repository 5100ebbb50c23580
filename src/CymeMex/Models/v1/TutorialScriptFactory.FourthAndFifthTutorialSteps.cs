/*
 * Builds the scripted game actions for two later stages of the tutorial: one nested helper covers
 * a ransom choice, installing a prince, building towers and sending an emissary, and the other
 * covers a joust, Viking attacks on towers, a bid for kingship and a final siege. Each method
 * takes the match and returns one IOrtusAction for one step. That action is either an on-screen
 * tutorial message or a concrete game action whose cards are picked from the two players' hands,
 * decks, fiefs and army leaders. Both helpers hold humanPlayer and aiPlayer, which must be set
 * before any step is built. Many steps read match.CurrentTurn().MainAction and cast it to the
 * attack or joust in progress, so each step must be built while that action is the current turn's
 * main action.
 */
using CymeMex.Utilities.Shared;
using System.Collections.Generic;

namespace CymeMex.Models.v1
{
    public partial class TutorialScriptFactory
    {
        private sealed partial class RansomAndEmissarySteps
        {
            /// <summary>
            /// Neither field is assigned in this class, so the owner must set both before calling
            /// any step method. Most steps dereference them to reach hands, decks and fiefs, and
            /// would throw if they were still null.
            /// </summary>
            internal IPlayer humanPlayer;
            internal IPlayer aiPlayer;

            /// <summary>
            /// The human's first fief must exist. All of its properties are converted to an ICard
            /// list and passed as the items shown alongside the message.
            /// </summary>
            internal IOrtusAction OfferLandForRansom(IMatch match)
            {
                return new TutorialSequentialAction(match, humanPlayer, "We could send Wulfstan one of our [h]Lands[/h] to spare our [h]Prince Lord[/h].", humanPlayer.Fiefs[0].Properties.ToList<ICard>(), TutorialSubPanelPosition.Towers, 4f);
            }

            internal IOrtusAction AdviseDeclineRansom(IMatch match)
            {
                // An empty object list means no cards accompany this message, unlike
                // OfferLandForRansom just before it.
                return new TutorialSequentialAction(match, humanPlayer, "Alas, I do not think this is a wise choice. We should accept our loss and [h]Decline[/h].", new List<object>(), TutorialSubPanelPosition.Towers, 4f);
            }

            /// <summary>
            /// Reads the attack in progress from the current turn. The new DamageAssignment has
            /// nothing assigned and no auto-assign call, so the AI attacker's assignment goes out
            /// empty, unlike the defender steps, which call AutoAssignRequiredDamage.
            /// </summary>
            internal IOrtusAction AiAssignAttackerDamage(IMatch match)
            {
                // If the main action is not an AttackAction, the as-cast yields null, and that
                // null is passed straight into both constructors below.
                AttackAction aa = (match.CurrentTurn().MainAction as AttackAction);
                DamageAssignment tmpAssignment = new DamageAssignment(aiPlayer, aa, true);
                // The true flag marks the attacker side and is given to both the DamageAssignment
                // and the action. The defender steps pass false to both, so the two values must
                // stay matched when editing.
                return new MilitaryDamageAssignmentAction(match, aiPlayer, aa, true){DamageAssignment = tmpAssignment};
            }

            internal IOrtusAction HumanRansom(IMatch match)
            {
                // The ransom is tied to the current turn's attack through an IAttackAction cast,
                // so this step only makes sense while that attack is still the main action.
                return new MilitaryRansomAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction);
            }

            internal IOrtusAction HumanAssignDefenderDamage(IMatch match)
            {
                AttackAction aa = (match.CurrentTurn().MainAction as AttackAction);
                DamageAssignment tmpAssignment = new DamageAssignment(humanPlayer, aa, false);
                // AutoAssignRequiredDamage(false) lets the assignment fill in the damage the
                // defender must take, instead of naming cards one by one as
                // HumanAssignVikingDamage does.
                tmpAssignment.AutoAssignRequiredDamage(false);
                return new MilitaryDamageAssignmentAction(match, humanPlayer, aa, false){DamageAssignment = tmpAssignment};
            }

            internal IOrtusAction AiEndTurn(IMatch match)
            {
                // Ends the AI's turn with its own deck. AiEndTurnAgain builds the same action for
                // a later step.
                return new EndTurnAction(match, aiPlayer, aiPlayer.Deck);
            }

            internal IOrtusAction ExplainInstallPrince(IMatch match)
            {
                // The empty title string means this interstitial shows only its body text.
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "Let's place a new [h]Prince[/h] into our [h]Castle[/h]. We could instead install the [h]Champion[/h], for more power to attack with, but that would expose our only [h]Fief[/h] to [h]Politics[/h]. If a [h]Prince Lord[/h] is [h]Assassinated[/h] his [h]Fief[/h] remains with us!", false);
            }

            internal IOrtusAction HumanInstallPrince(IMatch match)
            {
                // Takes the first Prince in the human's hand and installs it in the human's first
                // fief. The hand must hold a Prince at this point, or FirstCardOfType has nothing
                // to return.
                return new InstallLordAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Prince), humanPlayer.Fiefs[0]);
            }

            internal IOrtusAction HumanBuildBannerTower(IMatch match)
            {
                CreateTowersAction cta = new CreateTowersAction(match, humanPlayer);
                // Exactly one tower is added: the first Banner card in the human's hand.
                cta.AddTower(humanPlayer.Hand.FirstCardOfType(CardType.Banner));
                return cta;
            }

            internal IOrtusAction HumanEndTurnDrawMonk(IMatch match)
            {
                // Passes the first Monk found in the human's deck to the end-turn step. Monk is
                // the card type HumanSendEmissary later takes from the hand.
                return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Monk));
            }

            internal IOrtusAction AiAddLand(IMatch match)
            {
                // Adds the first Land in the AI's hand as a property of the AI's first fief.
                return new AddPropertyAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Land), aiPlayer.Fiefs[0]);
            }

            internal IOrtusAction AiEndTurnAgain(IMatch match)
            {
                // Identical to AiEndTurn. It is kept as its own method so it can fill a separate,
                // later step.
                return new EndTurnAction(match, aiPlayer, aiPlayer.Deck);
            }

            internal IOrtusAction ExplainVikingsCometh(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "The Vikings Cometh", "Let's seek a little more help from the [h]Vikings[/h] by sending another [h]Emissary[/h], they are looking strong again. And they will be active after Wulfstan's turn.", false);
            }

            internal IOrtusAction HumanSendEmissary(IMatch match)
            {
                // Sends the first Monk in the human's hand as the emissary. This relies on a Monk
                // having reached the hand, as set up by HumanEndTurnDrawMonk.
                return new SendEmissaryAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Monk));
            }

            internal IOrtusAction HumanEndTurnDrawBanner(IMatch match)
            {
                // Passes the first Banner found in the human's deck to the end-turn step. Banner
                // is the type later taken from the hand by HumanPlayFirstBanner and
                // HumanPlaySecondBanner.
                return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Banner));
            }

            internal IOrtusAction WarnOpponentNoFool(IMatch match)
            {
                // Passes true for the last argument, as IntroduceJoust does, while the other
                // interstitials here pass false.
                return new TutorialInterstitialAction(match, humanPlayer, "Wulfstan is no fool.", "He means to win. But with our superior [h]Army[/h] and [h]Influence with the Vikings[/h] we will prevail.", true);
            }
        }

        private sealed partial class JoustAndKingshipSteps
        {
            /// <summary>
            /// Same contract as in the other helper: both players must be assigned before any step
            /// runs, because most steps dereference them.
            /// </summary>
            internal IPlayer humanPlayer;
            internal IPlayer aiPlayer;

            internal IOrtusAction IntroduceJoust(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "A Time for Celebration and Sport", "[h]Earls[/h] are great risk takers, and Wulfstan is no different. He is known to take his blood sports seriously. Be prepared to face him in the madness of the [h]Joust[/h].", true);
            }

            internal IOrtusAction AiCallJoust(IMatch match)
            {
                // The AI calls the joust with the first Banner in its hand. Every later joust step
                // reads this joust back from match.CurrentTurn().MainAction.
                return new JoustParentAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Banner));
            }

            internal IOrtusAction ExplainJoustCalled(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "A Joust!", "It has begun. Wulfstan has called for a [h]Joust[/h]. We could opt out by playing one of our [h]Banner Cards[/h], but let's accept his challenge by offering up our [h]Land[/h]", false);
            }

            internal IOrtusAction HumanSelectAnte(IMatch match)
            {
                // The human antes the second property (index 1) of its first fief, so that fief
                // must hold at least two properties at this point.
                return new JoustSelectAnteAction(match, humanPlayer, humanPlayer.Fiefs[0].Properties.Get(1), match.CurrentTurn().MainAction as IJoustParentAction);
            }

            internal IOrtusAction ExplainTilter(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "The Tilter", "A [h]Joust[/h] can be tilted with any [h]Lord[/h] or [h]Card in Hand[/h]. But only a [h]Prince, Vassal or Champion[/h] stands a decent chance of winning. We could send our [h]Prince Lord[/h] to be our [h]Tilter[/h], but our [h]Champion Card[/h] has the best chance.", false);
            }

            internal IOrtusAction HumanEnterTilter(IMatch match)
            {
                // The tilter is the first Champion in the human's hand, and its origin is given as
                // the Hand location. RevealHumanChampion later looks for this Champion in the
                // joust card list.
                return new JoustEntryAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Champion), new OrtusLocation(GameLocation.Hand), match.CurrentTurn().MainAction as IJoustParentAction);
            }

            internal IOrtusAction ExplainJoustHand(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "The [h]Joust[/h] is like three card poker. Each player is dealt two cards from the [h]Joust Deck[/h]. The [h]Joust Cards[/h] and your [h]Tilter[/h] form your [h]Joust Hand[/h]. [h]Princes[/h] are [h]High[/h], [h]Vassals[/h] are [h]Low[/h], and [h]Champions[/h] are [h]Wild[/h]. No other cards have value.", false);
            }

            internal IOrtusAction AiSelectAnte(IMatch match)
            {
                // The AI antes the Anchor of its second fief, so it must own at least two fiefs.
                // This cast targets the concrete JoustParentAction, while the other joust steps
                // cast to the interface.
                return new JoustSelectAnteAction(match, aiPlayer, aiPlayer.Fiefs[1].Anchor, match.CurrentTurn().MainAction as JoustParentAction);
            }

            internal IOrtusAction AiEnterTilter(IMatch match)
            {
                // The AI's tilter is the Lord of its second fief, and its origin is that same
                // fief.
                return new JoustEntryAction(match, aiPlayer, aiPlayer.Fiefs[1].Lord, new OrtusLocation(aiPlayer.Fiefs[1]), match.CurrentTurn().MainAction as IJoustParentAction);
            }

            internal IOrtusAction DrawJoustCards(IMatch match)
            {
                // The joust cards are fixed here as new Card objects rather than drawn at random:
                // the human gets a JoustPeasant and a JoustPrince, and the AI gets a JoustPeasant
                // and a JoustVassal. If both fields referred to the same player, the Dictionary
                // initializer would throw ArgumentException on the duplicate key, and a null
                // player would throw ArgumentNullException.
                Dictionary<IPlayer, List<ICard>> drawList = new Dictionary<IPlayer, List<ICard>>(){
                    {humanPlayer, new List<ICard>(){ new Card(CardType.JoustPeasant), new Card(CardType.JoustPrince)}},
                    {aiPlayer, new List<ICard>(){ new Card(CardType.JoustPeasant),new Card(CardType.JoustVassal)}}
                };
                // The AI is passed as the acting player and the human is passed separately as the
                // last argument, so both hands in drawList are covered by one action.
                return new TutorialJoustDrawPokerCardsAction(match, aiPlayer, match.CurrentTurn().MainAction as IJoustParentAction, drawList, humanPlayer);
            }

            internal IOrtusAction AnnounceJoustWon(IMatch match)
            {
                // Uses the Center panel position with an empty card list. The reveal steps that
                // follow also use Center, except RevealAiPair.
                return new TutorialSequentialAction(match, humanPlayer, "We have won the [h]Joust[/h]!", new List<object>(), TutorialSubPanelPosition.Center, 3f);
            }

            internal IOrtusAction RevealHumanPair(IMatch match)
            {
                // Collects every card in the human's joust list except JoustPeasant. With the
                // cards dealt in DrawJoustCards, the peasant is dropped and the JoustPrince is
                // kept, along with any other non-peasant entry, such as the Champion that
                // RevealHumanChampion looks up.
                List<object> revealList = new List<object>();
                foreach (ICard cardCheck in ((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(humanPlayer))
                {
                    if (!cardCheck.Type.Equals(CardType.JoustPeasant))
                    {
                        revealList.Add(cardCheck);
                    }
                }
                return new TutorialSequentialAction(match, humanPlayer, "We have a [h]Pair of Princes[/h].", revealList, TutorialSubPanelPosition.Center, 3f);
            }

            internal IOrtusAction RevealHumanPrince(IMatch match)
            {
                List<object> revealList = new List<object>();
                // Reveals only the first JoustPrince in the human's joust list. DrawJoustCards
                // deals exactly one JoustPrince to the human.
                revealList.Add(((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(humanPlayer).FirstCardOfType(CardType.JoustPrince));

                return new TutorialSequentialAction(match, humanPlayer, "One is a real [h]Prince[/h]...", revealList, TutorialSubPanelPosition.Center, 3f);
            }

            internal IOrtusAction RevealHumanChampion(IMatch match)
            {
                List<object> revealList = new List<object>();
                // Looks up a Champion in the joust list rather than in the hand. This depends on
                // the Champion entered by HumanEnterTilter appearing in the list returned by
                // FullPokerCardListForPlayer.
                revealList.Add(((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(humanPlayer).FirstCardOfType(CardType.Champion));

                return new TutorialSequentialAction(match, humanPlayer, "...and one is our [h]Champion Wild Card[/h].", revealList, TutorialSubPanelPosition.Center, 3f);
            }

            internal IOrtusAction RevealAiPair(IMatch match)
            {
                // Uses the same peasant filter on the AI's list. From the dealt JoustPeasant and
                // JoustVassal, only the Vassal survives, plus any other non-peasant entry such as
                // the AI's tilter.
                List<object> revealList = new List<object>();
                foreach (ICard cardCheck in ((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(aiPlayer))
                {
                    if (!cardCheck.Type.Equals(CardType.JoustPeasant))
                    {
                        revealList.Add(cardCheck);
                    }
                }
                // Unlike the other reveals, this one uses the Towers panel position and 4f.
                return new TutorialSequentialAction(match, humanPlayer, "Wulfstan has a [h]Pair of Vassals[/h].\nA real [h]Vassal[/h] and his [h]Champion Wild Card[/h].", revealList, TutorialSubPanelPosition.Towers, 4f);
            }

            internal IOrtusAction CompareJoustHands(IMatch match)
            {
                // Builds one list in a fixed order: the human's non-peasant joust cards first,
                // then the AI's, using the same filter as the two pair reveals.
                List<object> revealList = new List<object>();
                foreach (ICard cardCheck in ((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(humanPlayer))
                {
                    if (!cardCheck.Type.Equals(CardType.JoustPeasant))
                    {
                        revealList.Add(cardCheck);
                    }
                }
                foreach (ICard cardCheck in ((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(aiPlayer))
                {
                    if (!cardCheck.Type.Equals(CardType.JoustPeasant))
                    {
                        revealList.Add(cardCheck);
                    }
                }
                return new TutorialSequentialAction(match, humanPlayer, "Wulfstan's [h]Pair of Vassals[/h] is good, but our [h]Pair of Princes[/h] is better.", revealList, TutorialSubPanelPosition.Center, 3f);
            }

            internal IOrtusAction CleanUpJoust(IMatch match)
            {
                // The cleanup is built for aiPlayer, the player whose AiCallJoust created the
                // joust.
                return new JoustCleanUpAction(match, aiPlayer, match.CurrentTurn().MainAction as IJoustParentAction);
            }

            internal IOrtusAction ExplainJoustSpoils(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "Excellent, let's claim the [h]Castle[/h] that Wulfstan anted. He also loses his [h]Champion Lord[/h], which would have gone home had he won the [h]Joust[/h]. It was a good day to [h]Tilt[/h].",false);
            }

            internal IOrtusAction HumanClaimSpoils(IMatch match)
            {
                // The joust must still be the current main action after CleanUpJoust, and its
                // Spoils must hold at least one entry. The first entry is added to the human as a
                // fief.
                IJoustParentAction jsParent = match.CurrentTurn().MainAction as IJoustParentAction;
                return new SpoilsAddFiefAction(match, humanPlayer, jsParent.Spoils[0], jsParent);
            }

            internal IOrtusAction AiBuildLandTower(IMatch match)
            {
                CreateTowersAction cta = new CreateTowersAction(match, aiPlayer);
                // The AI's single new tower is the first Land in its hand.
                cta.AddTower(aiPlayer.Hand.FirstCardOfType(CardType.Land));
                return cta;
            }

            internal IOrtusAction AiEndTurnDrawCounter(IMatch match)
            {
                // Passes the first Counter found in the AI's deck to the end-turn step.
                return new TutorialEndTurnAction(match, aiPlayer, aiPlayer.Deck, aiPlayer.Deck.Cards.FirstCardOfType(CardType.Counter));
            }

            internal IOrtusAction ExplainVikingsAttackAgain(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "Again, the Vikings Attack", "The [h]Vikings[/h] are stronger than ever. But our [h]Two Monks[/h] may have given us enough [h]Influence[/h] to sway them to our side.", false);
            }

            internal IOrtusAction HumanDrawVikingToken(IMatch match)
            {
                // Draws the Viking token for the human. AiDrawVikingToken and
                // HumanDrawVikingTokenAgain build the same kind of action later.
                return new TutorialVikingDrawPlayerTokenAction(match, humanPlayer);
            }

            internal IOrtusAction ExplainDirectVikings(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "Effort Well Spent", "The [h]Vikings[/h] are strong but his [h]Towers[/h] have been reinforced. Let's direct the [h]Vikings[/h] against Wulfstan's [h]Towers[/h] to break his defenses.", false);
            }

            internal IOrtusAction HumanAttackTowers(IMatch match)
            {
                // A tower attack passes null as the target fief and true as the final flag.
                // HumanSiegePalace, by contrast, passes a fief and AttackSiege and omits the flag.
                return new AttackAction(match, humanPlayer, aiPlayer, null, ActionType.AttackTowers, true);
            }

            internal IOrtusAction HumanSelectVikingForce(IMatch match)
            {
                // The force selection is for the attacker side (true) of the current attack.
                MilitaryForceSelectionAction attackAction = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
                VikingMilitaryForce tmpForce = new VikingMilitaryForce(match, match.VikingsPlayer);
                // Every card in the Vikings player's army hand is added to the force, each with
                // ArmyPool as its origin, so the whole Viking army attacks. AiSelectVikingForce
                // and HumanSelectVikingForceAgain repeat this construction with only the acting
                // player changed.
                foreach (ICard card in match.VikingsPlayer.ArmyHand)
                {
                    tmpForce.Add(card, GameLocation.ArmyPool, true);
                }
                attackAction.SelectedMilitaryForce = tmpForce;
                return attackAction;
            }

            internal IOrtusAction AiDefendWithLord(IMatch match)
            {
                DukedomMilitaryForce tmpForce = new DukedomMilitaryForce(match, aiPlayer);
                // The AI defends with only the Lord of its first fief, whose origin is that fief.
                // The false flag on the selection marks the defender side.
                tmpForce.Add(aiPlayer.Fiefs[0].Lord, aiPlayer.Fiefs[0], true);
                MilitaryForceSelectionAction attackAction = new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, false);
                attackAction.SelectedMilitaryForce = tmpForce;
                return attackAction;
            }

            internal IOrtusAction AiDrawBattleCard(IMatch match)
            {
                // The battle card type is fixed to BattleNormal, so this draw does not vary.
                return new TutorialDrawBattleCardAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleNormal);
            }

            internal IOrtusAction ExplainSacrificeInfantry(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "We Need Not Be Afraid", "Sacrifice the [h]Viking Infantry[/h], rather than a [h]Viking Chieftain[/h]. I believe our [h]Influence[/h] has put them in our camp.", false);
            }

            internal IOrtusAction HumanAssignVikingDamage(IMatch match)
            {
                AttackAction aa = (match.CurrentTurn().MainAction as AttackAction);
                DamageAssignment tmpAssignment = new DamageAssignment(humanPlayer, aa, true);
                // Searches the attack force for the first VikingArmyViking card and assigns it 1
                // damage. The force built in HumanSelectVikingForce must contain such a card, or
                // there is no pair to read Card from.
                tmpAssignment.AssignDamage(aa.AttackForce.CardOriginPairs.FirstOrDefault(x => x.Card.Type.Equals(CardType.VikingArmyViking)).Card, 1);
                return new MilitaryDamageAssignmentAction(match, humanPlayer, aa, true){DamageAssignment = tmpAssignment};
            }

            internal IOrtusAction AiAssignDefenderDamage(IMatch match)
            {
                AttackAction aa = (match.CurrentTurn().MainAction as AttackAction);
                DamageAssignment tmpAssignment = new DamageAssignment(aiPlayer, aa, false);
                // Same defender pattern as HumanAssignDefenderDamage, with the AI as the player
                // taking the damage.
                tmpAssignment.AutoAssignRequiredDamage(false);
                return new MilitaryDamageAssignmentAction(match, aiPlayer, aa, false){DamageAssignment = tmpAssignment};
            }

            internal IOrtusAction ExplainCaution(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "We could attack Wulfstan with everything we have. But we do not know what [h]Face Cards[/h] he may have in his hand, and many of our forces would be killed in a [h]Battle[/h]. So let's proceed with a little more caution.", false);
            }

            internal IOrtusAction ExplainBidForKingship(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "Bid For Kingship", "Let's make a bid to claim [h]Kingship[/h] of the land! We only need [h]Two Banners[/h] more than any other [h]Earl[/h] on the table to gain the [h]King Card[/h].", false);
            }

            internal IOrtusAction HumanPlayFirstBanner(IMatch match)
            {
                // Plays the first Banner in the human's hand. HumanPlaySecondBanner repeats this,
                // so the hand must hold a Banner at each of the two steps.
                return new PlayBannerAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Banner));
            }

            internal IOrtusAction ExplainSecondBanner(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "We have a second [h]Banner Card[/h] in our Hand. If Wulfstan does not play a [h]Banner[/h] on his turn the [h]King Card[/h] will soon be ours.", false);
            }

            internal IOrtusAction HumanEndTurnDrawCastle(IMatch match)
            {
                // Passes the first Castle found in the human's deck to the end-turn step.
                // HumanBuildCastleTower later takes a Castle from the hand.
                return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Castle));
            }

            internal IOrtusAction AiCoronatePrince(IMatch match)
            {
                // The AI coronates with the first Banner in its hand, so its hand must still hold
                // a Banner after AiCallJoust used one.
                return new CoronatePrinceAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Banner));
            }

            internal IOrtusAction ExplainBequeath(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "Bequeathing a Prince", "Wulfstan has [h]Bequeathed his Earldom[/h] to his [h]Prince Lord[/h] by playing a [h]Banner Card[/h] on his Prince. Doing so reshuffles his [h]Discard Pile[/h] into his [h]Earl Deck[/h]. A smart play because running out of [h]Cards in your Earl Deck[/h] means death from [h]Old Age[/h].", false);
            }

            internal IOrtusAction AiBuildTowerFromHand(IMatch match)
            {
                CreateTowersAction cta = new CreateTowersAction(match, aiPlayer);
                // Takes whatever card is at position 0 of the AI's hand, regardless of type,
                // unlike the other tower steps, which search by type. The hand must not be empty.
                cta.AddTower(aiPlayer.Hand.Get(0));
                return cta;
            }

            internal IOrtusAction ExplainBequeathLimits(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "We may wish to [h]Bequeath to our Prince Lord[/h] next turn. We only have two cards left! But we cannot Bequeath while Wulfstan holds the [h]Cathedral[/h]. Having a [h]Church[/h] in our Earldom would allow us to despite the [h]Cathedral[/h]. But do not fear, we will end this by the blade before we run out of cards!",false);
            }

            internal IOrtusAction AiEndTurnDrawChampion(IMatch match)
            {
                // Passes the first Champion found in the AI's deck to the end-turn step.
                // AiInstallChampion later takes a Champion from the AI's hand.
                return new TutorialEndTurnAction(match, aiPlayer, aiPlayer.Deck, aiPlayer.Deck.Cards.FirstCardOfType(CardType.Champion));
            }

            internal IOrtusAction AiDrawVikingToken(IMatch match)
            {
                return new TutorialVikingDrawPlayerTokenAction(match, aiPlayer);
            }

            internal IOrtusAction AiAttackTowers(IMatch match)
            {
                // This mirrors HumanAttackTowers with the roles swapped: the AI attacks the
                // human's towers.
                return new AttackAction(match, aiPlayer, humanPlayer, null, ActionType.AttackTowers, true);
            }

            internal IOrtusAction AiSelectVikingForce(IMatch match)
            {
                // Built the same way as HumanSelectVikingForce, but the AI is the attacker using
                // the full Viking army hand.
                MilitaryForceSelectionAction attackAction = new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
                VikingMilitaryForce tmpForce = new VikingMilitaryForce(match, match.VikingsPlayer);
                foreach (ICard card in match.VikingsPlayer.ArmyHand)
                {
                    tmpForce.Add(card, GameLocation.ArmyPool, true);
                }
                attackAction.SelectedMilitaryForce = tmpForce;
                return attackAction;
            }

            internal IOrtusAction ExplainConcede(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "Wulfstan chose to [h]Attack our Towers[/h]! He should have directed the [h]Vikings[/h] to at least [h]Raid our Fief[/h] and threaten our [h]Lands[/h]. Perhaps he is not that smart after all. Let's [h]Concede[/h] the attack and [h]Field Nothing[/h].",false);
            }

            internal IOrtusAction HumanConcedeBattle(IMatch match)
            {
                // The human resigns the current attack instead of selecting a defending force, so
                // no defender force selection is built for this battle.
                return new ResignMilitaryBattleAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction);
            }

            internal IOrtusAction AiAssignAttackerDamage(IMatch match)
            {
                AttackAction aa = (match.CurrentTurn().MainAction as AttackAction);
                DamageAssignment tmpAssignment = new DamageAssignment(aiPlayer, aa, true);
                // As in the other helper, the attacker's assignment is left empty. The true flag
                // is shared by the assignment and the action.
                return new MilitaryDamageAssignmentAction(match, aiPlayer, aa, true){DamageAssignment = tmpAssignment};
            }

            internal IOrtusAction HumanAssignDefenderDamage(IMatch match)
            {
                AttackAction aa = (match.CurrentTurn().MainAction as AttackAction);
                DamageAssignment tmpAssignment = new DamageAssignment(humanPlayer, aa, false);
                // The human's defender damage is auto-assigned, using the same false flag on both
                // the assignment and the action.
                tmpAssignment.AutoAssignRequiredDamage(false);
                return new MilitaryDamageAssignmentAction(match, humanPlayer, aa, false){DamageAssignment = tmpAssignment};
            }

            internal IOrtusAction ExplainClaimKingship(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "Claim our Kingship", "Wulfstan has [h]No Banners[/h]. If we play another [h]Banner Card[/h] we will have [h]Two More Banners[/h] than any other player giving us the [h]Kingship[/h].", false);
            }

            internal IOrtusAction HumanPlaySecondBanner(IMatch match)
            {
                return new PlayBannerAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Banner));
            }

            internal IOrtusAction ShowKingCard(IMatch match)
            {
                // Searches the human's army leaders for the one whose Anchor is the King card. It
                // relies on HumanPlaySecondBanner having gained that card, since otherwise there
                // is no leader to read Anchor from.
                return new TutorialInformationalAction(match, humanPlayer, humanPlayer.ArmyLeaders.FirstOrDefault(x => x.Anchor.Type.Equals(CardType.King)).Anchor);
            }

            internal IOrtusAction ExplainRoyalArmy(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "You Stand as King", "The other [h]Earls[/h] are forced to offer an [h]Army Card[/h] for your [h]Royal Army[/h]. The [h]King Card[/h] has [h]Garrison Slots[/h] equal to the [h]Number of Other Earls[/h] who started the game.", false);
            }

            internal IOrtusAction ExplainKingBodyguard(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "The [h]King Card[/h] is also your royal bodyguard. It [h]Cannot be Killed[/h] and [h]Cannot be Captured[/h] in any [h]Battle[/h]. Soon all other Earls will bow down and accept your new status.", false);
            }

            internal IOrtusAction HumanBuildCastleTower(IMatch match)
            {
                CreateTowersAction cta = new CreateTowersAction(match, humanPlayer);
                // The human's single new tower is the first Castle in its hand.
                cta.AddTower(humanPlayer.Hand.FirstCardOfType(CardType.Castle));
                return cta;
            }

            internal IOrtusAction HumanEndTurnDrawVassal(IMatch match)
            {
                // Passes the first Vassal found in the human's deck to the end-turn step.
                // HumanSelectFullForce later adds the first Vassal from the hand.
                return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Vassal));
            }

            internal IOrtusAction AiInstallChampion(IMatch match)
            {
                // Installs the first Champion in the AI's hand into the AI's first fief.
                return new InstallLordAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Champion), aiPlayer.Fiefs[0]);
            }

            internal IOrtusAction AiEndTurnDrawPrince(IMatch match)
            {
                // Passes the first Prince found in the AI's deck to the end-turn step.
                // AiSelectPalaceDefense later adds the first Prince from the AI's hand.
                return new TutorialEndTurnAction(match, aiPlayer, aiPlayer.Deck, aiPlayer.Deck.Cards.FirstCardOfType(CardType.Prince));
            }

            internal IOrtusAction HumanDrawVikingTokenAgain(IMatch match)
            {
                // Same action as HumanDrawVikingToken, built for the later Viking round.
                return new TutorialVikingDrawPlayerTokenAction(match, humanPlayer);
            }

            internal IOrtusAction ExplainImpendingDoom(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "Wulfstan's Impending Doom", "The [h]Vikings[/h] are getting a bit dangerous, even for us. We should use this opportunity to weaken his defenses. Let's remove his [h]Towers[/h] with the growing horde.", false);
            }

            internal IOrtusAction HumanAttackTowersAgain(IMatch match)
            {
                // Same arguments as HumanAttackTowers: no target fief, AttackTowers, and the
                // attacker flag.
                return new AttackAction(match, humanPlayer, aiPlayer, null, ActionType.AttackTowers, true);
            }

            internal IOrtusAction HumanSelectVikingForceAgain(IMatch match)
            {
                // Same construction as HumanSelectVikingForce: the whole Viking army hand is added
                // from ArmyPool on the attacker side.
                MilitaryForceSelectionAction attackAction = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
                VikingMilitaryForce tmpForce = new VikingMilitaryForce(match, match.VikingsPlayer);
                foreach (ICard card in match.VikingsPlayer.ArmyHand)
                {
                    tmpForce.Add(card, GameLocation.ArmyPool, true);
                }
                attackAction.SelectedMilitaryForce = tmpForce;
                return attackAction;
            }

            internal IOrtusAction AiDefendWithLordAgain(IMatch match)
            {
                // Same defense as AiDefendWithLord: only the Lord of the AI's first fief.
                DukedomMilitaryForce tmpForce = new DukedomMilitaryForce(match, aiPlayer);
                tmpForce.Add(aiPlayer.Fiefs[0].Lord, aiPlayer.Fiefs[0], true);
                MilitaryForceSelectionAction attackAction = new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, false);
                attackAction.SelectedMilitaryForce = tmpForce;
                return attackAction;
            }

            internal IOrtusAction AiDrawBattleCardAgain(IMatch match)
            {
                // Again fixed to BattleNormal, as in AiDrawBattleCard.
                return new TutorialDrawBattleCardAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleNormal);
            }

            internal IOrtusAction ExplainVikingsServed(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, string.Empty, "The [h]Vikings[/h] have served their purpose. With no [h]Towers[/h] left Wulfstan is defenseless.", false);
            }

            internal IOrtusAction HumanAssignTwoVikingDamage(IMatch match)
            {
                AttackAction aa = (match.CurrentTurn().MainAction as AttackAction);
                DamageAssignment tmpAssignment = new DamageAssignment(humanPlayer, aa, true);
                // Damage is assigned by position rather than by card type: the entries at index 2
                // and 3 of the attack force each take 1. The force must have at least four
                // entries, and which cards these are depends on the order the cards end up in the
                // force.
                tmpAssignment.AssignDamage(aa.AttackForce.CardOriginPairs.Get(2).Card, 1);
                tmpAssignment.AssignDamage(aa.AttackForce.CardOriginPairs.Get(3).Card, 1);
                return new MilitaryDamageAssignmentAction(match, humanPlayer, aa, true){DamageAssignment = tmpAssignment};
            }

            internal IOrtusAction AiAssignDefenderDamageAgain(IMatch match)
            {
                AttackAction aa = (match.CurrentTurn().MainAction as AttackAction);
                DamageAssignment tmpAssignment = new DamageAssignment(aiPlayer, aa, false);
                // Same auto-assign defender pattern as AiAssignDefenderDamage, for the second
                // tower attack.
                tmpAssignment.AutoAssignRequiredDamage(false);
                return new MilitaryDamageAssignmentAction(match, aiPlayer, aa, false){DamageAssignment = tmpAssignment};
            }

            internal IOrtusAction ExplainFinalSiege(IMatch match)
            {
                return new TutorialInterstitialAction(match, humanPlayer, "Claim Your Rightful Position!", "Wulfstan's attempt on our Earldom is floundering. Put him out of his misery and claim your rightful position! Attack to [h]Siege the Palace[/h], his only Fief, with everything we have!",false);
            }

            internal IOrtusAction HumanSiegePalace(IMatch match)
            {
                // The siege targets the AI's first fief with AttackSiege and omits the final flag
                // that the tower attacks pass.
                return new AttackAction(match, humanPlayer, aiPlayer, aiPlayer.Fiefs[0], ActionType.AttackSiege);
            }

            internal IOrtusAction HumanSelectFullForce(IMatch match)
            {
                // Assembles eight cards for the attacker: the anchors of the first two army
                // leaders plus the first slotted army of each (with the leader as origin), the
                // Lord of the first fief, the first Vassal from the hand, and army-hand entries 1
                // then 0. There must be at least two leaders, each with a slotted army, and at
                // least two army-hand cards.
                DukedomMilitaryForce tmpForce = new DukedomMilitaryForce(match, humanPlayer);
                tmpForce.Add(humanPlayer.ArmyLeaders[0].Anchor, humanPlayer.ArmyLeaders[0], true);
                tmpForce.Add(humanPlayer.ArmyLeaders[0].SlottedArmies.Get(0), humanPlayer.ArmyLeaders[0], true);
                tmpForce.Add(humanPlayer.ArmyLeaders[1].Anchor, humanPlayer.ArmyLeaders[1], true);
                tmpForce.Add(humanPlayer.ArmyLeaders[1].SlottedArmies.Get(0), humanPlayer.ArmyLeaders[1], true);
                tmpForce.Add(humanPlayer.Fiefs[0].Lord, humanPlayer.Fiefs[0], true);
                tmpForce.Add(humanPlayer.Hand.FirstCardOfType(CardType.Vassal), GameLocation.Hand, true);
                tmpForce.Add(humanPlayer.ArmyHand.Get(1), GameLocation.ArmyPool, true);
                tmpForce.Add(humanPlayer.ArmyHand.Get(0), GameLocation.ArmyPool, true);
                MilitaryForceSelectionAction attackAction = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
                attackAction.SelectedMilitaryForce = tmpForce;
                return attackAction;
            }

            internal IOrtusAction AiSelectPalaceDefense(IMatch match)
            {
                // The AI defends with three cards: the Lord of its first fief, the first card of
                // its army hand, and the first Prince in its hand, which AiEndTurnDrawPrince
                // passed to the end-turn step. The false flag marks the defender side.
                DukedomMilitaryForce tmpForce = new DukedomMilitaryForce(match, aiPlayer);
                tmpForce.Add(aiPlayer.Fiefs[0].Lord, aiPlayer.Fiefs[0], true);
                tmpForce.Add(aiPlayer.ArmyHand.Get(0), GameLocation.ArmyPool, true);
                tmpForce.Add(aiPlayer.Hand.FirstCardOfType(CardType.Prince), GameLocation.Hand, true);
                MilitaryForceSelectionAction attackAction = new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, false);
                attackAction.SelectedMilitaryForce = tmpForce;
                return attackAction;
            }

            internal IOrtusAction AiDrawFinalBattleCard(IMatch match)
            {
                // The final battle card is also fixed to BattleNormal for the AI's defense in the
                // siege.
                return new TutorialDrawBattleCardAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleNormal);
            }
        }
    }
}
