/*
 * Builds a fixed two-player local tutorial match, with one human seat and one CPU seat, and
 * returns it wrapped in an AuthoritativeMatch DTO. The DTO's player entries are filled first, then
 * each entry is turned into an IPlayer and those players are handed to a TutorialMatch. Decks,
 * fiefs, towers, discards, hands and Viking state are then staged directly on the model. Last,
 * RealTimeActions is set to a list of factories that each build one action from the match. The
 * lambdas capture the two player objects and read hands, fiefs and the current main action only
 * when invoked, so each step depends on the state the earlier steps leave behind.
 */
using System;
using System.Collections.Generic;
using CymeMex.Models.DTO.v1;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    public partial class TutorialScriptFactory
    {
        static AuthoritativeMatch CreateFifthTutorial()
        {
            //Create DTO 
            AuthoritativeMatch dtoMatch = new AuthoritativeMatch();
            // Two seats match the two entries added below: the human entry first, then the CPU
            // entry.
            dtoMatch.NumberOfPlayers = 2;
            dtoMatch.IsMatchOnlyLocal = true;
            // Each call mints a fresh service identifier, so every match built here gets its own
            // identifier.
            dtoMatch.ServiceIdentifier = GUIDGenerator.NewGuid();
            List<PlayerMatchEntry> playerMatchEntries = new List<PlayerMatchEntry>();
            PlayerMatchEntry playerMatchEntry1 = CreatePlayerMatchEntryForHumanPlayer();
            // The CPU entry uses seat index 1, which is the second slot after the human entry at
            // index 0.
            PlayerMatchEntry playerMatchEntry2 = CreatePlayerMatchEntryForCPU(1, AIType.Default, "Wulfstan");
            playerMatchEntries.Add(playerMatchEntry1);
            playerMatchEntries.Add(playerMatchEntry2);
            // The human entry is both the host and the first element of PlayerMatchEntries.
            dtoMatch.HostMatchEntry = playerMatchEntry1;
            dtoMatch.PlayerMatchEntries = playerMatchEntries;
            
            List<IPlayer> players = new List<IPlayer>();
            // Players are created in entry order, so the human comes first and the CPU second; the
            // Players[0] and Players[1] lookups below rely on that order.
            foreach (PlayerMatchEntry playerMatchEntry in dtoMatch.PlayerMatchEntries)
            {
                IPlayer player = new Player();
                // Name, deck color and user identifier are copied from each entry's user, so every
                // entry must carry a non-null User.
                player.Name = playerMatchEntry.User.Username;
                player.DeckColor = playerMatchEntry.PlayerColor;
				player.UserServiceIdentifier = playerMatchEntry.User.ServiceIdentifier;
                players.Add(player);
            }
            
            TutorialMatch tutorialMatch = new TutorialMatch(players);
            dtoMatch.SceneName = MatchSceneName.GreatHall;
            // Only the scene and this level number are set here; the rest of the scripted setup is
            // staged by hand below.
            tutorialMatch.TutorialLevel = 4;

            // Index 0 is the human and index 1 is the CPU, following the order in which players
            // were added to the list passed to TutorialMatch.
            IPlayer humanPlayer = tutorialMatch.Players[0];
            IPlayer aiPlayer = tutorialMatch.Players[1];
			List<ICard> humanPlayerDeck = new List<ICard>();
			// The human deck holds nine cards: two Banners plus one each of Church, Vassal, Land,
			// Castle, Counter, Champion and Palace.
			humanPlayerDeck.AddRange(CreateCards(CardType.Banner, 2));
            humanPlayerDeck.AddRange(CreateCards(CardType.Church, 1));
            humanPlayerDeck.AddRange(CreateCards(CardType.Vassal, 1));
            humanPlayerDeck.AddRange(CreateCards(CardType.Land, 1));
            humanPlayerDeck.AddRange(CreateCards(CardType.Castle, 1));
			humanPlayerDeck.AddRange(CreateCards(CardType.Counter, 1));
			humanPlayerDeck.AddRange(CreateCards(CardType.Champion, 1));
			humanPlayerDeck.AddRange(CreateCards(CardType.Palace, 1));
			List<ICard> aiPlayerDeck = new List<ICard>();
			// The AI deck holds eleven cards: two Lands, two Counters, two Banners, one Champion,
			// one Prince and three Palaces.
			aiPlayerDeck.AddRange(CreateCards(CardType.Land, 2));
			aiPlayerDeck.AddRange(CreateCards(CardType.Counter, 2));
			aiPlayerDeck.AddRange(CreateCards(CardType.Banner, 2));
			aiPlayerDeck.AddRange(CreateCards(CardType.Champion, 1));
			aiPlayerDeck.AddRange(CreateCards(CardType.Prince, 1));
			aiPlayerDeck.AddRange(CreateCards(CardType.Palace, 3));
			humanPlayer.Deck = new TutorialDeck("TutorialDeck", humanPlayerDeck);
			aiPlayer.Deck = new TutorialDeck("EllasDeck", aiPlayerDeck);

            //Human player 
            Fief fief1 = new Fief(new Card(CardType.Castle, humanPlayer.Deck));
            humanPlayer.AddFief(fief1);
            // The human fief gets a Prince lord and two Land properties. The second Land, at
            // property index 1, is the one the human antes in the joust step.
            humanPlayer.Fiefs[0].SetLord(new Card(CardType.Prince, humanPlayer.Deck));
            humanPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.AddTowerCard(new Card(CardType.Land, humanPlayer.Deck));
            // The Mercenary becomes the human's ArmyLeaders[0], and the siege step later fields it
            // together with its slotted ArmyKnight.
            humanPlayer.AddArmyLeader(new ArmyLeader(new Card(CardType.Mercenary, humanPlayer.Deck), tutorialMatch));
            // Army cards are made without a deck argument, unlike the Earl cards above.
            humanPlayer.ArmyLeaders[0].SlotArmy(new Card(CardType.ArmyKnight));
            //Ella's Player
            Fief fief2 = new Fief(new Card(CardType.Palace, aiPlayer.Deck));
            aiPlayer.AddFief(fief2);
            // The Palace fief becomes the AI's Fiefs[0] and keeps that index throughout. It holds
            // a Cathedral, a Land and a Prince lord, and that Prince defends in the first Viking
            // attack.
            aiPlayer.Fiefs[0].AddProperty(new Card(CardType.Cathedral, aiPlayer.Deck));
            aiPlayer.Fiefs[0].AddProperty(new Card(CardType.Land, aiPlayer.Deck));
            aiPlayer.Fiefs[0].SetLord(new Card(CardType.Prince, aiPlayer.Deck));
			// The Castle fief becomes the AI's Fiefs[1]. Its anchor is the AI's joust ante and its
			// Champion lord is the AI's tilter.
			Fief fief3 = new Fief(new Card(CardType.Castle, aiPlayer.Deck));
			aiPlayer.AddFief(fief3);
			aiPlayer.Fiefs[1].SetLord(new Card(CardType.Champion, aiPlayer.Deck));
            // Three Banquet towers give the AI the tower defenses that the Viking attacks below
            // are aimed at.
            for (int i = 0; i < 3; i++)
            {
                aiPlayer.AddTowerCard(new Card(CardType.Banquet, aiPlayer.Deck));
            }
            
            //Discard
            humanPlayer.AddDiscardedCard(new Card(CardType.Champion, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Counter, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Vassal, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Castle, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Land, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Intrigue, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Banquet, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Prince, humanPlayer.Deck));
            humanPlayer.AddDiscardedCard(new Card(CardType.Land, humanPlayer.Deck));
            aiPlayer.AddDiscardedCard(new Card(CardType.Treachery, aiPlayer.Deck));
            aiPlayer.AddDiscardedCard(new Card(CardType.Vassal, aiPlayer.Deck));
            aiPlayer.AddDiscardedCard(new Card(CardType.Vassal, aiPlayer.Deck));
            aiPlayer.AddDiscardedCard(new Card(CardType.Land, aiPlayer.Deck));
            //Remove from Deck
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Counter));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Banner));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Banner));
            humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Church));
			humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Land));
			humanPlayer.AddCard(PopCardFromDeck(humanPlayer.Deck, CardType.Champion));
			// Two army cards go to the human's army hand. The siege step fields both of them, by
			// index, from ArmyHand.
			humanPlayer.AddArmyCard(new Card(CardType.ArmyKnight));
			humanPlayer.AddArmyCard(new Card(CardType.ArmyInfantry));
			// The AI pops two Lands, two Banners and a Counter, leaving Counter, Champion, Prince
			// and three Palaces. Its end-turn steps later pick the Counter, the Champion and the
			// Prince from Deck.Cards in that order.
			aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Land));
			aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Land));
			aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Banner));
			aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Banner));
			aiPlayer.AddCard(PopCardFromDeck(aiPlayer.Deck, CardType.Counter));
			// The AI's first army card is later fielded in the siege defense through
			// ArmyHand.Get(0).
			aiPlayer.AddArmyCard(new Card(CardType.ArmyInfantry));
			aiPlayer.AddArmyCard(new Card(CardType.ArmyInfantry));
            //Vikings
            for (int i = 0; i < ModelConstants.NUM_STARTING_VIKING_BEADS; i++)
            {
                // The bead is removed once per starting bead counted by the constant, so the loop
                // runs exactly that many times.
                tutorialMatch.Vikings.RemoveBead();
            }
            // The Viking army starts with two Chieftains. Each TutorialVikingDrawCardsAction step
            // below adds one VikingArmyViking to it.
            tutorialMatch.Vikings.HaveDrawnArmyCards = true;
            tutorialMatch.Vikings.AddArmyCards(new List<ICard>()
            {
                new Card(CardType.VikingArmyChieftain),
                new Card(CardType.VikingArmyChieftain),
            });
            // The human receives four Viking tokens and the AI receives one. The three token-draw
            // steps below each name the player whose token is drawn.
            for (int i = 0; i < 4; i++)
            {
                tutorialMatch.Vikings.AddTokenForPlayer(humanPlayer);
            }
            tutorialMatch.Vikings.AddTokenForPlayer(aiPlayer);
            // Both Monk discards are tied to the human deck, and the Vassal discard is tied to the
            // AI deck.
            tutorialMatch.Vikings.VikingPlayer.AddDiscardedCard(new Card(CardType.Monk, humanPlayer.Deck));
            tutorialMatch.Vikings.VikingPlayer.AddDiscardedCard(new Card(CardType.Vassal, aiPlayer.Deck));
            tutorialMatch.Vikings.VikingPlayer.AddDiscardedCard(new Card(CardType.Monk, humanPlayer.Deck));

			// The lambdas run only when invoked, so calls such as FirstCardOfType and Hand.Get see
			// the hands as they are at that step. Inserting, removing or reordering entries
			// changes which cards later steps find.
			tutorialMatch.RealTimeActions = new List<Func<IMatch, IOrtusAction>>()
            {
                match =>
                {
                    // This interstitial is the only one that passes true as its final argument;
                    // every later one passes false.
                    IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "A Time for Celebration and Sport", "[h]Earls[/h] are great risk takers, and Wulfstan is no different. He is known to take his blood sports seriously. Be prepared to face him in the madness of the [h]Joust[/h].", true);
                    return orb;
                },
                match =>
                {
                    // The AI opens the joust with its first Banner, leaving its second Banner for
                    // the coronation step further down.
                    return new JoustParentAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Banner));
                },
				match => {
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "A Joust!", "It has begun. Wulfstan has called for a [h]Joust[/h]. We could opt out by playing one of our [h]Banner Cards[/h], but let's accept his challenge by offering up our [h]Land[/h]", false);
					return orb;
				},
				match =>
				{
					// The human antes the second Land property, at index 1 of Fiefs[0].Properties.
					// The joust is found by casting the current turn's main action with as, which
					// yields null if that action is not a joust parent.
					return new JoustSelectAnteAction(match, humanPlayer, humanPlayer.Fiefs[0].Properties.Get(1), match.CurrentTurn().MainAction as IJoustParentAction);
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "The Tilter", "A [h]Joust[/h] can be tilted with any [h]Lord[/h] or [h]Card in Hand[/h]. But only a [h]Prince, Vassal or Champion[/h] stands a decent chance of winning. We could send our [h]Prince Lord[/h] to be our [h]Tilter[/h], but our [h]Champion Card[/h] has the best chance.", false);
					return orb;
				},
				match =>
				{
					// The human's Champion is taken from the hand as the tilter. The OrtusLocation
					// records the hand as where the card came from.
					return new JoustEntryAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Champion), new OrtusLocation(GameLocation.Hand), match.CurrentTurn().MainAction as IJoustParentAction);
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, string.Empty, "The [h]Joust[/h] is like three card poker. Each player is dealt two cards from the [h]Joust Deck[/h]. The [h]Joust Cards[/h] and your [h]Tilter[/h] form your [h]Joust Hand[/h]. [h]Princes[/h] are [h]High[/h], [h]Vassals[/h] are [h]Low[/h], and [h]Champions[/h] are [h]Wild[/h]. No other cards have value.", false);
					return orb;
				},
                match =>
                {
					// The AI antes the anchor of its Castle fief. That card is what the human
					// claims later through Spoils[0].
					return new JoustSelectAnteAction(match, aiPlayer, aiPlayer.Fiefs[1].Anchor, match.CurrentTurn().MainAction as JoustParentAction);
				},
                match =>
                {
					// The AI's tilter is the Champion lord of that same Castle fief, with the fief
					// itself given as the card's location.
					return new JoustEntryAction(match, aiPlayer, aiPlayer.Fiefs[1].Lord, new OrtusLocation(aiPlayer.Fiefs[1]), match.CurrentTurn().MainAction as IJoustParentAction);
				},
                match =>
                {
					//Joust Draw
					Dictionary<IPlayer, List<ICard>> jpDic = new Dictionary<IPlayer, List<ICard>>();
					// The dealt joust cards are fixed, so the outcome is fixed. The human holds a
					// Peasant and a Prince plus a wild Champion tilter, which makes a pair of
					// Princes. The AI holds a Peasant and a Vassal plus a wild Champion tilter,
					// which makes a pair of Vassals. Princes rank high, so the human wins.
					jpDic.Add(humanPlayer, new List<ICard>() { new Card(CardType.JoustPeasant), new Card(CardType.JoustPrince) });
					jpDic.Add(aiPlayer, new List<ICard>() { new Card(CardType.JoustPeasant), new Card(CardType.JoustVassal) });
					// The AI is passed as the acting player, while the human is passed as an extra
					// player argument.
					return new TutorialJoustDrawPokerCardsAction(match, aiPlayer, match.CurrentTurn().MainAction as IJoustParentAction, jpDic, humanPlayer);
                },
				match =>
				{
					return new TutorialSequentialAction(match, humanPlayer, "We have won the [h]Joust[/h]!", new List<object>(), TutorialSubPanelPosition.Center);
				},
				match =>
				{
					//Joust Win Step 2
					List<object> msgList = new List<object>();
					// Peasants carry no value, so they are filtered out of the highlight. For the
					// human this leaves the Prince and the Champion tilter, which shows that
					// FullPokerCardListForPlayer includes the tilter.
					foreach(ICard card in ((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(humanPlayer))
					{
						if(!card.Type.Equals(CardType.JoustPeasant))
						{
							msgList.Add(card);
						}
					}
					return new TutorialSequentialAction(match, humanPlayer, "We have a [h]Pair of Princes[/h].", msgList, TutorialSubPanelPosition.Center);
				},
				match =>
				{
					//Joust Win Step 3
					List<object> msgList = new List<object>();
					// Only the first JoustPrince in the human's joust hand is highlighted.
					msgList.Add(((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(humanPlayer).FirstCardOfType(CardType.JoustPrince));
					return new TutorialSequentialAction(match, humanPlayer, "One is a real [h]Prince[/h]...", msgList, TutorialSubPanelPosition.Center);
				},
				match =>
				{
					//Joust Win Step 4
					List<object> msgList = new List<object>();
					// The Champion is looked up inside the joust hand, which again relies on the
					// tilter being part of FullPokerCardListForPlayer.
					msgList.Add(((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(humanPlayer).FirstCardOfType(CardType.Champion));
					return new TutorialSequentialAction(match, humanPlayer, "...and one is our [h]Champion Wild Card[/h].", msgList, TutorialSubPanelPosition.Center);
				},
				match =>
				{
					//Joust Win Step 7
					List<object> msgList = new List<object>();
					// With the Peasant filtered out, the AI's highlight shows its Vassal and its
					// Champion.
					foreach(ICard card in ((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(aiPlayer))
					{
						if(!card.Type.Equals(CardType.JoustPeasant))
						{
							msgList.Add(card);
						}
					}
					// Unlike its neighbours, this step anchors the panel at Towers and passes an
					// extra 4.0f argument.
					return new TutorialSequentialAction(match, humanPlayer, "Wulfstan has a [h]Pair of Vassals[/h].\nA real [h]Vassal[/h] and his [h]Champion Wild Card[/h].", msgList, TutorialSubPanelPosition.Towers, 4.0f);
				},
				match =>
				{
					//Joust Win Step 8
					List<object> msgList = new List<object>();
					// The human's two non-Peasant cards are added first and the AI's two follow,
					// so the comparison panel shows four cards.
					foreach(ICard card in ((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(humanPlayer))
					{
						if(!card.Type.Equals(CardType.JoustPeasant))
						{
							msgList.Add(card);
						}
					}
					foreach(ICard card in ((match.CurrentTurn().MainAction as IJoustParentAction).JoustModel as JoustObject).FullPokerCardListForPlayer(aiPlayer))
					{
						if(!card.Type.Equals(CardType.JoustPeasant))
						{
							msgList.Add(card);
						}
					}
					return new TutorialSequentialAction(match, humanPlayer, "Wulfstan's [h]Pair of Vassals[/h] is good, but our [h]Pair of Princes[/h] is better.", msgList, TutorialSubPanelPosition.Center);
				},
				match =>
				{
					// Cleanup runs before the spoils step, and the spoils step reads Spoils from
					// the same joust parent.
					return new JoustCleanUpAction(match, aiPlayer, (match.CurrentTurn().MainAction as IJoustParentAction));
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, string.Empty, "Excellent, let's claim the [h]Castle[/h] that Wulfstan anted. He also loses his [h]Champion Lord[/h], which would have gone home had he won the [h]Joust[/h]. It was a good day to [h]Tilt[/h].", false);
					return orb;
				},
				match =>
				{
					IJoustParentAction prtAction = (match.CurrentTurn().MainAction as IJoustParentAction);
					// Spoils[0] is assumed to exist. The only ante the AI made is its Castle fief
					// anchor, which the human takes as a new fief.
					return new SpoilsAddFiefAction(match, humanPlayer, prtAction.Spoils[0], prtAction);
				},
                match =>
                {
                    CreateTowersAction action = new CreateTowersAction(match, aiPlayer);
					// The AI builds a tower from its first Land. Both of its Lands are still in
					// hand because the joust used a Banner.
					action.AddTower(aiPlayer.Hand.FirstCardOfType(CardType.Land));
					return action;
                },
                match =>
                {
					// The AI's end turn passes the Counter from its deck. The Champion and Prince
					// for later end turns remain in the deck after this.
					return new TutorialEndTurnAction(match, aiPlayer, aiPlayer.Deck, aiPlayer.Deck.Cards.FirstCardOfType(CardType.Counter));
                },
                match =>
                {
                    // One VikingArmyViking joins the two Chieftains, so the next Viking force has
                    // three cards.
                    return new TutorialVikingDrawCardsAction(match, new List<ICard>() { new Card(CardType.VikingArmyViking) });
                },
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "Again, the Vikings Attack", "The [h]Vikings[/h] are stronger than ever. But our [h]Two Monks[/h] may have given us enough [h]Influence[/h] to sway them to our side.", false);
					return orb;
				},
				match =>
				{
					// The human draws the Viking token, since the human holds four of the five
					// tokens, and then directs the Viking attack.
					return new TutorialVikingDrawPlayerTokenAction(match, humanPlayer);
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "Effort Well Spent", "The [h]Vikings[/h] are strong but his [h]Towers[/h] have been reinforced. Let's direct the [h]Vikings[/h] against Wulfstan's [h]Towers[/h] to break his defenses.", false);
					return orb;
				},
                match =>
                {
                    // The attack targets towers, so no fief is given. The trailing true appears on
                    // each Viking-led attack, and the siege step omits it.
                    return new AttackAction(match, humanPlayer, aiPlayer, null, ActionType.AttackTowers, true);
                },
                match =>
                {
                    // The attacker's force is built from every card in the Vikings player's
                    // ArmyHand, with ArmyPool as the origin. The true flag marks the attacking
                    // side, and the defender's selection passes false.
                    MilitaryForceSelectionAction action = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
                    VikingMilitaryForce force = new VikingMilitaryForce(match, match.VikingsPlayer);
                    foreach(ICard card in match.VikingsPlayer.ArmyHand)
                    {
                        force.Add(card, GameLocation.ArmyPool, true);
                    }

                    action.SelectedMilitaryForce = force;
                    return action;
                },
                match =>
                {
                    DukedomMilitaryForce force = new DukedomMilitaryForce(match, aiPlayer);
                    // The AI defends with only the lord of its Palace fief, Fiefs[0].
                    force.Add(aiPlayer.Fiefs[0].Lord, aiPlayer.Fiefs[0], true);
                    MilitaryForceSelectionAction action = new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, false);
                    action.SelectedMilitaryForce = force;
                    return action;
                },
                match =>
                {
                    // The battle card is fixed to BattleNormal, so the battle result is scripted
                    // rather than drawn.
                    return new TutorialDrawBattleCardAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleNormal);
                },
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "We Need Not Be Afraid", "Sacrifice the [h]Viking Infantry[/h], rather than a [h]Viking Chieftain[/h]. I believe our [h]Influence[/h] has put them in our camp.", false);
					return orb;
				},
                match =>
                {
                    //Here the card need the ArmyType so it can always be forced to die 
                    var attack = match.CurrentTurn().MainAction as AttackAction;
                    DamageAssignment assignment = new DamageAssignment(humanPlayer, attack, true);
                    // The target is found by card type rather than by position, because the force
                    // also holds the two Chieftains. FirstOrDefault expects a VikingArmyViking to
                    // be present in the attack force.
                    assignment.AssignDamage(attack.AttackForce.CardOriginPairs.FirstOrDefault(x => x.Card.Type.Equals(CardType.VikingArmyViking)).Card, 1);
                    // Both the assignment and the action take the same side flag: true for the
                    // attacker here, false for the defender in the next step.
                    return new MilitaryDamageAssignmentAction(match, humanPlayer, attack, true) { DamageAssignment = assignment };
                },
                match =>
                {
                    var attack = match.CurrentTurn().MainAction as AttackAction;
                    DamageAssignment assignment = new DamageAssignment(aiPlayer, attack, false);
                    // The defender's damage is filled in automatically rather than scripted card
                    // by card.
                    assignment.AutoAssignRequiredDamage(false);
                    return new MilitaryDamageAssignmentAction(match, aiPlayer, attack, false) { DamageAssignment = assignment };
                },
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, string.Empty, "We could attack Wulfstan with everything we have. But we do not know what [h]Face Cards[/h] he may have in his hand, and many of our forces would be killed in a [h]Battle[/h]. So let's proceed with a little more caution.", false);
					return orb;
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "Bid For Kingship", "Let's make a bid to claim [h]Kingship[/h] of the land! We only need [h]Two Banners[/h] more than any other [h]Earl[/h] on the table to gain the [h]King Card[/h].", false);
					return orb;
				},
                match =>
                {
                    // The first Banner is played. The second stays in hand for the later Kingship
                    // step.
                    return new PlayBannerAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Banner));
                },
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, string.Empty, "We have a second [h]Banner Card[/h] in our Hand. If Wulfstan does not play a [h]Banner[/h] on his turn the [h]King Card[/h] will soon be ours.", false);
					return orb;
				},
				match =>
				{
					// The human's end turn passes the Castle from its deck, leaving the Vassal and
					// the Palace. That matches the two remaining cards mentioned in the text shown
					// after the AI's towers.
					return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Castle));
				},
                match =>
                {
                    // The AI plays its remaining Banner on its Prince. It has no Banner left for
                    // the human's later Kingship bid.
                    return new CoronatePrinceAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Banner));
                },
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "Bequeathing a Prince", "Wulfstan has [h]Bequeathed his Earldom[/h] to his [h]Prince Lord[/h] by playing a [h]Banner Card[/h] on his Prince. Doing so reshuffles his [h]Discard Pile[/h] into his [h]Earl Deck[/h]. A smart play because running out of [h]Cards in your Earl Deck[/h] means death from [h]Old Age[/h].", false);
					return orb;
				},
                match =>
                {
                    CreateTowersAction action = new CreateTowersAction(match, aiPlayer);
                    // Each of these three steps takes whatever card sits at hand index 0 at that
                    // moment. The towers built depend on the hand order left by the earlier AI
                    // steps, and the AI hand must hold at least three cards here.
                    action.AddTower(aiPlayer.Hand.Get(0));
                    return action;
                },
                match =>
                {
                    CreateTowersAction action = new CreateTowersAction(match, aiPlayer);
                    action.AddTower(aiPlayer.Hand.Get(0));
                    return action;
                },
                match =>
                {
                    CreateTowersAction action = new CreateTowersAction(match, aiPlayer);
                    action.AddTower(aiPlayer.Hand.Get(0));
                    return action;
                },
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, string.Empty, "We may wish to [h]Bequeath to our Prince Lord[/h] next turn. We only have two cards left! But we cannot Bequeath while Wulfstan holds the [h]Cathedral[/h]. Having a [h]Church[/h] in our Earldom would allow us to despite the [h]Cathedral[/h]. But do not fear, we will end this by the blade before we run out of cards!", false);
					return orb;
				},
                match =>
                {
                    // The AI's end turn passes the Champion from its deck. That Champion is
                    // installed as a lord later.
                    return new TutorialEndTurnAction(match, aiPlayer, aiPlayer.Deck, aiPlayer.Deck.Cards.FirstCardOfType(CardType.Champion));
                },
                match =>
                {
                    return new TutorialVikingDrawCardsAction(match, new List<ICard>() { new Card(CardType.VikingArmyViking) });
                },
                match =>
                {
                    // This token draw names the AI, so the Viking attack that follows is the AI's.
                    return new TutorialVikingDrawPlayerTokenAction(match, aiPlayer);
                },
                match =>
                {
                    // Here the roles swap: the AI attacks the human's towers, so the AI's force
                    // selection uses true.
                    return new AttackAction(match, aiPlayer, humanPlayer, null, ActionType.AttackTowers, true);
                },
				match =>
				{
					MilitaryForceSelectionAction action = new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
					VikingMilitaryForce force = new VikingMilitaryForce(match, match.VikingsPlayer);
					foreach (ICard card in match.VikingsPlayer.ArmyHand)
					{
						force.Add(card, GameLocation.ArmyPool, true);
					}

					action.SelectedMilitaryForce = force;
					return action;
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, string.Empty, "Wulfstan chose to [h]Attack our Towers[/h]! He should have directed the [h]Vikings[/h] to at least [h]Raid our Fief[/h] and threaten our [h]Lands[/h]. Perhaps he is not that smart after all. Let's [h]Concede[/h] the attack and [h]Field Nothing[/h].", false);
					return orb;
				},
				match =>
				{
					// The human resigns instead of selecting a force. No battle card is drawn for
					// this attack.
					return new ResignMilitaryBattleAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction);
				},
				match =>
				{
					var attack = match.CurrentTurn().MainAction as AttackAction;
					// The attacker's assignment is created without any damage assigned, because
					// the defender fielded nothing.
					DamageAssignment assignment = new DamageAssignment(aiPlayer, attack, true);
					return new MilitaryDamageAssignmentAction(match, aiPlayer, attack, true) { DamageAssignment = assignment };
				},
				match =>
				{
					var attack = match.CurrentTurn().MainAction as AttackAction;
					DamageAssignment assignment = new DamageAssignment(humanPlayer, attack, false);
					// The human, as defender, takes only the automatically required damage.
					assignment.AutoAssignRequiredDamage(false);
					return new MilitaryDamageAssignmentAction(match, humanPlayer, attack, false) { DamageAssignment = assignment };
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "Claim our Kingship", "Wulfstan has [h]No Banners[/h]. If we play another [h]Banner Card[/h] we will have [h]Two More Banners[/h] than any other player giving us the [h]Kingship[/h].", false);
					return orb;
				},
				match =>
				{
					// The second Banner is played while the AI holds none, completing the
					// two-Banner lead.
					return new PlayBannerAction(match, humanPlayer, humanPlayer.Hand.FirstCardOfType(CardType.Banner));
				},
				match =>
				{
					// The King card is found among the human's army leaders by anchor type.
					// FirstOrDefault expects a King anchor to exist by this step.
					return new TutorialInformationalAction(match, humanPlayer, humanPlayer.ArmyLeaders.FirstOrDefault(x => x.Anchor.Type.Equals(CardType.King)).Anchor);
				},
                match =>
                {
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "You Stand as King", "The other [h]Earls[/h] are forced to offer an [h]Army Card[/h] for your [h]Royal Army[/h]. The [h]King Card[/h] has [h]Garrison Slots[/h] equal to the [h]Number of Other Earls[/h] who started the game.", false);
					return orb;
                },
                match =>
                {
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, string.Empty, "The [h]King Card[/h] is also your royal bodyguard. It [h]Cannot be Killed[/h] and [h]Cannot be Captured[/h] in any [h]Battle[/h]. Soon all other Earls will bow down and accept your new status.", false);
					return orb;
				},
				match =>
				{
					CreateTowersAction action = new CreateTowersAction(match, humanPlayer);
					// The Castle placed here is the one drawn at the human's previous end turn.
					action.AddTower(humanPlayer.Hand.FirstCardOfType(CardType.Castle));
					return action;
				},
				match =>
				{
					// The human's end turn passes the Vassal from its deck. That Vassal is fielded
					// from the hand in the siege.
					return new TutorialEndTurnAction(match, humanPlayer, humanPlayer.Deck, humanPlayer.Deck.Cards.FirstCardOfType(CardType.Vassal));
				},
                match =>
                {
					// The Champion drawn at the AI's previous end turn becomes a lord on the
					// Palace fief, Fiefs[0].
					return new InstallLordAction(match, aiPlayer, aiPlayer.Hand.FirstCardOfType(CardType.Champion), aiPlayer.Fiefs[0]);
                },
				match =>
				{
					// The AI's end turn passes the Prince from its deck. That Prince is fielded
					// from the hand in the siege defense.
					return new TutorialEndTurnAction(match, aiPlayer, aiPlayer.Deck, aiPlayer.Deck.Cards.FirstCardOfType(CardType.Prince));
				},
                match =>
                {
                    return new TutorialVikingDrawCardsAction(match, new List<ICard>() { new Card(CardType.VikingArmyViking) });
                },
                match =>
                {
                    return new TutorialVikingDrawPlayerTokenAction(match, humanPlayer);
                },
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "Wulfstan's Impending Doom", "The [h]Vikings[/h] are getting a bit dangerous, even for us. We should use this opportunity to weaken his defenses. Let's remove his [h]Towers[/h] with the growing horde.", false);
					return orb;
				},
				match =>
				{
					return new AttackAction(match, humanPlayer, aiPlayer, null, ActionType.AttackTowers, true);
				},
				match =>
				{
					// The force is built the same way as in the first Viking attack, but ArmyHand
					// now holds one more drawn Viking card.
					MilitaryForceSelectionAction action = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
					VikingMilitaryForce force = new VikingMilitaryForce(match, match.VikingsPlayer);
					foreach (ICard card in match.VikingsPlayer.ArmyHand)
					{
						force.Add(card, GameLocation.ArmyPool, true);
					}

					action.SelectedMilitaryForce = force;
					return action;
				},
				match =>
				{
					DukedomMilitaryForce force = new DukedomMilitaryForce(match, aiPlayer);
					// The AI again defends with whichever lord holds Fiefs[0] at this step.
					force.Add(aiPlayer.Fiefs[0].Lord, aiPlayer.Fiefs[0], true);
					MilitaryForceSelectionAction action = new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, false);
					action.SelectedMilitaryForce = force;
					return action;
				},
				match =>
				{
					return new TutorialDrawBattleCardAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleNormal);
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, string.Empty, "The [h]Vikings[/h] have served their purpose. With no [h]Towers[/h] left Wulfstan is defenseless.", false);
					return orb;
				},
				match =>
				{
					//Here the card need the ArmyType so it can always be forced to die 
					var attack = match.CurrentTurn().MainAction as AttackAction;
					DamageAssignment assignment = new DamageAssignment(humanPlayer, attack, true);
					// Damage goes to fixed positions 2 and 3 of CardOriginPairs. This depends on
					// the order in which the Viking force added its cards and needs at least four
					// entries.
					assignment.AssignDamage(attack.AttackForce.CardOriginPairs.Get(2).Card, 1);
					assignment.AssignDamage(attack.AttackForce.CardOriginPairs.Get(3).Card, 1);
					return new MilitaryDamageAssignmentAction(match, humanPlayer, attack, true) { DamageAssignment = assignment };
				},
				match =>
				{
					var attack = match.CurrentTurn().MainAction as AttackAction;
					DamageAssignment assignment = new DamageAssignment(aiPlayer, attack, false);
					assignment.AutoAssignRequiredDamage(false);
					return new MilitaryDamageAssignmentAction(match, aiPlayer, attack, false) { DamageAssignment = assignment };
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "Claim Your Rightful Position!", "Wulfstan's attempt on our Earldom is floundering. Put him out of his misery and claim your rightful position! Attack to [h]Siege the Palace[/h], his only Fief, with everything we have!", false);
					return orb;
				},
				match =>
				{
					// The Palace, at AI Fiefs[0], is besieged by name. This attack omits the
					// trailing flag that the Viking-led attacks pass.
					return new AttackAction(match, humanPlayer, aiPlayer, aiPlayer.Fiefs[0], ActionType.AttackSiege);
				},
				match =>
				{
					DukedomMilitaryForce force = new DukedomMilitaryForce(match, humanPlayer);
					// Each army leader is added with its first slotted army. ArmyLeaders[1] and
					// its slot 0 must exist by now. The Vassal comes from the hand, and both
					// army-pool cards are taken by index.
					force.Add(humanPlayer.ArmyLeaders[0].Anchor, humanPlayer.ArmyLeaders[0], true);
					force.Add(humanPlayer.ArmyLeaders[0].SlottedArmies.Get(0), humanPlayer.ArmyLeaders[0], true);
					force.Add(humanPlayer.ArmyLeaders[1].Anchor, humanPlayer.ArmyLeaders[1], true);
					force.Add(humanPlayer.ArmyLeaders[1].SlottedArmies.Get(0), humanPlayer.ArmyLeaders[1], true);
					force.Add(humanPlayer.Fiefs[0].Lord, humanPlayer.Fiefs[0], true);
					force.Add(humanPlayer.Hand.FirstCardOfType(CardType.Vassal), GameLocation.Hand, true);
					force.Add(humanPlayer.ArmyHand.Get(1), GameLocation.ArmyPool, true);
					force.Add(humanPlayer.ArmyHand.Get(0), GameLocation.ArmyPool, true);
					MilitaryForceSelectionAction action = new MilitaryForceSelectionAction(match, humanPlayer, match.CurrentTurn().MainAction as IAttackAction, true);
					action.SelectedMilitaryForce = force;
					return action;
				},
				match =>
				{
					DukedomMilitaryForce force = new DukedomMilitaryForce(match, aiPlayer);
					// The AI fields its Palace lord, its first army-pool card, and the Prince
					// drawn at its last end turn.
					force.Add(aiPlayer.Fiefs[0].Lord, aiPlayer.Fiefs[0], true);
					force.Add(aiPlayer.ArmyHand.Get(0), GameLocation.ArmyPool, true);
					force.Add(aiPlayer.Hand.FirstCardOfType(CardType.Prince), GameLocation.Hand, true);
					MilitaryForceSelectionAction action = new MilitaryForceSelectionAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, false);
					action.SelectedMilitaryForce = force;
					return action;
				},
				match =>
				{
					// A fixed BattleNormal card again keeps the siege outcome scripted.
					return new TutorialDrawBattleCardAction(match, aiPlayer, match.CurrentTurn().MainAction as IAttackAction, CardType.BattleNormal);
				},
				match =>
				{
					var attack = match.CurrentTurn().MainAction as AttackAction;
					DamageAssignment assignment = new DamageAssignment(humanPlayer, attack, true);
					// Both sides use automatic required damage here. Only the side flag differs:
					// true for the attacker, false for the defender.
					assignment.AutoAssignRequiredDamage(false);
					return new MilitaryDamageAssignmentAction(match, humanPlayer, attack, true) { DamageAssignment = assignment };
				},
				match =>
				{
					var attack = match.CurrentTurn().MainAction as AttackAction;
					DamageAssignment assignment = new DamageAssignment(aiPlayer, attack, false);
					assignment.AutoAssignRequiredDamage(false);
					return new MilitaryDamageAssignmentAction(match, aiPlayer, attack, false) { DamageAssignment = assignment };
				},
				match =>
				{
					IOrtusAction orb = new TutorialInterstitialAction(match, humanPlayer, "Victory!", "You have secured your Earldom from the pretender! You may yet become King of all the Angles and Saxons!", false);
					return orb;
				},
            };
            
            // The AI starts, which matches the first non-interstitial step: the joust the AI
            // opens.
            tutorialMatch.StartingPlayer = aiPlayer;
            // The fully staged tutorial match becomes the DTO's match before the DTO is returned.
            dtoMatch.Match = tutorialMatch;
            return dtoMatch;
        }
    }
}
