using System;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	public partial class TutorialScriptFactory
	{
        /// <summary>
        /// Builds the match for tutorial level 3 (the fourth tutorial) as a local two-player game
        /// against one CPU. The decks, hands and table cards are fixed so that each scripted action
        /// below finds exactly the cards it looks up by type or index.
        /// </summary>
        private static AuthoritativeMatch CreateFourthTutorial()
        {
            var serviceModel = new AuthoritativeMatch
            {
                NumberOfPlayers = 2,
                IsMatchOnlyLocal = true,
                ServiceIdentifier = GUIDGenerator.NewGuid()
            };

            // Create a new human player.
            var hostMatchEntry = CreatePlayerMatchEntryForHumanPlayer();
            // Seat 1 is the CPU; the host created above takes seat 0.
            var wulfstanMatchEntry = CreatePlayerMatchEntryForCPU(1, AIType.Default, "Wulfstan");

            // Add the players.
            var playerMatchEntriesList = new List<PlayerMatchEntry>
            {
                hostMatchEntry,
                wulfstanMatchEntry
            };

            // Populate the host match entry.
            serviceModel.HostMatchEntry = hostMatchEntry;
            // The list order sets the player order, so Players[0] is the human and Players[1] is
            // Wulfstan below.
            serviceModel.PlayerMatchEntries = playerMatchEntriesList;

            // Create the players from the player entities.
            var players = new List<IPlayer>();
            // Each tutorial player copies its name, colour and service identifier from its match
            // entry.
            foreach (var playerMatchEntry in serviceModel.PlayerMatchEntries)
            {
                IPlayer tutorialPlayer = new Player();
                tutorialPlayer.Name = playerMatchEntry.User.Username;
                tutorialPlayer.DeckColor = playerMatchEntry.PlayerColor;
                tutorialPlayer.UserServiceIdentifier = playerMatchEntry.User.ServiceIdentifier;    
                players.Add(tutorialPlayer);
            }

            // Create the match and add it to the service model.
            var tutorialMatch = new TutorialMatch(players);
            serviceModel.SceneName = MatchSceneName.Cathedral;
            tutorialMatch.TutorialLevel = 3;
            // These indices follow the entry order: the host is added first, then Wulfstan.
            var humanPlayer = tutorialMatch.Players[0];
            var wulfstanPlayer = tutorialMatch.Players[1];

            // To create a deck, create cardz then pop them off out in order.
            var humanCardz = new List<ICard>();
            humanCardz.AddRange(CreateCards(CardType.Banner, 2));
            humanCardz.AddRange(CreateCards(CardType.Monk, 1));
            humanCardz.AddRange(CreateCards(CardType.Prince, 1));
            humanCardz.AddRange(CreateCards(CardType.Land, 1));
            humanCardz.AddRange(CreateCards(CardType.Mercenary, 1));
            humanCardz.AddRange(CreateCards(CardType.Counter, 1));
            humanCardz.AddRange(CreateCards(CardType.Champion, 1));
            humanCardz.AddRange(CreateCards(CardType.Palace, 3));

            // Wulfstan's deck is one Land and eleven Palaces. His hand takes the Land by type,
            // then three plain pops.
            var wulfstanCardz = new List<ICard>();
            wulfstanCardz.AddRange(CreateCards(CardType.Land, 1));
            wulfstanCardz.AddRange(CreateCards(CardType.Palace, 11));

            // The deck is assigned before the table cards below, which are built against it.
            humanPlayer.Deck = new TutorialDeck("TutorialDeck", humanCardz);
            wulfstanPlayer.Deck = new TutorialDeck("EllasDeck", wulfstanCardz);

            // Populate human player's table.
            humanPlayer.AddFief(new Fief(new Card(CardType.Castle, humanPlayer.Deck)));
            // The Prince Lord and the two Lands give the fief its damage absorption, which the
            // step 7 and step 8 popups explain.
            humanPlayer.Fiefs[0].SetLord(new Card(CardType.Prince, humanPlayer.Deck));
            humanPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, humanPlayer.Deck));
            // This single tower is the one Wulfstan targets in step 20.
            humanPlayer.AddTowerCard(new Card(CardType.Land, humanPlayer.Deck));

            // Populate Wulfstan's table.
            wulfstanPlayer.AddFief(new Fief(new Card(CardType.Palace, wulfstanPlayer.Deck)));
            wulfstanPlayer.Fiefs[0].AddProperty(new Card(CardType.Cathedral, wulfstanPlayer.Deck));
            wulfstanPlayer.Fiefs[0].SetLord(new Card(CardType.Prince, wulfstanPlayer.Deck));
            wulfstanPlayer.AddFief(new Fief(new Card(CardType.Castle, wulfstanPlayer.Deck)));
            // Wulfstan fields both of his lords in step 21, reading them from Fiefs[0] and
            // Fiefs[1], so this fief order matters.
            wulfstanPlayer.Fiefs[1].SetLord(new Card(CardType.Champion, wulfstanPlayer.Deck));
            for (var i = 0; i < 3; i++)
            {
                wulfstanPlayer.AddTowerCard(new Card(CardType.Land, wulfstanPlayer.Deck));
            }

            // Populate the general discard for a more realistic game.
            humanPlayer.AddDiscardedCard(new Card(CardType.Champion, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Counter, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Vassal, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Castle, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Intrigue, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Banquet, humanPlayer.Deck));
            wulfstanPlayer.AddDiscardedCard(new Card(CardType.Treachery, wulfstanPlayer.Deck));
            wulfstanPlayer.AddDiscardedCard(new Card(CardType.Vassal, wulfstanPlayer.Deck));
            wulfstanPlayer.AddDiscardedCard(new Card(CardType.Vassal, wulfstanPlayer.Deck));
            wulfstanPlayer.AddDiscardedCard(new Card(CardType.Land, wulfstanPlayer.Deck));

            // Give the human player a starting hand.
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Counter));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Banner));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Mercenary));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Land));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Champion));
            // Step 8 and step 9 each need one Infantry and one Knight. The second Knight goes into
            // the mercenary's garrison in step 17.
            humanPlayer.AddArmyCard(new Card(CardType.ArmyKnight));
            humanPlayer.AddArmyCard(new Card(CardType.ArmyKnight));
            humanPlayer.AddArmyCard(new Card(CardType.ArmyInfantry));

            // Give Wulfstan some cards in hand for more realism.
            wulfstanPlayer.AddCard(PopCardFromDeck(wulfstanPlayer.Deck, CardType.Land));
            wulfstanPlayer.AddCard(wulfstanPlayer.Deck.PopCard());
            wulfstanPlayer.AddCard(wulfstanPlayer.Deck.PopCard());
            wulfstanPlayer.AddCard(wulfstanPlayer.Deck.PopCard());

            // Remove eight beads from the Viking Pool.
            for (var i = 0; i < ModelConstants.NUM_STARTING_VIKING_BEADS; i++)
            {
                tutorialMatch.Vikings.RemoveBead();
            }

            // Setup the army hand for the Vikings. Don't draw cards yet, because tutorial draws later on.
            tutorialMatch.Vikings.HaveDrawnArmyCards = true;
            tutorialMatch.Vikings.AddArmyCards(new List<ICard>
            {
                new Card(CardType.VikingArmyChieftain),
                new Card(CardType.VikingArmyViking)
            });

            // Put some tokens on the Vikings table.
            tutorialMatch.Vikings.AddTokenForPlayer(humanPlayer);
            tutorialMatch.Vikings.AddTokenForPlayer(humanPlayer);
            tutorialMatch.Vikings.AddTokenForPlayer(wulfstanPlayer);

            // Populate the Vikings discard area.
            tutorialMatch.Vikings.VikingPlayer.AddDiscardedCard(new Card(CardType.Monk, humanPlayer.Deck));
            tutorialMatch.Vikings.VikingPlayer.AddDiscardedCard(new Card(CardType.Vassal, wulfstanPlayer.Deck));

            // Setup the tutorial actions.
            var tutorialActions = new List<Func<IMatch, IOrtusAction>>
            {
                // 1. Explain that the Vikings have arrived.
                match => new TutorialInterstitialAction(match, humanPlayer, "The Long Boats Stayed for the Season", "The World is much more dangerous now that the [h]Vikings[/h] have encamped in our lands. They are fickle Allies at the best of times, and can mortally wound an [h]Earldom[/h] if the mood strikes them.", true),

                // 2. Draw a Viking card for demonstration.
                match => new TutorialVikingDrawCardsAction(match, new List<ICard>
                {
                    new Card(CardType.VikingArmyViking)
                }),
                
                // 3. Put more Viking Tokens on the personal table for later.
                match => new TutorialVikingDrawPlayerTokenAction(match, wulfstanPlayer),
                
                // 4. Trigger Wulfstan's turn early, containing Viking AI stuff for demonstration.
                // Wulfstan attacks our Earldom with Vikings.
                match => new AttackAction(match, wulfstanPlayer, humanPlayer, humanPlayer.Fiefs[0], ActionType.AttackRaid, true),

		// Trigger his military selection phase too.
		match => {
		    // Reads the raid created by the previous step from the current turn's main action;
		    // this step must stay directly after that AttackAction or the cast yields null.
		    var vikingMilitarySelection = new MilitaryForceSelectionAction(match, wulfstanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);

		    // Every card in the Viking army hand is fielded, so the force is whatever setup plus
		    // the step 2 draw left there: a Chieftain and two Vikings.
		    var vikingArmyForce = new VikingMilitaryForce(match, match.VikingsPlayer);
		    foreach (var card in match.VikingsPlayer.ArmyHand)
			vikingArmyForce.Add(card, GameLocation.ArmyPool, true);

		    vikingMilitarySelection.SelectedMilitaryForce = vikingArmyForce;
		    return vikingMilitarySelection;
		},

                // 5. Explain control them.
                match => new TutorialInterstitialAction(match, humanPlayer, "Alas, they have turned against us!", "Wulfstan knows that the [h]Vikings[/h] do not quite have the strength to [h]Siege our Castle[/h], so he has convinced them to [h]Raid our Fief[/h]. Still, they could strip our [h]Lands[/h]. Field our [h]Prince Lord[/h], for he will most likely live.", false),

                // 6. Show damage of Vikings attack.
                match => {
                    var cards = new List<object>();
                    foreach (var cardDatum in (match.CurrentTurn().MainAction as IAttackAction).AttackForce.CardOriginPairs)
                    {
                        cards.Add(cardDatum.Card);
                    }
                    return new TutorialSequentialAction(match, humanPlayer, "The [h]Vikings[/h] are sending [h]4 Damage[/h].", cards, TutorialSubPanelPosition.Towers, 3.0f);
                },

                // 7. Explain how damage is soaked up.
                match => {
                    var cards = new List<object>();
                    cards.Add(humanPlayer.Fiefs[0].Lord);
                    cards.Add(humanPlayer.Towers.Get(0));
                    return new TutorialSequentialAction(match, humanPlayer, "Our [h]Prince Lord[/h] and [h]Tower[/h] can absorb [h]2 Damage[/h]...", cards, TutorialSubPanelPosition.Towers, 3.0f);
                },

                // 8. Explain how Army Cards also soak up damage.
                match => {
                    var cards = new List<object>();
                    // Picks the same Infantry and Knight types that step 9 fields, so the
                    // highlighted cards match the defense force.
                    cards.Add(humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyInfantry));
                    cards.Add(humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyKnight));
                    return new TutorialSequentialAction(match, humanPlayer, "...so we only need to field [h]Two Army Cards[/h] to save our [h]Lands[/h].", cards, TutorialSubPanelPosition.Fiefs, 3.0f);
                },

                // 9. Assign the Lord and 2 Army Cards to the defense force.
                match => {
                    var defenseForce = new DukedomMilitaryForce(match, humanPlayer);
                    // The lord is added with its fief as origin, and the army cards come from the
                    // army pool.
                    defenseForce.Add(humanPlayer.Fiefs[0].Lord, humanPlayer.Fiefs[0], true);
                    defenseForce.Add(humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyInfantry), GameLocation.ArmyPool, true);
                    defenseForce.Add(humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyKnight), GameLocation.ArmyPool, true);

                    var militarySelectionAction = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, false);
                    militarySelectionAction.SelectedMilitaryForce = defenseForce;
                    return militarySelectionAction;
                },
				
                // 10. Explain how the defense force will protect our lands.
                match => {
                    var cards = new List<object>();
                    foreach (var cardDatum in (match.CurrentTurn().MainAction as IAttackAction).DefenseForce.CardOriginPairs)
                    {
                        cards.Add(cardDatum.Card);
                    }
                    return new TutorialSequentialAction(match, humanPlayer, "We should kill all the [h]Vikings[/h] with this force, but sadly we will lose our [h]Two Army Cards[/h].", cards, TutorialSubPanelPosition.Fiefs, 4.0f);
                },
				
                // 11. Force a defeat for demonstration purposes - to show Ransom and card capture rules.
				match => new TutorialDrawBattleCardAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleDefenderWins),
				
                // 12. Explain the card.
                match => new TutorialInformationalAction(match, humanPlayer, (match.CurrentTurn().MainAction as IAttackAction).BattleCard),
			
                // 13. Explain impact of losses.
                match => new TutorialInterstitialAction(match, humanPlayer, "The Defender Wins Card", "Wonderful, the [h]Defender Wins Card[/h]! The Battle was a great victory for us. [h]Defender Wins[/h] means that the Attacker sends [h]No Damage[/h]. [h]Wulfstan[/h] may possess the [h]Cathedral[/h] but fate seems to be on our side.", false),
			
				
                // 14. Allow Wulfstan to assign damage for rules explanation purposes.
                match =>
                {
                    // The attacker assigns first and is auto-assigned, so the human's assignment
                    // in the next step sees the required damage already settled.
                    var assignment = new DamageAssignment(wulfstanPlayer, match.CurrentTurn().MainAction as AttackAction, true);
                    assignment.AutoAssignRequiredDamage(false);
                    return new MilitaryDamageAssignmentAction(match, wulfstanPlayer, match.CurrentTurn().MainAction as IAttackAction, true) {DamageAssignment = assignment};
                },
				
                // 14. Allow human player to assign damage to properly test rules and set up for next step in demonstration.
                match =>
                {
                    // No auto-assignment here; the human assigns their own damage, which decides
                    // what survives into the later steps.
                    var assignment = new DamageAssignment(humanPlayer, match.CurrentTurn().MainAction as AttackAction, false);
                    return new MilitaryDamageAssignmentAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, false) {DamageAssignment = assignment};
                },

                // 14.2 Explain goals of the following actions.
                match => new TutorialInterstitialAction(match, humanPlayer, string.Empty, "Hopefully that victory has given us the edge. But let us gather some real power to crush our foe.", false),
				
                // 15. Install a mercenary.
                match => new PlaceMercenaryAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Mercenary)),
				
                // 16. Explain why we placed the mercenary.
                 match => new TutorialInterstitialAction(match, humanPlayer, "The Mercenary", "The [h]Mercenary[/h] plays like a [h]Knight Card[/h] on the table. But it also has a [h]Garrison Slot[/h]. We have more [h]Army Cards[/h] than we can field into battle with our [h]Two Lands[/h]. Place a [h]Knight Card[/h] in the [h]Mercenary's Garrison[/h].", false),
				
                // 17. Install a military asset into the garrison.
				match => new SlotArmyAction(match, humanPlayer, humanPlayer.ArmyHand.FirstCardOfType(CardType.ArmyKnight), humanPlayer.ArmyLeaders[0]),
				
                // 18. Explain the military asset.
                match => new TutorialInterstitialAction(match, humanPlayer, string.Empty, "That Force should give Wulfstan something to think about. [h]Mercenaries[/h] are powerful, but they are vulnerable to [h]Politics[/h], it is fortunate that we have an [h]Allies Card[/h] just in case.", false),
				
                // 19. Show the end-game warning.
				match => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Prince)),

                // 20. Trigger Wulfstan's first action. His Panic. This will trigger the decline!
				match => new AttackAction(match, wulfstanPlayer, humanPlayer, null, ActionType.AttackTowers, false),
				
                // 21. Wulfstan fields both of his lords.
				match => {
                    var defenseForce = new DukedomMilitaryForce(match, wulfstanPlayer);
                    defenseForce.Add(wulfstanPlayer.Fiefs[0].Lord, wulfstanPlayer.Fiefs[0], true);
                    defenseForce.Add(wulfstanPlayer.Fiefs[1].Lord, wulfstanPlayer.Fiefs[1], true);
                    var militarySelection = new MilitaryForceSelectionAction(match, wulfstanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
                    militarySelection.SelectedMilitaryForce = defenseForce;
                    return militarySelection;
				},

                // 22. Explain Why this is risky.
                match => new TutorialInterstitialAction(match, humanPlayer, "Wulfstan is Desperate", "He is only attacking our single [h]Tower[/h]. But we have to be careful, our [h]Army Cards[/h] and [h]Mercenary[/h] will die upon taking [h]Damage[/h], while his [h]Lords[/h] will live. Let's defend cautiously and field only our [h]Prince Lord[/h].", false),

                // 23. Set up a losing defense for explanation of Harsh Decline.
                match => {
                    var defenseForce = new DukedomMilitaryForce(match, humanPlayer);
                    defenseForce.Add(humanPlayer.Fiefs[0].Lord, humanPlayer.Fiefs[0], true);
                    var militarySelection = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, false);
                    militarySelection.SelectedMilitaryForce = defenseForce;
                    return militarySelection;
                },

                // 24. Explain tower damage and losing defense.
                match => new TutorialInterstitialAction(match, humanPlayer, string.Empty, "This will probably not save our [h]Tower[/h]. Wulfstan is sending [h]3 Damage[/h] and our [h]Prince Lord[/h] will only absorb [h]1 Damage[/h]. But participating in a [h]Battle[/h] will draw a [h]Battle Card[/h], let's hope for [h]Defender Wins[/h].", false),

                // 25. Force a bad battle card.
                match => new TutorialDrawBattleCardAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleAttackWins),
				
                // 26. Explain the bad battle card.
                match => new TutorialInterstitialAction(match, humanPlayer, "Alas, The Attacker Wins Card.", "The Battle was a great defeat. Our [h]Forces[/h] deal [h]No Damage[/h] and any [h]Lords[/h] that were fielded are [h]Captured by the Attacker[/h].", false),
				
                // 27. Explain impact of losses.
                match => {
                    var sequentialContent = new List<object>();
                    // Index 0 is the Prince, the only card step 23 put into the defense force.
                    sequentialContent.Add((match.CurrentTurn().MainAction as IAttackAction).DefenseForce.CardOriginPairs.Get(0).Card);
                    return new TutorialSequentialAction(match, humanPlayer, "Our [h]Prince Lord[/h] has been captured by Wulfstan.", sequentialContent, TutorialSubPanelPosition.Center, 3.0f);
                },
				
                // 28. Explain ransom rules.
				match => new TutorialSequentialAction(match, humanPlayer, "A [h]Captured Lord[/h] can be freed with a [h]Property or Castle[/h] from our Earldom.", new List<object>(), TutorialSubPanelPosition.Towers, 4.0f),

                // 29. Show them the opportunity to ransom.
				match => new TutorialSequentialAction(match, humanPlayer, "We could send Wulfstan one of our [h]Lands[/h] to spare our [h]Prince Lord[/h].", humanPlayer.Fiefs[0].Properties.ToList(), TutorialSubPanelPosition.Towers, 4.0f),
				
                // 30. Show them their decision and wonder why they can't ransom...
                match => new TutorialSequentialAction(match, humanPlayer, "Alas, I do not think this is a wise choice. We should accept our loss and [h]Decline[/h].", new List<object>(), TutorialSubPanelPosition.Towers, 4.0f),
                
                // 31. Make sure Wulfstan assigns damage, because tutorial models won't automate it like original model. This lets us control what loses.
                match => {
                    // Left unassigned so the tutorial, not automation, controls which cards are
                    // lost before the ransom step.
                    var assignment = new DamageAssignment(wulfstanPlayer, match.CurrentTurn().MainAction as AttackAction, true);
                    return new MilitaryDamageAssignmentAction(match, wulfstanPlayer, match.CurrentTurn().MainAction as IAttackAction, true) {DamageAssignment = assignment};
                },

                // 32. Show them the ransom stuff (Force decline by ending turn!)
				match => new MilitaryRansomAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction),
				
                // 33. Auto-assign the human player's damage.
                match => {
                    // Auto-assigned after the ransom step, so the captured Prince's outcome is
                    // already fixed when damage is applied.
                    var humanDamageAssignment = new DamageAssignment(humanPlayer, match.CurrentTurn().MainAction as AttackAction, false);
                    humanDamageAssignment.AutoAssignRequiredDamage(false);
                    return new MilitaryDamageAssignmentAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, false) {DamageAssignment = humanDamageAssignment};
                },
                
                // 34. End Wulfstan's turn so he can set up his refortification or districting action.
                match => new EndTurnAction(match, wulfstanPlayer, wulfstanPlayer.Deck),
                
                // 35. Draw a Viking Chieftain for demonstration.
                match => new TutorialVikingDrawCardsAction(match, new List<ICard>
                {
                    new Card(CardType.VikingArmyChieftain)
                }),

                // 35. End Vikings' turn to progress game for demo purposes.
                match => new EndVikingTurnAction(match, match.VikingsPlayer),
				
                // 36. Explain actual setup for an earldom.
                match => new TutorialInterstitialAction(match, humanPlayer, string.Empty, "Let's place a new [h]Prince[/h] into our [h]Castle[/h]. We could instead install the [h]Champion[/h], for more power to attack with, but that would expose our only [h]Fief[/h] to [h]Politics[/h]. If a [h]Prince Lord[/h] is [h]Assassinated[/h] his [h]Fief[/h] remains with us!", false),
                
                // 37. Show them an installation of a standard fief.
                match => new InstallLordAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Prince), humanPlayer.Fiefs[0]),
                
                // 38. Lets put a banner up for now, just to set a goal. No further explanation required, just like Limited Edition.
                match => {
                    var action = new CreateTowersAction(match, humanPlayer);
                    action.AddTower(humanPlayer.Hand.FirstCardOfType(CardType.Banner));
                    return action;
                },

                // 39. End turn with a monk in hand so we draw the monk next round for Declaration priority play.
                match => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Monk)),
                
                // 40. Wulfstan adds a Land to his first Fief.
                match => new AddPropertyAction(match, wulfstanPlayer, wulfstanPlayer.Hand.FirstCardOfType(CardType.Land), wulfstanPlayer.Fiefs[0]),


                // 41. End Wulfstan's turn.
                match => new EndTurnAction(match, wulfstanPlayer, wulfstanPlayer.Deck),

                // 42. Draw a Viking Chieftain for demonstration.
                match => new TutorialVikingDrawCardsAction(match, new List<ICard>
                {
                    new Card(CardType.VikingArmyChieftain)
                }),

                // 43. End Vikings' turn to progress game for demo purposes.
                match => new EndVikingTurnAction(match, match.VikingsPlayer),

                // 44. Speak about sending emissaries to the Vikings.
                match => new TutorialInterstitialAction(match, humanPlayer, "The Vikings Cometh", "Let's seek a little more help from the [h]Vikings[/h] by sending another [h]Emissary[/h], they are looking strong again. And they will be active after Wulfstan's turn.", false),

                // 45. Send the Monk as an Emissary.
                match => new SendEmissaryAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Monk)),

                // 46. End turn with a banner in hand due to end of game.
                match => new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Banner)),

                // 47. End tutorial by giving them some last hype.
                match => new TutorialInterstitialAction(match, humanPlayer, "Wulfstan is no fool.", "He means to win. But with our superior [h]Army[/h] and [h]Influence with the Vikings[/h] we will prevail.", true),
                
            };

            // Each entry is a factory that runs on the live match when its step starts, so lookups
            // like FirstCardOfType see the state left by the steps before it.
            tutorialMatch.RealTimeActions = tutorialActions;

            // The Vikings player starts, so the scripted raid and Viking draws in the first steps
            // run before the human acts.
            tutorialMatch.StartingPlayer = tutorialMatch.VikingsPlayer;
            serviceModel.Match = tutorialMatch;

            return serviceModel;
        }
	}
}
