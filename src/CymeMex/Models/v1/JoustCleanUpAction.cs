/*
 * Settles a finished joust. The banner card that triggered the joust goes to the declaring
 * player's discard. Then, for each living player, the joust cards are cleared and the ante, tilter
 * and opt-out card are resolved against the joust's winner. Every card move and each dissolved
 * fief is written to Manifest. Players left with no fiefs are gathered and killed through a
 * KillPlayersAction side effect that is performed at once. Legality depends only on the turn being
 * in the JoustCleanUp state.
 */
using CymeMex.Utilities.Shared;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class JoustCleanUpAction : OrtusAction, ISubAction
    {
        public IParentAction ParentAction { get; set; }

        /// <summary>
        /// Manifest is the record of transfers made by PerformAction. Fresh instances start empty;
        /// a decoded one is linked to the match along with the parent.
        /// </summary>
        public CleanUpManifest Manifest { get; set; }

        public JoustCleanUpAction(IMatch match, IPlayer actor, IParentAction parentAction)
            : base(match, actor, ActionType.JoustCleanup)
        {
            ParentAction = parentAction;
            Manifest = new CleanUpManifest();
        }

        public JoustCleanUpAction(IMatch match, JoustCleanUpAction other)
            : base(match, other)
        {
            ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
            Manifest = new CleanUpManifest();
        }

        public JoustCleanUpAction(ModelArchive archive) : base(archive)
        {
        }

        override public void EncodeWithArchive(ModelArchive archive)
        {
            base.EncodeWithArchive(archive);
            archive.EncodeEncodableModelForKey("a", ParentAction);
            archive.EncodeEncodableModelForKey("m", Manifest);
        }

        override public void DecodeWithArchive(ModelArchive archive)
        {
            base.DecodeWithArchive(archive);
            ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
            Manifest = (CleanUpManifest)archive.DecodeEncodableModelForKey("m");
        }

        override public void LinkWithMatch(MatchLinker linker)
        {
            base.LinkWithMatch(linker);
            ParentAction = (IParentAction)linker.FindAction(ParentAction);
            Manifest.LinkWithMatch(linker);
        }

        IJoustParentAction JoustParentAction { get { return (IJoustParentAction)ParentAction; } }

        override public Boolean CanPerformAction()
        {
            return CanPerformAction(Match, ParentAction);
        }

        override public void PerformAction()
        {
            var lost = new List<IPlayer>();

            var joust = JoustParentAction.JoustModel;
            // The trigger card is recorded as moving from the declare-joust banner area to
            // discard, and it is then put in the discard of the player who started the joust.
            Manifest.AddCardTransfer(JoustParentAction.TriggerCard, null, GameLocation.DeclareJoustBannerArea, Actor, GameLocation.Discard);
            Match.RemoveJoustBannerCard();
            JoustParentAction.Actor.AddDiscardedCard(JoustParentAction.TriggerCard);

            foreach (var player in Match.LivingPlayers)
            {
                // Each player's joust cards are cleared first; the tilter and opt-out cards found
                // below are then sent to their final places.
                player.RemoveAllJoustCards();

                var ante = joust.AnteForPlayer(player);
                var tilterOriginPair = joust.TilterOriginPairForPlayer(player);

                ICard tilterCard = null;
                OrtusLocation tilterOrigin = null;
                if (tilterOriginPair != null)
                {
                    tilterCard = tilterOriginPair.Card;
                    tilterOrigin = tilterOriginPair.Origin;
                }

                // With no winner, neither the ante nor the tilter is moved for any player; only
                // opt-out cards and the fief check below apply.
                if (joust.WinningPlayer == null) { }
                else if (!player.Equals(joust.WinningPlayer))
                {
                    if (ante != null)
                    {
                        var anteOrigin = JoustSelectAnteAction.AnteOriginForCard(player, ante);
                        JoustParentAction.AddSpoils(ante);
                        // A fief anchor ante takes its whole fief with it. The properties are
                        // iterated from a copied list so RemoveProperty can change the fief while
                        // the loop runs. The properties and any lord go to the player's discard,
                        // the anchor goes to the center, and the fief is recorded as dissolved
                        // before it is removed from the player.
                        if (ante.Type.IsFiefAnchorCardType())
                        {
                            var clone = new List<ICard>(anteOrigin.Properties);
                            foreach (var card in clone)
                            {
                                anteOrigin.RemoveProperty(card);
                                player.AddDiscardedCard(card);
                                Manifest.AddCardTransfer(card, player, anteOrigin, GameLocation.Discard);
                            }
                            if (anteOrigin.Lord != null)
                            {
                                Manifest.AddCardTransfer(anteOrigin.Lord, player, anteOrigin, GameLocation.Discard);
                                player.AddDiscardedCard(anteOrigin.Lord);
                            }
                            Manifest.AddCardTransfer(ante, player, anteOrigin, null, GameLocation.JoustCenter);
                            Match.AddCenterCard(ante);
                            Manifest.AddDissolvedContainers(player, anteOrigin);
                            player.RemoveFief(anteOrigin);
                        }
                        else
                        {
                            // Any other ante is a single card that goes from its fief to the
                            // center.
                            Manifest.AddCardTransfer(ante, player, anteOrigin, null, GameLocation.JoustCenter);
                            Match.AddCenterCard(ante);
                            anteOrigin.RemoveProperty(ante);
                        }
                    }
                    // A loser's tilter goes to discard and is also removed through RemoveCard.
                    if (tilterCard != null)
                    {
                        Manifest.AddCardTransfer(tilterCard, player, GameLocation.JoustHand, GameLocation.Discard);
                        player.AddDiscardedCard(tilterCard);
                        player.RemoveCard(tilterCard);
                    }
                }
                else
                {
                    // The winner's tilter goes back where it came from: a card from hand is
                    // discarded, and a fief lord is set as that fief's lord again.
                    if (tilterOrigin.Matches(GameLocation.Hand))
                    {
                        Manifest.AddCardTransfer(tilterCard, player, GameLocation.JoustHand, GameLocation.Discard);
                        player.AddDiscardedCard(tilterCard);
                    }
                    else if (tilterOrigin.WrappedLocation is IFief)
                    {
                        ((IFief)tilterOrigin.WrappedLocation).SetLord(tilterCard);
                        Manifest.AddCardTransfer(tilterCard, player, GameLocation.JoustHand, tilterOrigin.WrappedLocation);
                    }
                }

                // An opt-out card is discarded whatever the outcome, for every player who has one.
                ICard optOutCard = joust.OptOutCardForPlayer(player);
                if (optOutCard != null)
                {
                    Manifest.AddCardTransfer(optOutCard, player, GameLocation.JoustHand, GameLocation.Discard);
                    player.AddDiscardedCard(optOutCard);
                }

                // This runs for every living player, winners included, after the ante has been
                // settled. For example, a loser whose last fief was the anchor ante ends with zero
                // fiefs here.
                if (player.Fiefs.Count == 0)
                {
                    LogHelper.Log("Kill " + player.Name);
                    lost.Add(player);
                }
            }
            if (lost.Count > 0)
            {
                // The side effect's GUID is this action's GUID with "_a" appended, and it is
                // marked performed so it is not run a second time.
                SideEffectAction = new KillPlayersAction(Match, Actor, lost, DeathType.LostFiefs);
                ((OrtusAction)SideEffectAction).GUID = GUID + "_a";
                SideEffectAction.PerformAction();
                SideEffectAction.HasPerformedAction = true;
            }
        }

        static public Boolean CanPerformAction(IMatch match, IParentAction parentAction)
        {
            if (match.CurrentTurn().CurrentTurnState != TurnState.JoustCleanUp)
                return false;
            return true;
        }

        /// <summary>
        /// This returns at most one action, acted by the parent's actor.
        /// </summary>
        static public List<IOrtusAction> PossibleActions(IMatch match, IParentAction parentAction)
        {
            var actions = new List<IOrtusAction>();
            if (CanPerformAction(match, parentAction))
                actions.Add(new JoustCleanUpAction(match, parentAction.Actor, parentAction));
            return actions;
        }
    }
}
