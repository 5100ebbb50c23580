/*
 * Ends a politics battle by resignation and then applies its outcome. PerformAction registers
 * itself on the parent politics action and, through DiscardPlayedCards, sends the cards played
 * into the center to discard or back to their fief. Then, only when the politics actor is the
 * winning player, it runs the effect matching the parent's action type. Every card movement and
 * every container assembled or dissolved is logged in Manifest. Random picks come from
 * RandomGenerator, whose seed is carried into copies so that they pick the same cards. A
 * successful lord treachery that leaves the target with no fiefs runs a KillPlayersAction as the
 * side effect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    public partial class ResignPoliticsBattleAction : OrtusAction
    {
        /// <summary>
        /// The parent must be an IPoliticsAction, because the TargetPlayer and ParentPolitics
        /// getters cast it. The constructor starts a fresh random generator, an empty manifest and
        /// an empty discard list.
        /// </summary>
        public ResignPoliticsBattleAction (IMatch match, IPlayer actor, IParentAction parentAction) 
            : base(match, actor, ActionType.PoliticsResignBattle)
        {
            if (!(parentAction is IPoliticsAction))
            {
                throw new Exception("Parent of resign politics action should be politics action");
            }

            ParentAction = parentAction;
            RandomGenerator = new OrtusRandom();
            Manifest = new CleanUpManifest();
            CardsToDiscardFromHand = new List<ICard>();
        }

        /// <summary>
        /// The copy gets a generator with the same seed, so running it reproduces the same random
        /// choices. Manifest and CardsToDiscardFromHand start empty and are filled when the copy
        /// performs.
        /// </summary>
        public ResignPoliticsBattleAction (IMatch match, ResignPoliticsBattleAction other)
            : base(match, other)
        {
            ParentAction = match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID)) as IParentAction;
            RandomGenerator = new OrtusRandom(other.RandomGenerator.Seed);
            Manifest = new CleanUpManifest();
            CardsToDiscardFromHand = new List<ICard>();
        }

        public ResignPoliticsBattleAction(ModelArchive archive)
            : base(archive)
        { }

        #region Public Properties
        public IParentAction ParentAction { get; set; }
        public CleanUpManifest Manifest { get; set; }
        public OrtusRandom RandomGenerator { get; internal set; }
        public List<ICard> CardsToDiscardFromHand { get; internal set; }
        /// <summary>
        /// Both getters cast ParentAction and throw InvalidCastException if it is not a politics
        /// action.
        /// </summary>
        protected IPlayer TargetPlayer { get { return ((IPoliticsAction)ParentAction).TargetPlayer; } }
        protected IPoliticsAction ParentPolitics { get { return (IPoliticsAction)ParentAction; } }
        #endregion

        public override void EncodeWithArchive (ModelArchive archive)
        {
            base.EncodeWithArchive(archive);

            // The keys "a", "m", "g" and "c" must match DecodeWithArchive.
            archive.EncodeEncodableModelForKey("a", ParentAction);
            archive.EncodeEncodableModelForKey("m", Manifest);
            archive.EncodeEncodableModelForKey("g", RandomGenerator);
            archive.EncodeListForKey<ICard>("c", CardsToDiscardFromHand);
        }

        public override void DecodeWithArchive (ModelArchive archive)
        {
            base.DecodeWithArchive(archive);

            ParentAction = archive.DecodeEncodableModelForKey("a") as IParentAction;
            Manifest = archive.DecodeEncodableModelForKey("m") as CleanUpManifest;
            RandomGenerator = archive.DecodeEncodableModelForKey("g") as OrtusRandom;
            CardsToDiscardFromHand = archive.DecodeListForKey<ICard>("c");
        }

        /// <summary>
        /// RandomGenerator is kept as a decoded value and needs no linking, while the manifest and
        /// the hand cards are rebound to the match's objects.
        /// </summary>
        public override void LinkWithMatch (MatchLinker linker)
        {
            base.LinkWithMatch(linker);

            ParentAction = linker.FindAction(ParentAction) as IParentAction;
            CardsToDiscardFromHand = linker.FindCards(CardsToDiscardFromHand);
            Manifest.LinkWithMatch(linker);
        }

        public override bool CanPerformAction ()
        {
            return CanPerformAction(Match, Actor, ParentAction);
        }

        /// <summary>
        /// parentAction plays no part in the checks. Resigning is allowed for the current player
        /// while the politics action waits for either a counter or a vassal.
        /// </summary>
        public static bool CanPerformAction (IMatch match, IPlayer actor, IParentAction parentAction)
        {
            if (match.CurrentTurn().CurrentTurnState != TurnState.PoliticsWaitingForCounter && match.CurrentTurn().CurrentTurnState != TurnState.PoliticsWaitingForVassal)
            {
                return false;
            }

            if (!match.CurrentPlayer().Equals(actor))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The order matters: the resign is recorded on the parent first, then the played cards are
        /// cleared, and only then does the effect run. WinningPlayer must be non-null here, since
        /// Equals is called on it.
        /// </summary>
        public override void PerformAction ()
        {
            IPoliticsAction politics = (IPoliticsAction)ParentAction;
            politics.ResignAction = this;

            DiscardPlayedCards();

            if (ParentPolitics.WinningPlayer.Equals(ParentPolitics.Actor))
            {
                // Each treachery or intrigue type maps to one effect. IntrigueFief leads to no
                // effect in this method, and any other type throws after the cards have already
                // been discarded.
                switch (ParentAction.Type)
                {
                    case ActionType.TreacheryLord:
                        PerformSuccessfulTreacheryLord();
                        break;
                    case ActionType.TreacheryMercenary:
                        PerformSuccessfulTreacheryMercenary();
                        break;
                    case ActionType.TreacheryPlayer:
                        PerformSuccessfulTreacheryPlayer();
                        break;
                    case ActionType.IntrigueArmy:
                        PerformSuccessfulIntrigueArmy();
                        break;
                    case ActionType.IntrigueFief:
                        break;
                    case ActionType.IntrigueMercenary:
                        PerformSuccessfulIntrigueMercenary();
                        break;
                    default:
                        throw new Exception("politics action has the wrong action type");
                }
            } 
        }

        /// <summary>
        /// The parent's trigger card goes to its actor's discard. Each PlayVassalAsPoliticsAction
        /// sub-action returns its vassal to the source fief if that vassal's player won and the
        /// card came from a fief; otherwise the vassal is discarded. Each CounterAction card is
        /// discarded. Sub-actions of other kinds are left untouched. Every move is logged as coming
        /// from PoliticsCenter.
        /// </summary>
        public void DiscardPlayedCards ()
        {
            IPoliticsAction parent = (IPoliticsAction)ParentAction;
            parent.Actor.AddDiscardedCard(parent.TriggerCard);
            Match.RemoveCenterCard(parent.TriggerCard);
            Manifest.AddCardTransfer(parent.TriggerCard, null, GameLocation.PoliticsCenter, parent.Actor, GameLocation.Discard);

            foreach (ISubAction subAction in parent.SubActions)
            {
                if (subAction is PlayVassalAsPoliticsAction)
                {
                    PlayVassalAsPoliticsAction action = (PlayVassalAsPoliticsAction)subAction;

                    Match.RemoveCenterCard(action.TriggerCard);

                    if (action.sourceLocation.WrappedLocation is IFief)
                    {
                        IFief fief = (IFief)action.sourceLocation.WrappedLocation;

                        // For example, if the actor's vassal was lord of a fief and the actor is
                        // WinningPlayer, the fief gets its lord back instead of losing it.
                        if (parent.WinningPlayer.Equals(action.Actor))
                        {
                            fief.SetLord(action.TriggerCard);
                            Manifest.AddCardTransfer(action.TriggerCard, null, GameLocation.PoliticsCenter, action.Actor, fief);
                            Match.RemoveCenterCard(action.TriggerCard);
                        }
                        else
                        {
                            subAction.Actor.AddDiscardedCard(action.TriggerCard);
                            Manifest.AddCardTransfer(action.TriggerCard, null, GameLocation.PoliticsCenter, action.Actor, GameLocation.Discard);
                            Match.RemoveCenterCard(action.TriggerCard);
                        }
                    } 
                    else
                    {
                        subAction.Actor.AddDiscardedCard(action.TriggerCard);
                        Manifest.AddCardTransfer(action.TriggerCard, null, GameLocation.PoliticsCenter, action.Actor, GameLocation.Discard);
                        Match.RemoveCenterCard(action.TriggerCard);
                    }

                }
                else if (subAction is CounterAction)
                {
                    CounterAction counter = (CounterAction)subAction;
                    counter.Actor.AddDiscardedCard(counter.TriggerCard);
                    Manifest.AddCardTransfer(counter.TriggerCard, null, GameLocation.PoliticsCenter, counter.Actor, GameLocation.Discard);
                    Match.RemoveCenterCard(counter.TriggerCard);
                }    
            }
        }

        /// <summary>
        /// Returns the politics target when it is a fief, and null otherwise.
        /// </summary>
        IFief TargetLordFief ()
        {
            if (ParentPolitics.PoliticsTarget is IFief)
            {
                return (IFief)ParentPolitics.PoliticsTarget;
            }
            return null;
        }

        /// <summary>
        /// When the targeted lord still rules the fief, the lord goes to the discard of whichever
        /// player owns its deck, and the fief's lord slot is cleared. If that lord is not a Prince,
        /// the fief is dissolved as well: its anchor and properties are discarded to their owners,
        /// it is removed from the target player, and the target may be eliminated.
        /// </summary>
        void PerformSuccessfulTreacheryLord ()
        {
            IFief targetLordFief = TargetLordFief();
            if (targetLordFief == null)
            {
                throw new Exception("The target lord's fief cannot be found...");
            }

            ICard targetTreacheryLord = TargetTreacheryLord();
            // If the fief has a different lord by now, or no lord, nothing is discarded and the
            // fief survives.
            bool lordStillRules = targetTreacheryLord != null && targetLordFief.Lord == targetTreacheryLord;
            if (lordStillRules)
            {
                // The discard goes to the owner of the card's deck, which need not be the target
                // player.
                IPlayer lordPlayer = Match.PlayerWithDeck(targetTreacheryLord.Deck);

                lordPlayer.AddDiscardedCard(targetTreacheryLord);
                Manifest.AddCardTransfer(targetTreacheryLord, ParentPolitics.TargetPlayer, targetLordFief, lordPlayer, GameLocation.Discard);
                targetLordFief.SetLord(null);
            }

            // The fief is dissolved only if the target lord still ruled it.
            if (lordStillRules && targetTreacheryLord.Type != CardType.Prince)
            {
                // A Prince lord is removed, but the fief keeps its anchor and properties.
                if (targetLordFief.Anchor != null)
                {
                    IPlayer anchorPlayer = Match.PlayerWithDeck(targetLordFief.Anchor.Deck);
                    anchorPlayer.AddDiscardedCard(targetLordFief.Anchor);
                    Manifest.AddCardTransfer(targetLordFief.Anchor, ParentPolitics.TargetPlayer, targetLordFief, anchorPlayer, GameLocation.Discard);
                }

                foreach (var card in targetLordFief.Properties)
                {
                    IPlayer propertyOwner = Match.PlayerWithDeck(card.Deck);
                    propertyOwner.AddDiscardedCard(card);
                    Manifest.AddCardTransfer(card, ParentPolitics.TargetPlayer, targetLordFief, propertyOwner, GameLocation.Discard);
                }

                ParentPolitics.TargetPlayer.RemoveFief(targetLordFief);
                Manifest.AddDissolvedContainers(ParentPolitics.TargetPlayer, targetLordFief);
                // Runs after RemoveFief, so the fief count it tests already excludes the dissolved
                // fief.
                KillPlayerIfNecessary();
            }
        }

        /// <summary>
        /// Discards the mercenary leader's anchor to its deck owner. The slotted armies are only
        /// reported to the manifest as killed, and the leader is then removed from the target
        /// player. The cast throws InvalidCastException if the politics target is not an army
        /// leader.
        /// </summary>
        void PerformSuccessfulTreacheryMercenary ()
        {
            IArmyLeader mercenariesLeader = (IArmyLeader)ParentPolitics.PoliticsTarget;
            if (mercenariesLeader == null)
            {
                throw new Exception("The target mercenaries's leader cannot be found...");
            }

            if (mercenariesLeader.Anchor != null)
            {
                IPlayer mercenaryPlayer = Match.PlayerWithDeck(mercenariesLeader.Anchor.Deck);
                Manifest.AddCardTransfer(mercenariesLeader.Anchor, ParentPolitics.TargetPlayer, mercenariesLeader, mercenaryPlayer, GameLocation.Discard);
                mercenaryPlayer.AddDiscardedCard(mercenariesLeader.Anchor); 
            }


            foreach (ICard armyCard in mercenariesLeader.SlottedArmies)
            {
                // For the sake of informing the enemy player...
                Manifest.AddCardTransfer(armyCard, ParentPolitics.TargetPlayer, mercenariesLeader, null, GameLocation.Kill);
            }

            ParentPolitics.TargetPlayer.RemoveArmyLeader(mercenariesLeader);
            Manifest.AddDissolvedContainers(ParentPolitics.TargetPlayer, mercenariesLeader);
        }

        /// <summary>
        /// Discards up to two random cards from the target's hand. For example, with three cards
        /// the first draw uses Next(3) over all of them, and the second uses Next(2) over the two
        /// that remain. A one-card hand loses only that card, and an empty hand loses nothing.
        /// </summary>
        void PerformSuccessfulTreacheryPlayer ()
        {
            if (TargetPlayer.Hand.Count > 0)
            {
                LogHelper.Log("Did Ransom Hand The seed is - " + RandomGenerator.Seed);
                // The draw is used directly as an index into the target's current hand, so each
                // pick is made from the cards still there.
                int random = (int)RandomGenerator.Next((ulong)TargetPlayer.Hand.Count);
                CardsToDiscardFromHand.Add(TargetPlayer.Hand[random]);
                TargetPlayer.RemoveCard(TargetPlayer.Hand[random]);
                
                if (TargetPlayer.Hand.Count > 0)
                {
                    random = (int)RandomGenerator.Next((ulong)TargetPlayer.Hand.Count);
                    CardsToDiscardFromHand.Add(TargetPlayer.Hand[random]);
                    TargetPlayer.RemoveCard(TargetPlayer.Hand[random]);
                }

                // The manifest entry and the move to the discard happen only after both picks, so
                // the second pick never sees the first card again.
                foreach (ICard card in CardsToDiscardFromHand)
                {
                    Manifest.AddCardTransfer(card, ParentPolitics.TargetPlayer, GameLocation.Hand, GameLocation.Discard);
                    ParentPolitics.TargetPlayer.AddDiscardedCard(card);
                }
            }
        }

        /// <summary>
        /// Takes up to min(army hand size, 2) army cards as spoils, drawing randomly among the
        /// infantry first and among the knights only once no infantry is left. For example, with
        /// one infantry and three knights, the infantry and one random knight are taken. If
        /// ArmyHand holds other card types, the loop can run out of infantry and knights and reach
        /// the throw.
        /// </summary>
        void PerformSuccessfulIntrigueArmy ()
        {
            ReadOnlyCollection<ICard> targetArmyCards = TargetPlayer.ArmyHand;

            List<ICard> infantryCards =  targetArmyCards.Where(x => x.Type == CardType.ArmyInfantry).ToList();
            List<ICard> knightCards = targetArmyCards.Where(x => x.Type == CardType.ArmyKnight).ToList();

            // limit caps how many army cards this intrigue takes.
            int limit = 2;
            int i = 0;
            int totalCards = targetArmyCards.Count;

            while (i < Math.Min(totalCards, limit))
            {
                if (infantryCards.Count > 0)
                {
                    int random = (int)RandomGenerator.Next((ulong)infantryCards.Count);
                    ParentPolitics.AddSpoils(infantryCards[random]); 
                    TargetPlayer.RemoveArmyCard(infantryCards[random]);
                    infantryCards.RemoveAt(random);
                }
                else if (knightCards.Count > 0)
                {
                    int random = (int)RandomGenerator.Next((ulong)knightCards.Count);
                    ParentPolitics.AddSpoils(knightCards[random]); 
                    TargetPlayer.RemoveArmyCard(knightCards[random]);
                    knightCards.RemoveAt(random);
                }
                else
                {
                    throw new Exception("shouldn't be here");
                }
                            
                i++;
            }

            // Every card in the parent's Spoils is moved into the actor's army pool, not only the
            // cards added by this method.
            foreach (ICard card in ParentPolitics.Spoils)
            {
                Manifest.AddCardTransfer(card, ParentPolitics.TargetPlayer, GameLocation.ArmyPool, ParentPolitics.Actor, GameLocation.ArmyPool);
                ParentPolitics.Actor.AddArmyCard(card);
            }
        }

        /// <summary>
        /// Moves a whole mercenary force to the actor. A new leader holding the same anchor is
        /// created for the actor, every slotted army is moved onto it, and the old leader is
        /// removed from the target. Each step is logged in the manifest.
        /// </summary>
        void PerformSuccessfulIntrigueMercenary ()
        {
            IArmyLeader leader = (IArmyLeader)ParentPolitics.PoliticsTarget;

            ICard anchor = leader.Anchor;
            if (leader == null)
            {
                throw new Exception("The target mercenaries's leader cannot be found...");
            }

            // Deriving the GUID from this action's own GUID gives copies of the action the same
            // leader identity.
            IArmyLeader newLeader = new ArmyLeader(GUID + "_l", anchor, Match);
            ParentPolitics.Actor.AddArmyLeader(newLeader);

            // Report assembly
            Manifest.AddAssembledContainers(ParentPolitics.Actor, newLeader);

            // The anchor is detached from the old leader only after the new leader has taken it.
            leader.SetAnchor(null);
            Manifest.AddCardTransfer(anchor, ParentPolitics.TargetPlayer, leader, ParentPolitics.Actor, newLeader);

            // The snapshot list is needed because RemoveArmy changes SlottedArmies while the loop
            // enumerates it.
            foreach (ICard armyCard in new List<ICard>(leader.SlottedArmies))
            {
                leader.RemoveArmy(armyCard);
                newLeader.SlotArmy(armyCard);
                Manifest.AddCardTransfer(armyCard, ParentPolitics.TargetPlayer, leader, ParentPolitics.Actor, newLeader); 
            }

            ParentPolitics.TargetPlayer.RemoveArmyLeader(leader); // should not need to remove army card, from card manager since they were returned to the board 
            Manifest.AddDissolvedContainers(ParentPolitics.TargetPlayer, leader);
        }

        /// <summary>
        /// Eliminates the target player only when they have no fiefs left.
        /// </summary>
        void KillPlayerIfNecessary ()
        {
            // Tests the politics target's fief count, and eliminates the politics target.
            if (ParentPolitics.TargetPlayer.Fiefs.Count == 0)
            {
                // The kill action's GUID is this action's GUID with "_k" appended, so copies and
                // replays agree on it. It is performed immediately and flagged as done rather than
                // queued.
                SideEffectAction = new KillPlayersAction(Match, ParentPolitics.TargetPlayer, DeathType.LostFiefs);
                ((OrtusAction)SideEffectAction).GUID = GUID + "_k";
                SideEffectAction.PerformAction();
                SideEffectAction.HasPerformedAction = true;
            }
        }

        /// <summary>
        /// Returns a list with zero or one action.
        /// </summary>
        public static List<IOrtusAction> PossibleActions (IMatch match, IPlayer player, IPoliticsAction parentAction)
        {
            List<IOrtusAction> actions = new List<IOrtusAction>();

            if (CanPerformAction(match, player, parentAction))
            {
                actions.Add(new ResignPoliticsBattleAction(match, player, parentAction));
            }

            return actions;
        }
    }
}
