/*
 * Turns game actions into animation and sound. A single dispatcher takes any action, chains its
 * side-effect action so it renders afterwards, stores the match and the actor's and Vikings'
 * behaviours in fields, and then calls the overload for the action's concrete type. Most overloads
 * build timed or untimed steps that call player, deck, camera, centre-area and audio objects, and
 * hand those steps with the completion callback to the animation manager; a few just call the
 * callback. Clean-up manifests share one renderer, which maps each card's origin and destination
 * to a remove or add call.
 */
using DarkTonic.MasterAudio;
using CymeMex.Models.v1;
using CymeMex.Utilities;
using CymeMex.Utilities.Shared;
using System;
using UnityEngine;

/// <summary>
/// Handles playing out of the animations associated with each action.
/// </summary>
public partial class ActionRenderer
{
    /// <summary>
    /// The single shared renderer. Because the field is volatile, a thread that reads it outside
    /// the lock in Instance sees a fully published reference rather than a stale null; the lock
    /// still decides which thread constructs it.
    /// </summary>
    private static volatile ActionRenderer instance;
    static object syncRoot = new object(); // Used to lock instance during instance creation
    /// <summary>
    /// The current match, overwritten from action.Match on every dispatch. Typed overloads read it
    /// for the shared army, battle and joust decks, the player list and the Vikings player.
    /// Delegates that use it read the field when they run, so they see whatever the latest dispatch
    /// stored.
    /// </summary>
    private IMatch match;
    /// <summary>
    /// Set to GameBehavior.Instance on every dispatch. It is used for the centre card area, the
    /// army, battle and joust deck displays, target flashes and braid highlights.
    /// </summary>
    private GameBehavior gameBehavior;
    /// <summary>
    /// The acting player's behaviour, assigned only when the actor is not the Vikings player; a
    /// Vikings dispatch leaves the earlier value in place. Every hand, fief, tower and army-leader
    /// move by the actor goes through it, so those overloads act on the player stored by the most
    /// recent non-Vikings dispatch.
    /// </summary>
    private PlayerBehavior actorBehavior;
    /// <summary>
    /// The Vikings player's behaviour after either dispatcher branch: the actor's own behaviour
    /// when the actor is the Vikings, otherwise the one mapped from match.VikingsPlayer. Bead,
    /// Vikings hand and token animations go through it.
    /// </summary>
    private VikingBehavior vikingBehavior;

    /// <summary>
    /// Private, so Instance is the only way to get an object and there is one shared set of cached
    /// fields.
    /// </summary>
    private ActionRenderer()
    {
    }

    /// <summary>
    /// Builds the renderer lazily on first use with double-checked locking; later reads return the
    /// same object without taking the lock.
    /// </summary>
    public static ActionRenderer Instance
    {
        get
        {
            // Less expensive check before instance creation
            if (instance == null)
            {
                // Double-check that instance is still null after lock is acquired to avoid unnecessary synchronization methods
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new ActionRenderer();
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Entry point for rendering any action. It validates the action, wraps the callback so that a
    /// side-effect action renders afterwards, refreshes the cached match and behaviour fields, and
    /// then casts to the concrete type so that overload resolution picks the typed RenderAction.
    /// The typed overload receives the possibly wrapped callback and either queues it as its
    /// sequence's completion or calls it directly.
    /// </summary>
    public void RenderAction(IOrtusAction action, Action callback)
    {
        // Checked before any field is touched, so a null action leaves the cached fields as the
        // previous dispatch left them.
        if (action == null)
        {
            throw new ArgumentNullException("action", "Unable to render a null action...");
        }

        // Side effects render after the main action: the main overload receives a callback that
        // starts a new dispatch for the side effect, and only that dispatch's completion reaches
        // the original callback. The recursive dispatch wraps its callback in the same way, so a
        // chain A, B, C renders in that order before the caller's callback runs.
        if (action.SideEffectAction != null)
        {
            // The original callback goes into its own local before callback is reassigned. If the
            // lambda captured callback itself, it would read newCallback when it ran and dispatch
            // the side effect over and over.
            Action originalCallback = callback;
            Action newCallback = () => RenderAction(action.SideEffectAction, originalCallback);
            callback = newCallback;
        }

        // These fields are replaced on every dispatch, including the recursive one for a side
        // effect, so the side effect's overload sees its own actor's behaviours.
        match = action.Match;
        gameBehavior = GameBehavior.Instance;
        // A Vikings action refreshes only vikingBehavior; actorBehavior is left as it was.
        if (action.Actor.IsVikingPlayer)
        {
            // The mapper returns the scene behaviour paired with a model object. The explicit cast
            // throws InvalidCastException if the mapped object is of a different type.
            vikingBehavior = (VikingBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
        }
        else
        {
            actorBehavior = (PlayerBehavior) ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
            // For a non-Vikings actor the Vikings behaviour is still cached, because the attack,
            // emissary and bead renderers animate Vikings beads and tokens while another player
            // acts.
            vikingBehavior = (VikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(match.VikingsPlayer);
        }

        // Each branch casts so that the compiler binds the call to the typed overload; passing the
        // IOrtusAction unchanged would bind back to this method and recurse without end. The
        // checks run top to bottom, so a type that derives from an earlier listed type goes to the
        // earlier overload. The tutorial and no-draw variants are told apart inside the banquet
        // and end-turn overloads.
        if (action is AbbotRevealAction)
        {
            RenderAction((AbbotRevealAction)action, callback);
        }
        else if (action is AddPropertyAction)
        {
            RenderAction((AddPropertyAction)action, callback);
        }
        else if (action is AttackAction)
        {
            RenderAction((AttackAction)action, callback);
        }
        else if (action is BanquetAction)
        {
            RenderAction((BanquetAction)action, callback);
        }
        else if (action is BecomeKingAction)
        {
            RenderAction((BecomeKingAction)action, callback);
        }
        else if (action is BuildFiefAction)
        {
            RenderAction((BuildFiefAction)action, callback);
        }
        else if (action is CoronatePrinceAction)
        {
            RenderAction((CoronatePrinceAction)action, callback);
        }
        else if (action is CreateTowersAction)
        {
            RenderAction((CreateTowersAction)action, callback);
        }
        else if (action is EndTurnAction)
        {
            RenderAction((EndTurnAction)action, callback);
        }
        else if (action is EndVikingTurnAction)
        {
            RenderAction((EndVikingTurnAction)action, callback);
        }
        else if (action is ForcedCancelAttackAction)
        {
            RenderAction((ForcedCancelAttackAction)action, callback);
        }
        else if (action is ForfeitDeclarationAction)
        {
            RenderAction((ForfeitDeclarationAction)action, callback);
        }
        else if (action is InstallLordAction)
        {
            RenderAction((InstallLordAction)action, callback);
        }
        else if (action is IntrigueAction)
        {
            RenderAction((IntrigueAction)action, callback);
        }
        else if (action is JoustParentAction)
        {
            RenderAction((JoustParentAction)action, callback);
        }
        else if (action is KillPlayersAction)
        {
            RenderAction((KillPlayersAction)action, callback);
        }
        else if (action is PlaceMercenaryAction)
        {
            RenderAction((PlaceMercenaryAction)action, callback);
        }
        else if (action is PlayBannerAction)
        {
            RenderAction((PlayBannerAction)action, callback);
        }
        else if (action is PlayerForfeitAction)
        {
            RenderAction((PlayerForfeitAction)action, callback);
        }
        else if (action is ReplaceLordAction)
        {
            RenderAction((ReplaceLordAction)action, callback);
        }
        else if (action is SendEmissaryAction)
        {
            RenderAction((SendEmissaryAction)action, callback);
        }
        else if (action is SlotArmyAction)
        {
            RenderAction((SlotArmyAction)action, callback);
        }
        else if (action is TrainTroopsAction)
        {
            RenderAction((TrainTroopsAction)action, callback);
        }
        else if (action is TreacheryAction)
        {
            RenderAction((TreacheryAction)action, callback);
        }
        else if (action is VikingDrawCardsAction)
        {
            RenderAction((VikingDrawCardsAction)action, callback);
        }
        else if (action is VikingDrawPlayerTokenAction)
        {
            RenderAction((VikingDrawPlayerTokenAction)action, callback);
        }
        else if (action is VikingRemoveBeadAction)
        {
            RenderAction((VikingRemoveBeadAction)action, callback);
        }
        else if (action is SetUpGameAction)
        {
            RenderAction((SetUpGameAction)action, callback);
        }
        else if (action is MulliganAction)
        {
            RenderAction((MulliganAction)action, callback);
        }
        else if (action is ChurchDecidesAction)
        {
            RenderAction((ChurchDecidesAction)action, callback);
        }
        else if (action is CounterAction)
        {
            RenderAction((CounterAction)action, callback);
        }
        else if (action is DrawBattleCardAction)
        {
            RenderAction((DrawBattleCardAction)action, callback);
        }
        else if (action is IntrigueFiefChooseStolenCardsAction)
        {
            RenderAction((IntrigueFiefChooseStolenCardsAction)action, callback);
        }
        else if (action is JoustCleanUpAction)
        {
            RenderAction((JoustCleanUpAction)action, callback);
        }
        else if (action is JoustDrawPokerCardsAction)
        {
            RenderAction((JoustDrawPokerCardsAction)action, callback);
        }
        else if (action is JoustEntryAction)
        {
            RenderAction((JoustEntryAction)action, callback);
        }
        else if (action is JoustOptOutAction)
        {
            RenderAction((JoustOptOutAction)action, callback);
        }
        else if (action is JoustSelectAnteAction)
        {
            RenderAction((JoustSelectAnteAction)action, callback);
        }
        else if (action is MilitaryDamageAssignmentAction)
        {
            RenderAction((MilitaryDamageAssignmentAction)action, callback);
        }
        else if (action is MilitaryForceSelectionAction)
        {
            RenderAction((MilitaryForceSelectionAction)action, callback);
        }
        else if (action is MilitaryRansomAction)
        {
            RenderAction((MilitaryRansomAction)action, callback);
        }
        else if (action is PlayVassalAsPoliticsAction)
        {
            RenderAction((PlayVassalAsPoliticsAction)action, callback);
        }
        else if (action is ResignMilitaryBattleAction)
        {
            RenderAction((ResignMilitaryBattleAction)action, callback);
        }
        else if (action is ResignPoliticsBattleAction)
        {
            RenderAction((ResignPoliticsBattleAction)action, callback);
        }
        else if (action is SpoilsAddFiefAction)
        {
            RenderAction((SpoilsAddFiefAction)action, callback);
        }
        else if (action is SpoilsAddPropertyAction)
        {
            RenderAction((SpoilsAddPropertyAction)action, callback);
        }
        else if (action is SpoilsDiscardCardsAction)
        {
            // This is the last check. An action whose type matches none of the branches queues
            // nothing, and its callback is never called.
            RenderAction((SpoilsDiscardCardsAction)action, callback);
        }
    }
    /// <summary>
    /// Shows every card in the target player's hand and then puts them back. Step starts and
    /// lengths here are fractions of the sequence total; the joust renderer builds them by dividing
    /// seconds by its total. With the 5-second total the cards leave the hand over 0.75 s and
    /// return from 0.85 × 5 = 4.25 s.
    /// </summary>
    public void RenderAction(AbbotRevealAction action, Action callback)
    {
        CameraBehavior cameraBehavior = CameraBehavior.Instance;
        // A copy of the hand taken before any step runs, so every step moves the same set of cards
        // even if the model's hand changes while the sequence plays.
        var cards = new System.Collections.Generic.List<ICard>(action.TargetPlayer.Hand);
        // Resolved as the interface, so the same code works for any player behaviour the mapper
        // returns.
        IPlayerBehavior targetPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.TargetPlayer);
        UserInteractionBehaviour userInteractionBehaviour = UserInteractionBehaviour.Instance;

        // When the revealed hand belongs to the player whose view the screen shows, the cards go
        // to the centre of the table; for anyone else they are held up in front of the camera.
        if (action.TargetPlayer.Equals(userInteractionBehaviour.PlayerWithPerspective))
        {
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(5.0f, callback, new AnimationAction[] {
                new AnimationAction(0, 0.15f, delegate (float duration) {
                    targetPlayerBehavior.RemoveCardsFromHand(cards, duration);
                }),
                new AnimationAction(0, 0.15f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),
                new AnimationAction(0, 0.15f, delegate (float duration) {
                    gameBehavior.DisplayCardsInCenter(cards, duration);
                }),
                new AnimationAction(0, 0.15f, delegate (float duration) {
                    // Turns the camera to the perspective player while the cards are displayed;
                    // the step at 0.85 turns it back to the actor as they return.
                    CameraBehavior.Instance.UpdateCamera(CameraBehavior.Instance.PlayerWithPerspective);
                }),
                new AnimationAction(0.85f, 0.15f, delegate (float duration) {
                    gameBehavior.RemoveAllDisplayedCardsInCenter(duration);
                }),
                new AnimationAction(0.85f, 0.15f, delegate (float duration) {
                    targetPlayerBehavior.AddCardsToHand(cards, duration);
                }),
                new AnimationAction(0.85f, 0.15f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),
                new AnimationAction(0.85f, 0.15f, delegate (float duration) {
                    CameraBehavior.Instance.UpdateCamera(action.Actor);
                }),
            });
        }
        else
        {
            // Same in-and-out timing as the branch above, but the camera behaviour displays the
            // cards and the camera does not move.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(5.0f, callback, new AnimationAction[] {
                new AnimationAction(0, 0.15f, delegate (float duration) {
                    targetPlayerBehavior.RemoveCardsFromHand(cards, duration);
                }),
                new AnimationAction(0, 0.15f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),
                new AnimationAction(0, 0.15f, delegate (float duration) {
                    // Every camera AddCards call in this file passes false as the last argument;
                    // the deck additions in the coronation and mulligan renderers pass true.
                    cameraBehavior.AddCards(cards, duration, false);
                }),
                new AnimationAction(0.85f, 0.15f, delegate (float duration) {
                    cameraBehavior.RemoveAllCards(duration);
                }),
                new AnimationAction(0.85f, 0.15f, delegate (float duration) {
                    targetPlayerBehavior.AddCardsToHand(cards, duration);
                }),
                new AnimationAction(0.85f, 0.15f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),
            });
        }
    }

    /// <summary>
    /// Puts the trigger card into the target fief. If the action also trained armies, the shared
    /// army deck is shown at the centre and the new armies are dealt into the actor's army hand.
    /// </summary>
    public void RenderAction(AddPropertyAction action, Action callback)
    {
        // With no armies, this is a one-second sequence in which the card leaves the hand and
        // lands in the fief together, for every viewer.
        if (action.TrainedArmies.Count == 0)
        {
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
                new AnimationAction(0, 1.0f, delegate(float duration) {
                    actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                }),
                new AnimationAction(0, 1.0f, delegate(float duration) {
                    actorBehavior.AddPropertyCardToFief(action.TargetFief, action.TriggerCard, duration);
                }),
                new AnimationAction(0, 1.0f, delegate(float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),
            });
        }
        else
        {
            UserInteractionBehaviour userInteractionBehaviour = UserInteractionBehaviour.Instance;
            // The shared army deck's behaviour, looked up once so that every dealing step uses the
            // same object.
            IDeckBehavior deckBehavior = (IDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(match.SharedArmyDeck);
            // Only the perspective player sees the dealt armies held up to the camera; others see
            // them go straight to the army hand, so that branch is one second shorter.
            if (action.Actor.Equals(userInteractionBehaviour.PlayerWithPerspective))
            {
                CameraBehavior cameraBehavior = CameraBehavior.Instance;
                // Times on this 4-second branch: card to fief 0 to 1 s, deck shown 1.0 to 1.5 s,
                // armies dealt to the camera 1.5 to 2.0 s, armies moved into the army hand 3.0 to
                // 3.5 s, deck hidden 3.5 to 4.0 s.
                AnimationActionManagerBehavior.Instance.AddTimedActionSequence(4.0f, callback, new AnimationAction[] {
                    new AnimationAction(0, 0.25f, delegate(float duration) {
                        actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                    }),
                    new AnimationAction(0, 0.25f, delegate(float duration) {
                        actorBehavior.AddPropertyCardToFief(action.TargetFief, action.TriggerCard, duration);
                    }),
                    new AnimationAction(0, 0.25f, delegate(float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),

                    new AnimationAction(0.25f, 0.125f, delegate (float duration) {
                        gameBehavior.ShowArmyDeckAtCenter(action.Actor, duration);
                    }),
                    new AnimationAction(0.5f - 0.125f, 0.125f, delegate(float duration) {
                        // Dealing starts at 0.5 − 0.125 = 0.375. That is exactly where the deck
                        // reveal (0.25 + 0.125) ends, so the cards leave a deck that is already in
                        // place.
                        deckBehavior.WillDealCards(action.TrainedArmies);
                    }),
                    new AnimationAction(0.5f - 0.125f, 0.125f, delegate(float duration) {
                        deckBehavior.RemoveCards(action.TrainedArmies, duration);
                    }),
                    new AnimationAction(0.5f - 0.125f, 0.125f, delegate (float duration) {
                        cameraBehavior.AddCards(action.TrainedArmies, duration, false);
                    }),
                    new AnimationAction(0.5f - 0.125f, 0.125f, delegate (float duration) {
                        // new Vector3() is the world origin. Sounds for the shared decks and the
                        // centre play there, not at a player's seat.
                        MasterAudio.PlaySound3DAtVector3("cardSlide", new Vector3());
                    }),
                    new AnimationAction(0.75f, 0.125f, delegate (float duration) {
                        cameraBehavior.RemoveAllCards(duration);
                    }),
                    new AnimationAction(0.75f, 0.125f, delegate (float duration) {
                        actorBehavior.AddArmiesToHand(action.TrainedArmies, duration);
                    }),
                    new AnimationAction(0.75f, 0.125f, delegate(float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),

                    new AnimationAction(0.875f, 0.125f, delegate(float duration) {
                        gameBehavior.HideArmyDeckAtCenter(action.Actor, duration);
                    }),
                });
            }
            else
            {
                // Times on the 3-second branch for other viewers: card to fief 0 to 1 s, deck
                // shown about 1.0 to 1.5 s, armies from deck straight to the army hand about 1.5
                // to 2.5 s, deck hidden about 2.5 to 3.0 s.
                AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3.0f, callback, new AnimationAction[] {
                    new AnimationAction(0, 0.33f, delegate(float duration) {
                        actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                    }),
                    new AnimationAction(0, 0.33f, delegate(float duration) {
                        actorBehavior.AddPropertyCardToFief(action.TargetFief, action.TriggerCard, duration);
                    }),
                    new AnimationAction(0, 0.33f, delegate(float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),

                    new AnimationAction(0.333f, 0.167f, delegate (float duration) {
                        gameBehavior.ShowArmyDeckAtCenter(action.Actor, duration);
                    }),

                    new AnimationAction(0.5f, 0, delegate(float duration) {
                        // A zero-length step whose only job is to call WillDealCards at 1.5 s, the
                        // same start as the removal step.
                        deckBehavior.WillDealCards(action.TrainedArmies);
                    }),

                    new AnimationAction(0.5f, 0.33f, delegate(float duration) {
                        deckBehavior.RemoveCards(action.TrainedArmies, duration);
                    }),
                    new AnimationAction(0.5f, 0.33f, delegate (float duration) {
                            MasterAudio.PlaySound3DAtVector3("cardSlide", new Vector3());
                    }),
                    new AnimationAction(0.5f, 0.33f, delegate (float duration) {
                        actorBehavior.AddArmiesToHand(action.TrainedArmies, duration);
                    }),

                    new AnimationAction(0.833f, 0.167f, delegate(float duration) {
                        gameBehavior.HideArmyDeckAtCenter(action.Actor, duration);
                    }),
                });
            }
        }
    }

    /// <summary>
    /// Shows the attack's targets and a braid highlight from attacker to target. If the attack adds
    /// a white bead, the Vikings get one, with a grab sound at the start and a landing sound near
    /// the end of the one-second sequence.
    /// </summary>
    public void RenderAction(AttackAction action, Action callback)
    {
        if (action.AddsWhiteBead)
        {
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
                new AnimationAction(0, 0, delegate(float duration)
                {
                    // Zero-length steps play one-shot sounds. The step at 0.99 below plays the
                    // second sound just before the one-second sequence ends.
                    MasterAudio.PlaySound3DAtVector3("vikingTokenGrab", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
                }),
                new AnimationAction(0, 1.0f, delegate (float duration) {
                    gameBehavior.ShowTargetsForAction(action, duration);
                }),
                new AnimationAction(0, 1.0f, delegate (float duration) {
                    gameBehavior.CenterBraidBehavior.ShowHighlight(action.Actor, action.TargetPlayer);
                }),
                new AnimationAction(0, 1.0f, delegate (float duration) {
                    vikingBehavior.AddWhiteBead(duration);
                }),
                new AnimationAction(0, 1.0f, delegate (float duration) {
                    CameraBehavior.Instance.UpdateCamera(CameraBehavior.Instance.PlayerWithPerspective);
                }),
                new AnimationAction(0.99f, 0, delegate(float duration)
                {
                    MasterAudio.PlaySound3DAtVector3("vikingToken", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
                }),
            });
        }
        else
        {
            // With no bead, only the target display, the braid highlight and the camera move run,
            // each across the whole second.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
                new AnimationAction(0, 1.0f, delegate (float duration) {
                    gameBehavior.ShowTargetsForAction(action, duration);
                }),
                new AnimationAction(0, 1.0f, delegate (float duration) {
                    gameBehavior.CenterBraidBehavior.ShowHighlight(action.Actor, action.TargetPlayer);
                }),
                new AnimationAction(0, 1.0f, delegate (float duration) {
                    CameraBehavior.Instance.UpdateCamera(CameraBehavior.Instance.PlayerWithPerspective);
                }),
            });
        }
    }

    /// <summary>
    /// Plays the trigger card to the centre and then discards it. If the banquet drew cards, they
    /// move from the source deck into the actor's hand. Only the perspective player sees the drawn
    /// cards at the camera, and tutorial banquets also label each drawn card with its type.
    /// </summary>
    public void RenderAction(BanquetAction action, Action callback)
    {
        // Cast to the concrete finite deck behaviour; the explicit cast throws if the source deck
        // maps to another type.
        FiniteDeckBehavior finiteDeckBehavior = (FiniteDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.SourceDeck);
        if (action.DrawnCards.Count > 0)
        {
            UserInteractionBehaviour userInteractionBehaviour = UserInteractionBehaviour.Instance;
            // Called while the steps are being built, not inside a step, so the deck is readied
            // and the drawn cards are on top before the sequence starts; the removal step takes
            // them from there.
            finiteDeckBehavior.WillDealCards(action.DrawnCards);
            finiteDeckBehavior.BringCardsToTop(action.DrawnCards);
            // Same perspective split as the other draw renderers: the local viewer sees the drawn
            // cards at the camera for about a second before they go to the hand.
            if (action.Actor.Equals(userInteractionBehaviour.PlayerWithPerspective))
            {
                CameraBehavior cameraBehavior = CameraBehavior.Instance;
                System.Collections.Generic.List<AnimationAction> animationActions = new System.Collections.Generic.List<AnimationAction>();

                // The list is built in pieces so that the tutorial label steps can be added
                // between the draw steps and the return-to-hand steps.
                System.Collections.Generic.List<AnimationAction> innerAnimationActions = new System.Collections.Generic.List<AnimationAction>() {
                    new AnimationAction(0, 0.33f, delegate(float duration) {
                        actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                    }),
                    new AnimationAction(0, 0.33f, delegate(float duration) {
                        gameBehavior.PlayCardFromHandToCenter(action.Actor, action.TriggerCard, duration);
                    }),
                    new AnimationAction(0, 0.33f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
                    }),

                    new AnimationAction(0.33f - 0.165f, 0.165f, delegate(float duration) {
                        // Drawing starts at 0.33 − 0.165 = 0.165 of 3 s, about 0.5 s, halfway
                        // through the trigger card's one-second move to the centre. The cards
                        // reach the camera at about 1.0 s.
                        finiteDeckBehavior.RemoveCards(action.DrawnCards, duration);
                    }),
                    new AnimationAction(0.33f - 0.165f, 0.165f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardSlide", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),
                    new AnimationAction(0.33f - 0.165f, 0.165f, delegate (float duration) {
                        cameraBehavior.AddCards(action.DrawnCards, duration, false);
                    }),
                };
                animationActions.AddRange(innerAnimationActions);
                // Tutorial banquets add label steps at 0.33 (about 1.0 s, when the drawn cards
                // reach the camera) and at 0.505 (about 1.5 s).
                if (action is TutorialBanquetAction)
                {
                    // Card behaviours are looked up at build time and captured by both label
                    // steps, so the fade-out works on the same objects the fade-in labelled.
                    System.Collections.Generic.List<CardBehavior> cardBehaviors = new System.Collections.Generic.List<CardBehavior>();

                    for (int i = 0; i < action.DrawnCards.Count; i++)
                    {
                        cardBehaviors.Add(ModelBehaviorMapper.Instance.GetBehaviorForModel(action.DrawnCards[i]) as CardBehavior);
                    }

                    animationActions.Add(new AnimationAction(0.33f, 0, delegate (float duration)
                    {
                        foreach (CardBehavior cardBehavior in cardBehaviors)
                        {
                            // The label is added under the card, which is how the fade-out step
                            // finds it again with GetComponentInChildren.
                            CardLabelBehavior cardLabel = cardBehavior.AddChildBehaviorWithResourceName<CardLabelBehavior>("Prefabs/Tutorial/CardLabel");
                            cardLabel.SetUp(CymeMex.Utilities.Shared.StringValues.GetStringForCardType(cardBehavior.CardModel.Type));
                            cardLabel.FadeIn();
                        }
                    }));

                    animationActions.Add(new AnimationAction(0.505f, 0, delegate (float duration)
                    {
                        foreach (CardBehavior cardBehavior in cardBehaviors)
                        {
                            cardBehavior.GetComponentInChildren<CardLabelBehavior>().FadeOut();
                        }
                    }));
                }

                // Second half: the camera display is cleared and the cards move into the hand from
                // 0.67 (about 2.0 s) for 0.5 s, while the trigger card goes to the discard over
                // the last second.
                innerAnimationActions = new System.Collections.Generic.List<AnimationAction>() {
                    new AnimationAction(0.67f, 0.165f, delegate(float duration) {
                        cameraBehavior.RemoveAllCards(duration);
                    }),
                    new AnimationAction(0.67f, 0.165f, delegate(float duration) {
                        actorBehavior.AddCardsToHand(action.DrawnCards, duration);
                    }),
                    new AnimationAction(0.67f, 0.165f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),

                    new AnimationAction(0.67f, 0.33f, delegate(float duration) {
                        actorBehavior.AddCardsToDiscard(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                    }),
                    new AnimationAction(0.67f, 0.33f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),
                };
                animationActions.AddRange(innerAnimationActions);

                // The perspective branch runs for 3 seconds in total.
                AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3.0f, callback, animationActions.ToArray());
            }
            else
            {
                // Other viewers get 2.5 s: card to centre 0 to 0.75 s, drawn cards straight from
                // deck to hand 0.75 to 1.75 s, trigger card discarded 1.75 to 2.5 s.
                AnimationActionManagerBehavior.Instance.AddTimedActionSequence(2.5f, callback, new AnimationAction[] {
                    new AnimationAction(0, 0.3f, delegate(float duration) {
                        actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                    }),
                    new AnimationAction(0, 0.3f, delegate(float duration) {
                        gameBehavior.PlayCardFromHandToCenter(action.Actor, action.TriggerCard, duration);
                    }),
                    new AnimationAction(0, 0.3f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
                    }),

                    new AnimationAction(0.3f, 0.4f, delegate(float duration) {
                        finiteDeckBehavior.RemoveCards(action.DrawnCards, duration);
                    }),
                    new AnimationAction(0.3f, 0.4f, delegate(float duration) {
                        actorBehavior.AddCardsToHand(action.DrawnCards, duration);
                    }),
                    new AnimationAction(0.3f, 0.4f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardSlide", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),

                    new AnimationAction(0.7f, 0.3f, delegate(float duration) {
                        actorBehavior.AddCardsToDiscard(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                    }),
                    new AnimationAction(0.7f, 0.3f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),
                });
            }
        }
        else
        {
            // Nothing drawn: card to centre 0 to 0.8 s, a pause, then card discarded 1.2 to 2.0 s
            // of the 2-second total.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(2.0f, callback, new AnimationAction[] {
                new AnimationAction(0, 0.4f, delegate(float duration) {
                    actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                }),
                new AnimationAction(0, 0.4f, delegate(float duration) {
                    gameBehavior.PlayCardFromHandToCenter(action.Actor, action.TriggerCard, duration);
                }),
                new AnimationAction(0, 0.4f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
                }),

                new AnimationAction(0.6f, 0.4f, delegate(float duration) {
                    actorBehavior.AddCardsToDiscard(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
                }),
                new AnimationAction(0.6f, 0.4f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),
            });
        }
    }

    /// <summary>
    /// Creates the new army leader for the actor and fills it with its anchor card, then moves
    /// discarded banners to their owners' discards and donated army cards from their owners into
    /// the leader. The first group spans 0 to 1 s and the banner and army moves 1 to 2 s of the
    /// 2-second sequence.
    /// </summary>
    public void RenderAction(BecomeKingAction action, Action callback)
    {
        // The anchor card's behaviour is created before any step, so AddArmyLeader and
        // AddCardToArmyLeader have an object to move.
        CardBehavior createdArmyLeaderCardBehavior = (CardBehavior)actorBehavior.AddCardBehaviorForCard(action.CreatedArmyLeader.Anchor);
        // Places the anchor at y = 20 over the world origin, so it animates in from that point.
        createdArmyLeaderCardBehavior.transform.position = new Vector3(0, 20, 0);

        System.Collections.Generic.List<AnimationAction> animationActionList = new System.Collections.Generic.List<AnimationAction>();

        animationActionList.Add(new AnimationAction(0, 0.5f, delegate (float duration)
        {
            MasterAudio.PlaySound3DAtVector3("kingFanfare", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
        }));

        animationActionList.Add(new AnimationAction(0, 0.5f, delegate (float duration)
        {
            actorBehavior.AddArmyLeader(action.CreatedArmyLeader, duration);
        }));

        animationActionList.Add(new AnimationAction(0, 0.5f, delegate (float duration)
        {
            MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
        }));


        animationActionList.Add(new AnimationAction(0, 0.5f, delegate (float duration)
        {
            actorBehavior.AddCardToArmyLeader(action.CreatedArmyLeader, action.CreatedArmyLeader.Anchor, duration);
        }));

        // Banners can belong to different players, so each banner's owner is found from the
        // banner's deck, and the banner is animated through that owner's behaviour.
        foreach (ICard banner in action.DiscardedBanners)
        {
            IPlayer bannerOwner = action.Match.PlayerWithDeck(banner.Deck);
            IPlayerBehavior bannerOwnerPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(bannerOwner);

            // Declared inside the loop, so each group of delegates captures its own one-card list
            // and moves its own banner.
            var bannerList = new System.Collections.Generic.List<ICard>() { banner };

            animationActionList.Add(new AnimationAction(0.5f, 0.5f, delegate (float duration)
            {
                bannerOwnerPlayerBehavior.RemoveBanners(bannerList, duration);
            }));

            animationActionList.Add(new AnimationAction(0.5f, 0.5f, delegate (float duration)
            {
                bannerOwnerPlayerBehavior.AddCardsToDiscard(bannerList, duration);
            }));

            animationActionList.Add(new AnimationAction(0.5f, 0.5f, delegate (float duration)
            {
                MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }));
        }

        // Each entry pairs a donating player with the army card that player gave. All donations
        // move in parallel during the second half.
        foreach (var kvp in action.DonatedArmyCards)
        {
            IPlayer armyOwner = kvp.Key;
            ICard armyCard = kvp.Value;
            IPlayerBehavior armyOwnerPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(armyOwner);
            
            // armyCard is a per-iteration local, so each step moves its own card into the leader
            // while that card leaves its owner's army hand.
            animationActionList.Add(new AnimationAction(0.5f, 0.5f, delegate (float duration)
            {
                actorBehavior.AddCardToArmyLeader(action.CreatedArmyLeader, armyCard, duration);
            }));

            animationActionList.Add(new AnimationAction(0.5f, 0.5f, delegate (float duration)
            {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }));

            animationActionList.Add(new AnimationAction(0.5f, 0.5f, delegate (float duration)
            {
                armyOwnerPlayerBehavior.RemoveArmiesFromHand(new System.Collections.Generic.List<ICard>() { armyCard }, duration);
            }));
        }
        
        // A step that spans a 0.5 share lasts 1 s on this 2-second total.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(2.0f, callback, animationActionList.ToArray());
    }

    /// <summary>
    /// The trigger card leaves the hand while a new fief appears and takes the card as its anchor,
    /// all over one second.
    /// </summary>
    public void RenderAction(BuildFiefAction action, Action callback)
    {
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddFief(action.ResultingFief, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddAnchorCardToFief(action.ResultingFief, action.TriggerCard, duration);
            }),
        });
    }

    /// <summary>
    /// Plays the trigger card, takes the prince lord card out of its fief and discards both, then
    /// turns the whole discard pile over onto the actor's deck and shuffles it. It uses the untimed
    /// sequence form, in which each step carries one float, or none, instead of start and length
    /// fractions.
    /// </summary>
    public void RenderAction(CoronatePrinceAction action, Action callback)
    {
        // The float for the shuffle step: ShuffleDeckTime for the cards left in the deck, plus 0.2
        // s (1.0 × 0.2).
        float shuffleDelay = FiniteDeckBehavior.ShuffleDeckTime(action.Actor.Deck.NumberOfCardsRemaining()) + (1.0f * 0.2f);

        FiniteDeckBehavior playerDeckBehavior = actorBehavior.PlayerDeckBehavior;

        DiscardPileCollectionBehavior discardPileBehavior = actorBehavior.DiscardPileBehavior;
        // The discard pile's transform is saved now, so the last step can put the pile back after
        // it has been flipped and moved onto the deck.
        OrtusTransform originalDiscardTransform = discardPileBehavior.OrtusTransform();
        // A snapshot of the discard pile taken at build time. The two steps below append the
        // prince and trigger cards when they run, so when the deck step reads the list it holds
        // the old pile plus both new cards.
        var discardCards = new System.Collections.Generic.List<ICard>(discardPileBehavior.AllCards);

        // The steps depend on this order: discard the cards, add them to the list, flip the pile,
        // move it onto the deck, merge it into the deck, shuffle, and only then return the pile to
        // its saved place.
        AnimationActionManagerBehavior.Instance.AddActionSequence(callback, new UntimedAnimationAction[] {
            new UntimedAnimationAction(1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
                gameBehavior.PlayCardFromHandToCenter(action.Actor, action.TriggerCard, duration);
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),

            new UntimedAnimationAction(delegate(float duration) {
                actorBehavior.RemoveLordCardFromFief(action.TargetFief, action.PrinceCard, duration);
            }),

            new UntimedAnimationAction(1.0f, delegate(float duration) {
                actorBehavior.AddCardsToDiscard(new System.Collections.Generic.List<ICard>() { action.TriggerCard, action.PrinceCard }, duration);
            }),

            new UntimedAnimationAction(delegate(float duration) {
                discardCards.Add(action.PrinceCard);
            }),
            new UntimedAnimationAction(delegate(float duration) {
                discardCards.Add(action.TriggerCard);
            }),

            new UntimedAnimationAction(0.1f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),

            new UntimedAnimationAction(delegate(float duration) {
                discardPileBehavior.SetBothFacesEnabled();
            }),

            new UntimedAnimationAction(0.5f, delegate(float duration) {
                // Rotates the pile 180 degrees about its local z axis in place. The next step
                // moves it to the deck's position with the same flip applied to the deck's
                // rotation.
                discardPileBehavior.SetLocalPositionAndRotation(discardPileBehavior.transform.localPosition, discardPileBehavior.transform.localRotation * Quaternion.Euler(0, 0, 180), duration);
            }),
            new UntimedAnimationAction(0.5f, delegate(float duration) {
                discardPileBehavior.SetLocalPositionAndRotation(playerDeckBehavior.transform.localPosition, playerDeckBehavior.transform.localRotation * Quaternion.Euler(0, 0, 180), duration);
            }),

            new UntimedAnimationAction(delegate (float duration) {
                playerDeckBehavior.AddCards(discardCards, duration, true);
            }),
            new UntimedAnimationAction(delegate (float duration) {
                discardPileBehavior.RemoveCards(discardCards, duration);
            }),
            new UntimedAnimationAction(shuffleDelay, delegate(float duration) {
                playerDeckBehavior.ShuffleDeck(duration, true);
            }),

            new UntimedAnimationAction(delegate(float duration) {
                // Restores the pile's own saved transform, not the deck's, so the emptied discard
                // pile returns to its seat.
                discardPileBehavior.SetLocalPositionAndRotation(originalDiscardTransform, duration);

            })
        });
    }

    /// <summary>
    /// Moves the created tower cards from hand to towers and turns the camera to the actor. Each
    /// step has length 1.0 on a 0.5-second total, so every step fills the whole half second.
    /// </summary>
    public void RenderAction(CreateTowersAction action, Action callback)
    {
        var cards =  new System.Collections.Generic.List<ICard>(action.TowersCreated);

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.5f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(cards, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddCardsToTowers(cards, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                CameraBehavior.Instance.UpdateCamera(action.Actor);
            }),
        });
    }

    /// <summary>
    /// Draws the actor's end-of-turn card from the source deck into the hand, then hands over to
    /// the follow camera transition, which calls the callback. The no-draw variant and a null drawn
    /// card both call the callback at once with no animation.
    /// </summary>
    public void RenderAction(EndTurnAction action, Action callback)
    {
        // Checked before anything is looked up, so a no-draw end of turn does nothing else.
        if (action is EndTurnNoDrawAction)
        {
            callback();
            return;
        }
        IDeckBehavior deckBehavior = (IDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.SourceDeck);
        CameraBehavior cameraBehavior = CameraBehavior.Instance;

        if (action.DrawnCard != null)
        {
            UserInteractionBehaviour userInteractionBehaviour = UserInteractionBehaviour.Instance;
            float nextTurnPreviewTime;
            float clearPerspectiveDelay;
            float turnPerspectiveDelay;

            var cards = new System.Collections.Generic.List<ICard>() { action.DrawnCard };
            // Brings the drawn card to the top of the deck before any step exists, so the removal
            // step takes it off the top.
            deckBehavior.BringCardsToTop(cards);

            var innerAnimationActionList = new System.Collections.Generic.List<AnimationAction>();
            // Three zero-length steps at the start take the card off the deck, point the camera at
            // the actor and play the slide sound.
            innerAnimationActionList.Add(new AnimationAction(0, 0, delegate (float duration)
            {
                deckBehavior.RemoveCards(cards, duration);
            }));

            innerAnimationActionList.Add(new AnimationAction(0, 0, delegate (float duration)
            {
                CameraBehavior.Instance.UpdateCamera(action.Actor);
            }));

            innerAnimationActionList.Add(new AnimationAction(0, 0, delegate (float duration)
            {
                MasterAudio.PlaySound3DAtVector3("cardSlide", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }));


            // This is the same list object, not a copy. Later assignments to
            // innerAnimationActionList only rebind that variable, and every AddRange below grows
            // the list that animationActionList still refers to.
            var animationActionList = innerAnimationActionList;

            // Only the perspective player sees the drawn card held up to the camera; everyone else
            // sees it go straight to the actor's hand.
            if (action.Actor.Equals(userInteractionBehaviour.PlayerWithPerspective))
            {
                // The tutorial variant makes the total 0.75 s longer for the card label and shifts
                // the fractions by 0.058, so the card's time in motion stays about the same: 0.25
                // × 2.5 = 0.625 s normally, 0.192 × 3.25 ≈ 0.624 s in the tutorial.
                if (action is TutorialEndTurnAction)
                {
                    clearPerspectiveDelay = 0.75f + 0.058f;
                    turnPerspectiveDelay = 0.25f - 0.058f;

                    nextTurnPreviewTime = 2.5f + 0.75f;
                }
                else
                {
                    // Normal timing on 2.5 s: card to the camera 0 to 0.625 s, held, then cleared
                    // and moved to the hand from 1.875 s to 2.5 s.
                    clearPerspectiveDelay = 0.75f;
                    turnPerspectiveDelay = 0.25f;

                    nextTurnPreviewTime = 2.5f;
                }

                // turnPerspectiveDelay is both the length of the move to the camera and, below,
                // the length of the clear and of the move to the hand.
                innerAnimationActionList = new System.Collections.Generic.List<AnimationAction>() {
                    new AnimationAction(0, turnPerspectiveDelay, delegate(float duration) {
                            cameraBehavior.AddCards(cards, duration, false);
                    }),
                };
                animationActionList.AddRange(innerAnimationActionList);

                if (action is TutorialEndTurnAction)
                {
                    // Looked up once and captured by both label steps.
                    CardBehavior cardBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(action.DrawnCard) as CardBehavior;

                    // The label fades in at 0.192 × 3.25 ≈ 0.62 s, when the card reaches the
                    // camera. It fades out at 0.654 × 3.25 ≈ 2.13 s, shortly before the card
                    // leaves at 0.808 × 3.25 ≈ 2.63 s.
                    animationActionList.Add(new AnimationAction(0.192f, 0, delegate (float duration)
                    {
                        CardLabelBehavior cardLabel = cardBehavior.AddChildBehaviorWithResourceName<CardLabelBehavior>("Prefabs/Tutorial/CardLabel");
                        cardLabel.SetUp(CymeMex.Utilities.Shared.StringValues.GetStringForCardType(action.DrawnCard.Type));
                        cardLabel.FadeIn();
                    }));

                    animationActionList.Add(new AnimationAction(0.654f, 0, delegate (float duration)
                    {
                        cardBehavior.GetComponentInChildren<CardLabelBehavior>().FadeOut();
                    }));
                }

                innerAnimationActionList = new System.Collections.Generic.List<AnimationAction>() {
                    new AnimationAction(clearPerspectiveDelay, turnPerspectiveDelay, delegate(float duration) {
                        cameraBehavior.RemoveAllCards(duration);
                    }),

                    new AnimationAction(clearPerspectiveDelay, turnPerspectiveDelay, delegate(float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),
                };
                animationActionList.AddRange(innerAnimationActionList);
            }
            else
            {
                // Other viewers: start 0 and length 1.0 on a 0.7-second total, so the card moves
                // from deck to hand across the whole 0.7 s.
                clearPerspectiveDelay = 0;
                turnPerspectiveDelay = 1.0f;

                nextTurnPreviewTime = 0.7f;
            }

            // Shared final step: adds the card to the hand from clearPerspectiveDelay for
            // turnPerspectiveDelay. For the perspective player this matches the camera clear; for
            // others it spans the whole sequence.
            innerAnimationActionList = new System.Collections.Generic.List<AnimationAction>() {

                new AnimationAction(clearPerspectiveDelay, turnPerspectiveDelay, delegate(float duration) {
                    actorBehavior.AddCardsToHand(cards, duration);
                }),
            };
            animationActionList.AddRange(innerAnimationActionList);

            // Called after the steps are built but before the sequence is queued, so the deck is
            // readied before the first removal step runs.
            deckBehavior.WillDealCards(cards);
            
            // The completion does not go straight to callback. It first runs
            // FollowCameraTransition for the actor with advance true, which can queue another
            // camera sequence before callback is reached.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(nextTurnPreviewTime, delegate () {
                FollowCameraTransition(action.Actor, true, callback);
            }, animationActionList.ToArray());
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// Ends the Vikings turn: marks the turn as no longer local, then runs the follow camera
    /// transition, which calls the callback.
    /// </summary>
    public void RenderAction(EndVikingTurnAction action, Action callback)
    {
        // Set before the camera transition starts, so the flag is already false when callback
        // runs.
        MatchControllerBehavior.Instance.IsLocalTurn = false;
        FollowCameraTransition(action.Actor, true, callback);
    }

    /// <summary>
    /// Plays the intrigue card into the centre and highlights the braid between actor and target. A
    /// last step highlights what is being inspected, chosen by action type: the target's army hand,
    /// the property cards of a fief, or a mercenary leader.
    /// </summary>
    public void RenderAction(IntrigueAction action, Action callback)
    {
        IPlayerBehavior targetPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.TargetPlayer);

        // Built before the array so it can be added as the last element. The politics target is
        // cast to a fief or an army leader to match the type.
        AnimationAction finalAnimationAction = null;
        if (action.Type == ActionType.IntrigueArmy)
        {
            finalAnimationAction = new AnimationAction(0, 1.0f, delegate (float duration)
            {
                targetPlayerBehavior.HighlightArmyHand(duration);
            });
        }
        else if (action.Type == ActionType.IntrigueFief)
        {
            finalAnimationAction = new AnimationAction(0, 1.0f, delegate (float duration)
            {
                targetPlayerBehavior.HighlightPropertyCardsAsWhole((IFief)action.PoliticsTarget, duration);
            });
        }
        else if (action.Type == ActionType.IntrigueMercenary)
        {
            finalAnimationAction = new AnimationAction(0, 1.0f, delegate (float duration)
            {
                targetPlayerBehavior.HighlightArmyLeader((IArmyLeader)action.PoliticsTarget, duration);
            });
        }

        // All steps start at 0 and span the whole second, so card, braid, camera and target
        // highlight animate together.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                gameBehavior.CenterBraidBehavior.ShowHighlight(action.Actor, action.TargetPlayer);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                gameBehavior.AddCardToCenter(action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
            }),
            new AnimationAction(0, 1.0f, delegate (float duration) {
                CameraBehavior.Instance.UpdateCamera(CameraBehavior.Instance.PlayerWithPerspective);
            }),
            finalAnimationAction,
        });
    }

    /// <summary>
    /// Takes down the targets shown by the cancelled attack. The parent is cast to the attack
    /// interface, so this overload expects an attack as its parent. The step spans 1.0 of a
    /// 0.01-second total, so the targets are hidden almost at once.
    /// </summary>
    public void RenderAction(ForcedCancelAttackAction action, Action callback)
    {
        IAttackAction attackAction = (IAttackAction)action.ParentAction;
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.01f, callback, new AnimationAction[] {
            new AnimationAction(0, 1, delegate (float duration) { gameBehavior.HideTargetsForAction(attackAction, duration); }),
        });
    }

    /// <summary>
    /// Nothing is animated; the callback runs synchronously, before this method returns.
    /// </summary>
    public void RenderAction(ForfeitDeclarationAction action, Action callback)
    {
        callback();
    }

    /// <summary>
    /// The trigger card moves from hand into the target fief as its lord, over one second.
    /// </summary>
    public void RenderAction(InstallLordAction action, Action callback)
    {
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddLordCardToFief(action.TargetFief, action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
        });
    }

    /// <summary>
    /// Plays the joust card to the centre over the first 0.75 s of 1.5 s while turning the camera
    /// to the perspective player, then refreshes the joust banner area over the last 0.75 s.
    /// </summary>
    public void RenderAction(JoustParentAction action, Action callback)
    {
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.5f, callback, new AnimationAction[] {
            new AnimationAction(0, 0.5f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 0.5f, delegate(float duration) {
                gameBehavior.PlayCardFromHandToCenter(action.Actor, action.TriggerCard, duration);
            }),
            new AnimationAction(0, 0.5f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
            }),
            new AnimationAction(0, 0.5f, delegate (float duration) {
                CameraBehavior.Instance.UpdateCamera(CameraBehavior.Instance.PlayerWithPerspective);
            }),
            new AnimationAction(0.5f, 0.5f, delegate(float duration) {
                gameBehavior.RefreshJoustBannerArea(duration);
            }),
        });
    }
    /// <summary>
    /// Renders the manifest that removes killed players. What follows it depends on three cases:
    /// the current turn's main player died, the actor is not the player who should hold the view,
    /// or the actor is that player.
    /// </summary>
    public void RenderAction(KillPlayersAction action, Action callback)
    {
        // If the player whose turn it is was killed, the manifest renders inside a one-second
        // step, and the follow camera transition runs after that second.
        if (action.Manifest.KilledPlayers().Contains(match.CurrentTurn().MainPlayer))
        {
            System.Collections.Generic.List<AnimationAction> animationActions = new System.Collections.Generic.List<AnimationAction>();
            animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration) {
                // Passed null as completion, so the manifest's own sequence calls nothing; the
                // outer sequence's completion carries the callback.
                RenderCleanUpManifestWithCompletionBlock(action.Manifest, null);
            }));
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, delegate () {
                    FollowCameraTransition(action.Actor, true, callback);
                },
                animationActions.ToArray());
        } else if (action.Actor != MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective())
        {
            // != on interface-typed operands compares references. When the actor is not the player
            // who should hold the view, the camera transition runs after the manifest; otherwise
            // the manifest's completion is the callback itself.
            RenderCleanUpManifestWithCompletionBlock(action.Manifest, delegate () {
                    FollowCameraTransition(action.Actor, true, callback);
                }
            );
        }
        else
        {
            RenderCleanUpManifestWithCompletionBlock(action.Manifest, callback);
        }
    }
    /// <summary>
    /// The trigger card leaves the hand while a new army leader appears and takes the card, all
    /// over one second.
    /// </summary>
    public void RenderAction(PlaceMercenaryAction action, Action callback)
    {
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddArmyLeader(action.ArmyLeader, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddCardToArmyLeader(action.ArmyLeader, action.TriggerCard, duration);
            }),
        });
    }

    /// <summary>
    /// The trigger card moves from hand to the actor's banners over one second.
    /// </summary>
    public void RenderAction(PlayBannerAction action, Action callback)
    {
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddBannerCards(new System.Collections.Generic.List<ICard>(){action.TriggerCard}, duration);
            }),
        });
    }

    /// <summary>
    /// Shows a forfeit as a local chat notice to everyone except the player who should hold the
    /// view, then calls the callback at once.
    /// </summary>
    public void RenderAction(PlayerForfeitAction action, Action callback)
    {
        if (action.Actor != MatchControllerBehavior.Instance.GetPlayerWhoShouldHavePerspective())
        {
            ChatMessageModel chatMessage = ChatMessageModel.CreateForfeitMessage(action.Actor);
            InGameChatNotificationPanelBehavior.Instance.ShowLocalChatMessage(chatMessage);
        }
            // Outside the if, so the callback runs whether or not the notice was shown.
            callback();
    }

    /// <summary>
    /// A one-second swap, all in parallel: the trigger card leaves the hand, the replaced lord
    /// leaves the fief for the discard, and the trigger card becomes the fief's new lord.
    /// </summary>
    public void RenderAction(ReplaceLordAction action, Action callback)
    {
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveLordCardFromFief(action.TargetFief, action.ReplacedLordCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddCardsToDiscard(new System.Collections.Generic.List<ICard>() { action.ReplacedLordCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddLordCardToFief(action.TargetFief, action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
        });
    }

    /// <summary>
    /// The trigger card goes to the Vikings' discard. A black bead is removed if any remain
    /// unmoved, and tokens for the actor are added to the Vikings. The camera returns to the actor
    /// at the end of the 4-second sequence.
    /// </summary>
    public void RenderAction(SendEmissaryAction action, Action callback)
    {
        ICard discardedCard = action.TriggerCard;
        var cards = new System.Collections.Generic.List<ICard>() { discardedCard };

        IPlayer player = action.Actor;
        // Looked up from the match rather than taken from the vikingBehavior field. For a
        // non-Vikings actor both refer to the Vikings player's behaviour; the bead sounds below
        // use the field.
        VikingBehavior vikingPlayerBehavior = (VikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(match.VikingsPlayer);

        var animationActions = new System.Collections.Generic.List<AnimationAction>();

        animationActions.Add(new AnimationAction(0, 0.25f, delegate (float duration)
        {
            actorBehavior.RemoveCardsFromHand(cards, duration);
        }));

        animationActions.Add(new AnimationAction(0, 0.25f, delegate (float duration)
        {
            vikingPlayerBehavior.AddCardsToDiscard(cards, duration);
        }));

        animationActions.Add(new AnimationAction(0, 0.25f, delegate (float duration)
        {
            MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
        }));


        animationActions.Add(new AnimationAction(0, 0.25f, delegate (float duration)
        {
            CameraBehavior.Instance.UpdateCamera(CameraBehavior.Instance.PlayerWithPerspective);
        }));

        // Read at build time: the bead steps are added only if the Vikings had unmoved black beads
        // when the action was rendered. The bead is removed from 1.0 to 1.8 s, with a grab sound
        // at 1.0 s and a drop sound at 1.8 s.
        if (vikingPlayerBehavior.UnmovedBeadsBehavior.BlackBeadsCount != 0)
        {
            animationActions.Add(new AnimationAction(0.25f, 0, delegate (float duration)
            {
                MasterAudio.PlaySound3DAtVector3("vikingTokenGrab", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
            }));

            animationActions.Add(new AnimationAction(0.25f, 0.2f, delegate (float duration)
            {
                vikingPlayerBehavior.RemoveBlackBead(duration);
            }));

            animationActions.Add(new AnimationAction(0.45f, 0, delegate (float duration)
            {
                MasterAudio.PlaySound3DAtVector3("vikingToken", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
            }));
        }

        // Tokens are added from 1 s to the end at 4 s, overlapping the bead removal.
        animationActions.Add(new AnimationAction(0.25f, 0.75f, delegate (float duration)
        {
            // numberOfTokensToAdd from the action sets how many tokens appear for the actor.
            vikingPlayerBehavior.AddPlayerTokensForPlayer(action.numberOfTokensToAdd, 
                        player, duration);
        }));

        animationActions.Add(new AnimationAction(1.0f, 0, delegate (float duration)
        {
            CameraBehavior.Instance.UpdateCamera(action.Actor);
        }));

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(4f, callback, animationActions.ToArray());

    }

    /// <summary>
    /// The army card leaves the army hand and joins the target leader over one second.
    /// </summary>
    public void RenderAction(SlotArmyAction action, Action callback)
    {
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveArmiesFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddCardToArmyLeader(action.TargetArmyLeader, action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            })
        });
    }

    /// <summary>
    /// Deals the trained armies from the shared army deck. The perspective player sees them at the
    /// camera; everyone else sees them go straight to the army hand.
    /// </summary>
    public void RenderAction(TrainTroopsAction action, Action callback)
    {
        UserInteractionBehaviour userInteractionBehaviour = UserInteractionBehaviour.Instance;
        IDeckBehavior deckBehavior = (IDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(match.SharedArmyDeck);
        if (action.Actor.Equals(userInteractionBehaviour.PlayerWithPerspective))
        {
            CameraBehavior cameraBehavior = CameraBehavior.Instance;
            // Timing on 3 s: deck shown 0 to 0.5 s, armies dealt to the camera 0.5 to 1.0 s, held,
            // moved to the army hand 2.0 to 2.5 s, deck hidden 2.5 to 3.0 s.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3.0f, callback, new AnimationAction[] {
                new AnimationAction(0, 0.167f, delegate(float duration) {
                    gameBehavior.ShowArmyDeckAtCenter(action.Actor, duration);
                }),
                new AnimationAction(0.167f, 0, delegate(float duration) {
                    // A zero-length step whose only job is to call WillDealCards at 0.5 s, the
                    // same start as the removal step.
                    deckBehavior.WillDealCards(action.TrainedArmies);
                }),
                new AnimationAction(0.167f, 0.167f, delegate(float duration) {
                    deckBehavior.RemoveCards(action.TrainedArmies, duration);
                }),
                new AnimationAction(0.167f, 0.167f, delegate (float duration) {
                    cameraBehavior.AddCards(action.TrainedArmies, duration, false);
                }),
                new AnimationAction(0.167f, 0.167f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardSlide", new Vector3());
                }),
                new AnimationAction(0.666f, 0.166f, delegate(float duration) {
                    cameraBehavior.RemoveAllCards(duration);
                }),
                new AnimationAction(0.666f, 0.166f, delegate(float duration) {
                    actorBehavior.AddArmiesToHand(action.TrainedArmies, duration);
                }),
                new AnimationAction(0.666f, 0.166f, delegate(float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),

                new AnimationAction(0.833f, 0.167f, delegate (float duration) {
                    gameBehavior.HideArmyDeckAtCenter(action.Actor, duration);
                }),
            });
        }
        else
        {
            // Timing on 2 s: deck shown 0 to 0.5 s, armies moved from deck to army hand 0.5 to 1.5
            // s, deck hidden 1.5 to 2.0 s.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(2.0f, callback, new AnimationAction[] {
                new AnimationAction(0, 0.25f, delegate(float duration) {
                    gameBehavior.ShowArmyDeckAtCenter(action.Actor, duration);
                }),
                new AnimationAction(0.25f, 0, delegate(float duration) {
                    deckBehavior.WillDealCards(action.TrainedArmies);
                }),
                new AnimationAction(0.25f, 0.5f, delegate(float duration) {
                    deckBehavior.RemoveCards(action.TrainedArmies, duration);
                }),
                new AnimationAction(0.25f, 0.5f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardSlide", new Vector3());
                }),
                new AnimationAction(0.25f, 0.5f, delegate (float duration) {
                    actorBehavior.AddArmiesToHand(action.TrainedArmies, duration);
                }),

                new AnimationAction(0.75f, 0.25f, delegate(float duration) {
                    gameBehavior.HideArmyDeckAtCenter(action.Actor, duration);
                })
            });
        }
    }

    /// <summary>
    /// Same shape as the intrigue renderer: card to the centre, braid highlight and camera move,
    /// plus a final highlight chosen by type. The options are a fief's lord outlined in red, a
    /// mercenary leader, or the target's whole hand.
    /// </summary>
    public void RenderAction(TreacheryAction action, Action callback)
    {
        IPlayerBehavior targetPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.TargetPlayer);

        AnimationAction finalAnimationAction = null;
        if (action.Type == ActionType.TreacheryLord)
        {
            finalAnimationAction = new AnimationAction(0, 1.0f, delegate (float duration)
            {
                // Red outlines from treachery are cleared elsewhere:
                // HideTargetOfResignPoliticsAction clears the lord's, and the counter and vassal
                // renderers clear a card that answers hand treachery.
                targetPlayerBehavior.HighlightLordInFief((CymeMex.Models.v1.IFief)action.PoliticsTarget, duration, OrtusColors.CardRed, CardIndicatorType.None);
            });
        }
        else if (action.Type == ActionType.TreacheryMercenary)
        {
            finalAnimationAction = new AnimationAction(0, 1.0f, delegate (float duration)
            {
                targetPlayerBehavior.HighlightArmyLeader((IArmyLeader)action.PoliticsTarget, duration);
            });
        }
        else if (action.Type == ActionType.TreacheryPlayer)
        {
            finalAnimationAction = new AnimationAction(0, 1.0f, delegate (float duration)
            {
                targetPlayerBehavior.HighlightPlayerHand(duration);
            });
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                gameBehavior.CenterBraidBehavior.ShowHighlight(action.Actor, action.TargetPlayer);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                gameBehavior.AddCardToCenter(action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());}),
            new AnimationAction(0, 1.0f, delegate (float duration) {
                CameraBehavior.Instance.UpdateCamera(CameraBehavior.Instance.PlayerWithPerspective);
            }),
            finalAnimationAction,
        });
    }

    /// <summary>
    /// Deals Vikings army cards. The total is 0.5 s per card, so 3 cards take 1.5 s, and both steps
    /// span all of it.
    /// </summary>
    public void RenderAction(VikingDrawCardsAction action, Action callback)
    {
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(.5f * action.cardsToDraw.Count, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                vikingBehavior.AddArmiesToHandFromDeck(action.cardsToDraw, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                vikingBehavior.DealArmyCardsFromDeck(action.cardsToDraw, duration);
            }),
        });
    }

    public void RenderAction(VikingDrawPlayerTokenAction action, Action callback)
    {
        // A 5-second sequence with a single step across it, which draws a token for the given
        // controller.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(5, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate (float duration)
            {
                vikingBehavior.DrawPlayerTokenForPlayer(action.vikingsController, duration);
            }),
        });
    }

    /// <summary>
    /// Animates the Vikings losing beads: one white or black bead over 0.8 s, or, when every bead
    /// is gone, all beads destroyed with arrival sounds.
    /// </summary>
    public void RenderAction(VikingRemoveBeadAction action, Action callback)
    {
        var animationActions = new System.Collections.Generic.List<AnimationAction>();
        // The default total for a single bead; only the animated last-bead case makes it longer.
        float totalRenderDuration = 0.8f;
        if (action.AllBeadsRemoved)
        {
            // With ShouldAnimateLastBead on a 1.8-second total, the last black bead leaves from 0
            // to about 0.79 s, the arrival sounds play at about 1.01 s, and bead destruction
            // starts at the same time.
            if (action.ShouldAnimateLastBead)
            {
                animationActions.Add(new AnimationAction(0, 0, delegate (float duration)
                {
                    MasterAudio.PlaySound3DAtVector3("vikingTokenGrab", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
                }));

                animationActions.Add(new AnimationAction(0, 0.44f, delegate (float duration)
                {
                    vikingBehavior.RemoveBlackBead(duration);
                }));

                animationActions.Add(new AnimationAction(0.44f, 0, delegate (float duration)
                {
                    MasterAudio.PlaySound3DAtVector3("vikingToken", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
                }));

                animationActions.Add(new AnimationAction(0.56f, 0, delegate (float duration)
                {
                    MasterAudio.PlaySound3DAtVector3("vikingArrival", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
                }));

				animationActions.Add(new AnimationAction(0.56f, 0, delegate (float duration)
				{
					MasterAudio.PlaySound3DAtVector3("tableSlideShort", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
				}));

                animationActions.Add(new AnimationAction(0.56f, 1.0f, delegate (float duration) {
                    vikingBehavior.DestroyAllBeads(duration);
                }));

                totalRenderDuration = 1.8f;
            }
            else
            {
                // Without the last-bead animation, the arrival sounds play at once and the beads
                // are destroyed across the 0.8 s.
                animationActions.Add(new AnimationAction(0, 0, delegate (float duration)
                {
                    MasterAudio.PlaySound3DAtVector3("vikingArrival", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
                }));

				animationActions.Add(new AnimationAction(0, 0, delegate (float duration)
				{
					MasterAudio.PlaySound3DAtVector3("tableSlideShort", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
				}));

                animationActions.Add(new AnimationAction(0, 1.0f, delegate(float duration) {
                    vikingBehavior.DestroyAllBeads(duration);
                }));
            }
        }
        else if (action.RemovedWhiteBead)
        {
            // White-bead removal: grab sound at 0, removal across the 0.8 s, drop sound at 0.99 of
            // it.
            animationActions.Add(new AnimationAction(0, 0, delegate (float duration)
            {
                MasterAudio.PlaySound3DAtVector3("vikingTokenGrab", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
            }));

            animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration)
            {
                vikingBehavior.RemoveWhiteBead(duration);
            }));

            animationActions.Add(new AnimationAction(0.99f, 0, delegate(float duration)
            {
                MasterAudio.PlaySound3DAtVector3("vikingToken", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
            }));
        }
        else
        {
            // Otherwise one black bead goes, with the same sound timing as the white bead.
            animationActions.Add(new AnimationAction(0, 0, delegate (float duration)
            {
                MasterAudio.PlaySound3DAtVector3("vikingTokenGrab", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
            }));

            animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration)
            {
                vikingBehavior.RemoveBlackBead(duration);
            }));

            animationActions.Add(new AnimationAction(0.99f, 0, delegate(float duration)
            {
                MasterAudio.PlaySound3DAtVector3("vikingToken", CameraBehavior.Instance.OrtusTransformForPlayer(vikingBehavior.PlayerModel).Position);
            }));
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalRenderDuration, callback, animationActions.ToArray());
    }

    /// <summary>
    /// Builds the opening of a match as one untimed sequence. The Vikings bag comes to the centre
    /// and gets a token for every player in random order, then a token is drawn for the first
    /// listed player and the table is reset. Palaces go into first fiefs, towers are shown under
    /// tournament rules, and starting hands are dealt: to the hand for others, to the mulligan
    /// display for the perspective player.
    /// </summary>
    public void RenderAction(SetUpGameAction action, Action callback)
    {
        var animationActions = new System.Collections.Generic.List<UntimedAnimationAction>();
        // The count is read once; each loop below runs over indexes 0 to playerCount − 1 of
        // match.Players.
        int playerCount = match.Players.Count;

        // Create an array of players and randomly insert them into the bag
        var playerArray = new System.Collections.Generic.List<IPlayer>();
        // The copy lets PopRandom take players out without touching match.Players.
        playerArray.AddRange(match.Players);

        // A local that shadows the vikingBehavior field; every step below uses this one.
        VikingBehavior vikingBehavior = (ModelBehaviorMapper.Instance.GetBehaviorForModel(match.VikingsPlayer) as VikingBehavior);

        animationActions.Add(new UntimedAnimationAction(1.0f, delegate (float duration) {
            vikingBehavior.RepositionVikingsBagToCenter(duration);
        }));

        animationActions.Add(new UntimedAnimationAction(0.5f, delegate (float duration) {
            // The camera zoom is given a fixed 1 rather than the step's duration.
            CameraBehavior.Instance.AdjustCameraFocus(CameraZoomMode.AngleCenterZoom, 1, false);
        }));

        for (int i = 0; i < playerCount; i++)
        {
            // Each iteration removes a random player from the copy, so each player gets exactly
            // one token and the order can differ between runs.
            var player = playerArray.PopRandom();
            // The first token dropped into the bag uses a different sound from the rest.
            string beadSound = i == 0 ? "vikingBeadEmpty" : "vikingBead";
            // player and beadSound are declared in the loop body, so each step captures its own
            // values.
            animationActions.Add(new UntimedAnimationAction(0.6f, delegate (float duration) {
                // Each token is given 0.4 s more than the step's duration.
                vikingBehavior.BagBehavior.AddInitialTokenForPlayer(player, 0.4f + duration, beadSound);
            }));
        }

        // An empty step with a float of 0.6 and nothing to run, used as a gap before the draw.
        animationActions.Add(new UntimedAnimationAction(0.6f, delegate (float duration) {
        }));

        animationActions.Add(new UntimedAnimationAction(2.0f, delegate (float duration) {
            // Draws for match.Players[0], the first player in the match list, not for anyone
            // chosen by the random fill above, and flashes that player's centre target area.
            vikingBehavior.BagBehavior.DrawPlayerTokenForPlayer(match.Players[0], duration);
            gameBehavior.FlashCenterTargetAreaBehavior(match.Players[0], duration);
        }));

        // One step puts the army deck, beads and bag back in place, pulls the camera to the player
        // fiefs and plays the table slide.
        animationActions.Add(new UntimedAnimationAction(1.25f, delegate(float duration) {
            vikingBehavior.RepositionArmyDeck(duration);
            vikingBehavior.RepositionVikingBeads(duration);
            vikingBehavior.RepositionVikingsBag(duration);
            CameraBehavior.Instance.AdjustCameraFocus(CameraZoomMode.PlayerFiefs, duration, false);
            MasterAudio.PlaySound3DAtVector3("tableSlide", new Vector3());
        }));

        for (int i = 0; i < playerCount; i++)
        {
            var player = match.Players.Get(i);
            // One 0.4 step per player, each moving that player's deck into place over 0.8 s.
            animationActions.Add(new UntimedAnimationAction(0.4f, delegate(float duration) {
                PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
                playerBehavior.RepositionDeck(0.8f);
            }));
        }



        for (int i = 0; i < playerCount; i++)
        {
            var player = match.Players.Get(i);

            animationActions.Add(new UntimedAnimationAction(0.4f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(player).Position);
                PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
                // Finds the palace card in the player's deck display, brings it to the top and
                // removes it there instantly (duration 0), then adds it to the player's first fief
                // over 0.8 s.
                ICard palaceCard = playerBehavior.PlayerDeckBehavior.AllCards.FirstCardOfType(CardType.Palace);
                playerBehavior.PlayerDeckBehavior.BringCardsToTop(new System.Collections.Generic.List<ICard>() { palaceCard });
                playerBehavior.PlayerDeckBehavior.RemoveCard(palaceCard, 0);

                // The palace goes to player.Fiefs[0], so the list must hold at least one fief when
                // this step runs.
                FiefBehavior palaceFiefBehavior = ModelBehaviorMapper.Instance.GetBehaviorForModel(player.Fiefs[0]) as FiefBehavior;
                palaceFiefBehavior.AddCard(palaceCard, 0.8f, true);
            }));
        }

        // Tournament rules add a tower step per player: 0.8 for the perspective player and 0.4 for
        // others. The perspective player also sees the towers shown, held for 1.0 and hidden.
        if (match.IsTournamentRules)
        {
            for (int i = 0; i < playerCount; i++)
            {
                var player = match.Players.Get(i);
                // == on interface-typed operands compares references.
                bool localPlayer = player == UserInteractionBehaviour.Instance.PlayerWithPerspective;
                // Looked up outside the steps because the tower steps below share it.
                PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
                animationActions.Add(new UntimedAnimationAction(localPlayer ? 0.8f : 0.4f, delegate (float duration)
                {
                    playerBehavior.RepositionPlayerTowers(0.8f);
                }));

                if (localPlayer)
                {
                    animationActions.AddRange(new UntimedAnimationAction[] {
                        new UntimedAnimationAction(0.4f, delegate (float duration) {
                            playerBehavior.ShowTowers(0.4f);
                        }),
                        new UntimedAnimationAction(1.0f, delegate (float duration) {
                        }),
                        new UntimedAnimationAction(delegate (float duration) {
                            playerBehavior.HideTowers(0.4f);
                        }),
                    });
                }
            }
        }

        // An empty 0.4 step separating the table set-up from the deal.
        animationActions.Add(new UntimedAnimationAction(0.4f, delegate (float duration) {
            }
        ));

        // Holds each player's starting hand, in dealing order.
        System.Collections.Generic.Dictionary<IPlayer, System.Collections.Generic.List<ICard>> drawnCardsGrid = action.DrawnCards;
        for (int i = 0; i < playerCount; i++)
        {
            var player = match.Players.Get(i);
            // Indexing the dictionary throws KeyNotFoundException when a player has no entry, so
            // DrawnCards must hold a hand for every player in the match.
            var hand = drawnCardsGrid[player];
            IPlayerBehavior playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            IDeckBehavior deckBehavior = (IDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player.Deck);

            // Other players get each card dealt straight into their hand; the perspective player
            // gets them in the mulligan display, where they can be swapped.
            if (player != UserInteractionBehaviour.Instance.PlayerWithPerspective)
            {
                for (int j = 0; j < hand.Count; j++)
                {
                    var card = hand[j];
                    // Four steps per card: bring it to the top, take it off the deck, play the
                    // slide sound, then add it to the hand with the float below.
                    animationActions.AddRange(new UntimedAnimationAction[] {
                        new UntimedAnimationAction(delegate(float duration) {
                            deckBehavior.BringCardsToTop(new System.Collections.Generic.List<ICard>() { card });
                        }),
                        new UntimedAnimationAction(delegate(float duration) {
                            deckBehavior.RemoveCards(new System.Collections.Generic.List<ICard>() { card }, duration);
                        }),
                        new UntimedAnimationAction(delegate (float duration) {
                            MasterAudio.PlaySound3DAtVector3("cardSlide", CameraBehavior.Instance.OrtusTransformForPlayer(player).Position);
                        }),
                        new UntimedAnimationAction(0.2f + (0.02f * (ModelConstants.NUM_STARTING_CARDS - 1 - j)), delegate(float duration) {
                            // The step's float is 0.2 + 0.02 × (NUM_STARTING_CARDS − 1 − j): the
                            // last card dealt gets 0.2, and each earlier card gets 0.02 more.
                            playerBehavior.AddCardsToHand(new System.Collections.Generic.List<ICard>() { card }, duration);
                        })});
                }
            }
            else
            {
                for (int j = 0; j < hand.Count; j++)
                {
                    var card = hand[j];
                    animationActions.AddRange(new UntimedAnimationAction[] {
                        new UntimedAnimationAction(delegate(float duration) {
                            deckBehavior.BringCardsToTop(new System.Collections.Generic.List<ICard>() { card });
                        }),
                        new UntimedAnimationAction(delegate(float duration) {
                            deckBehavior.RemoveCards(new System.Collections.Generic.List<ICard>() { card }, duration);
                        }),
                        new UntimedAnimationAction(delegate (float duration) {
                            MasterAudio.PlaySound3DAtVector3("cardSlide", CameraBehavior.Instance.OrtusTransformForPlayer(player).Position);
                        }),
                        new UntimedAnimationAction(0.25f + (0.04f * (ModelConstants.NUM_STARTING_CARDS - 1 - j)), delegate(float duration) {
                            // The same pattern with 0.25 and 0.04 for the mulligan display: the
                            // last card gets 0.25, each earlier one 0.04 more.
                            CameraBehavior.Instance.AddMulliganCard(card, duration);
                        }),
                    });
                }
            }

        }

        // Queued as an untimed sequence, with the callback as its completion.
        AnimationActionManagerBehavior.Instance.AddActionSequence(callback, animationActions.ToArray());
    }

    /// <summary>
    /// Renders a mulligan. If cards were swapped, the old hand goes back into the deck, the deck is
    /// shuffled and new cards are dealt: through the camera's mulligan display for the perspective
    /// player, into the hand for others. If nothing was swapped, the perspective player's kept
    /// cards move from the display into the hand, and for others the callback runs at once.
    /// </summary>
    public void RenderAction(MulliganAction action, Action callback)
    {
        // Uses Equals rather than ==, so the player model's own equality decides.
        bool localPlayerRedrawing = action.Actor.Equals(UserInteractionBehaviour.Instance.PlayerWithPerspective);
        if (localPlayerRedrawing)
        {
            // Hidden straight away, before any animation is queued.
            MulliganUIBehavior.Instance.HideSelectionUI();
        }
        
        if (action.userSwappedCards)
        {
            var innerAnimationActionList = new System.Collections.Generic.List<UntimedAnimationAction>();
            var newHandCards = action.DrawnCards;
            // The shuffle time is based on the full finite deck size, not on the deck's current
            // count.
            var shuffleDelay = FiniteDeckBehavior.ShuffleDeckTime(ModelConstants.NUM_CARDS_IN_FINITE_DECK);

            FiniteDeckBehavior playerDeckBehavior = actorBehavior.PlayerDeckBehavior;
            // Local copies of the cached field, captured by the delegates, so the steps keep using
            // this actor even if a later dispatch replaces actorBehavior before they run.
            PlayerBehavior actualActorBehavior = actorBehavior;
            if (localPlayerRedrawing)
            {
                // The cards in the camera's mulligan holder, copied at build time, are the old
                // hand to send back.
                var handCards = new System.Collections.Generic.List<ICard>(CameraBehavior.Instance.mulliganCardHolder.AllCards);
                DiscardPileCollectionBehavior discardPileBehavior = actualActorBehavior.DiscardPileBehavior;
                OrtusTransform originalDiscardTransform = discardPileBehavior.OrtusTransform();

                // Old-hand steps, in order: clear the display instantly and send the cards to the
                // discard, flip the discard pile, move it onto the deck, merge it, shuffle, then
                // restore the pile's saved transform. This is the same pile flip as in the
                // coronation renderer.
                innerAnimationActionList.AddRange(new UntimedAnimationAction[] {
                    new UntimedAnimationAction(1.0f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                        CameraBehavior.Instance.RemoveMulliganCards(0);
                        actualActorBehavior.AddCardsToDiscard(handCards, duration);
                    }),
                    new UntimedAnimationAction(0.1f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),

                    new UntimedAnimationAction(delegate(float duration) {
                        discardPileBehavior.SetBothFacesEnabled();
                    }),

                    new UntimedAnimationAction(0.5f, delegate(float duration) {
                        discardPileBehavior.SetLocalPositionAndRotation(discardPileBehavior.transform.localPosition, discardPileBehavior.transform.localRotation * Quaternion.Euler(0, 0, 180), duration);
                    }),
                    new UntimedAnimationAction(0.5f, delegate(float duration) {
                        discardPileBehavior.SetLocalPositionAndRotation(playerDeckBehavior.transform.localPosition, playerDeckBehavior.transform.localRotation * Quaternion.Euler(0, 0, 180), duration);
                    }),

                    new UntimedAnimationAction(delegate (float duration) {
                        playerDeckBehavior.AddCards(handCards, duration, true);
                    }),
                    new UntimedAnimationAction(delegate (float duration) {
                            discardPileBehavior.RemoveCards(handCards, duration);
                    }),
                    new UntimedAnimationAction(shuffleDelay, delegate(float duration) {
                        playerDeckBehavior.ShuffleDeck(duration, false);
                    }),

                    new UntimedAnimationAction(delegate(float duration) {
                        discardPileBehavior.SetLocalPositionAndRotation(originalDiscardTransform, duration);
                    })
                });

                int j = 0;
                foreach (var newCard in newHandCards)
                {
                    // Each new card is brought to the top, removed from the deck and added to the
                    // mulligan display, with the same 0.25 + 0.04 × (NUM_STARTING_CARDS − 1 − j)
                    // floats as the opening deal; j counts the cards in hand order.
                    innerAnimationActionList.AddRange(new UntimedAnimationAction[] {
                        new UntimedAnimationAction(delegate(float duration) {
                            playerDeckBehavior.BringCardsToTop(new System.Collections.Generic.List<ICard>() { newCard });
                        }),
                        new UntimedAnimationAction(delegate(float duration) {
                            playerDeckBehavior.RemoveCards(new System.Collections.Generic.List<ICard>() { newCard }, duration);
                        }),
                        new UntimedAnimationAction(delegate (float duration) {
                            MasterAudio.PlaySound3DAtVector3("cardSlide", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                        }),
                        new UntimedAnimationAction(0.25f + (0.04f * (ModelConstants.NUM_STARTING_CARDS - 1 - j)), delegate(float duration) {
                            CameraBehavior.Instance.AddMulliganCard(newCard, duration);
                        }),
                    });
                    j++;
                }

                // An empty 1.0 step placed between the deal and the final step, which moves all
                // new cards into the hand.
                innerAnimationActionList.AddRange(new UntimedAnimationAction[] {
                    new UntimedAnimationAction(1.0f, delegate (float duration) {
                    }),
                    new UntimedAnimationAction(1.0f, delegate (float duration) {
                        actualActorBehavior.AddCardsToHand(newHandCards, duration);
                    }),
                });
            }
            else
            {
                // For other players the old hand is read from the hand display, not from the
                // model.
                var handCards = SafeLinq.ToList(actualActorBehavior.HandBehavior.AllCards);

                innerAnimationActionList.AddRange(new UntimedAnimationAction[] {
                    new UntimedAnimationAction(0.8f, delegate (float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                        // The hand and the whole deck are cleared instantly, the old hand is
                        // inserted at index 0 of the deck's cards, and the combined list is added
                        // back to the deck over the step's duration, so the old hand visibly joins
                        // the deck.
                        actualActorBehavior.HandBehavior.RemoveCards(handCards, 0);

                        var discardAndDeck = new System.Collections.Generic.List<ICard>(playerDeckBehavior.AllCards);
                        playerDeckBehavior.RemoveCards(discardAndDeck, 0);
                        discardAndDeck.InsertRange(0, handCards);

                        playerDeckBehavior.AddCards(discardAndDeck, duration, true);
                    }),

                    new UntimedAnimationAction(shuffleDelay, delegate(float duration) {
                        playerDeckBehavior.ShuffleDeck(duration, false);
                    }),
                });
                int j = 0;
                foreach (var newCard in newHandCards)
                {
                    innerAnimationActionList.AddRange(new UntimedAnimationAction[] {
                        new UntimedAnimationAction(delegate(float duration) {
                            playerDeckBehavior.BringCardsToTop(new System.Collections.Generic.List<ICard>() { newCard });
                        }),
                        new UntimedAnimationAction(delegate(float duration) {
                            playerDeckBehavior.RemoveCards(new System.Collections.Generic.List<ICard>() { newCard }, duration);
                        }),
                        new UntimedAnimationAction(delegate (float duration) {
                            MasterAudio.PlaySound3DAtVector3("cardSlide", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                        }),
                        new UntimedAnimationAction(0.2f + (0.04f * (ModelConstants.NUM_STARTING_CARDS - 1 - j)), delegate(float duration) {
                            // New cards go one at a time into the hand, with floats of 0.2 + 0.04
                            // × (NUM_STARTING_CARDS − 1 − j).
                            actualActorBehavior.HandBehavior.AddCard(newCard, duration, true);
                        }),
                    });
                    j++;
                }
            }
            // Both swap branches end here with one untimed sequence.
            AnimationActionManagerBehavior.Instance.AddActionSequence(callback, innerAnimationActionList.ToArray());
        }
        else
        {
            IPlayer player = action.Actor;
            if (localPlayerRedrawing)
            {
                // Copied from the model's hand at build time.
                System.Collections.Generic.List<ICard> hand = SafeLinq.ToList(player.Hand);
                IPlayerBehavior playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
                // One second: the mulligan display is cleared at once, and the hand cards move in
                // across the whole second.
                AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, new AnimationAction[] {
                    new AnimationAction(0, 0, delegate(float duration) {
                        CameraBehavior.Instance.RemoveMulliganCards(duration);
                    }),
                    new AnimationAction(0, 1.0f, delegate(float duration) {
                        playerBehavior.AddCardsToHand(hand, duration);
                    }),
                });
            }
            else
            {
                // Other players who swapped nothing have nothing to show.
                callback();
            }
        }
    }

    /// <summary>
    /// Shows a church-decides battle card at the camera with a sound chosen by the card type, then
    /// places it in the centre while the actor's centre target area flashes.
    /// </summary>
    public void RenderAction(ChurchDecidesAction action, Action callback)
    {
        ICard card = action.BattleOutcomeCard;
        // The card's behaviour is created first, so the mapper can return it on the next line.
        gameBehavior.AddCardBehaviorForCard(card);
        CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
        CameraBehavior cameraBehavior = CameraBehavior.Instance;

        if (cardBehavior != null)
        {
            // If a behaviour was found, the card starts at y = 20 over the origin before it is
            // shown.
            cardBehavior.transform.position = new Vector3(0, 20, 0);
        }
        // Defaults to the normal battle sound; only attacker-wins and defender-wins cards change
        // it here, whereas DrawBattleCard also has a church sound.
        string battleSound = "battleNormal";
        if (card.Type == CardType.BattleAttackWins) {
            battleSound = "battleAttacker";
        } else if (card.Type == CardType.BattleDefenderWins) {
            battleSound = "battleDefender";
        }

        // Timing on 3.5 s: card to the camera 0 to 1.05 s, battle sound at 1.05 s, card hidden at
        // 2.1 s and moved to the centre from 2.1 to 3.5 s.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3.5f, callback, new AnimationAction[] {
            new AnimationAction(0, 0, delegate(float duration) {
                // The flash is given a fixed 2.0 rather than the step's duration.
                gameBehavior.FlashCenterTargetAreaBehavior(action.Actor, 2.0f);
            }),
            new AnimationAction(0, 0.3f, delegate(float duration) {
                cameraBehavior.ShowBattleCard(card, duration, true);
            }),
            new AnimationAction(0, 0.3f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
            new AnimationAction(0.3f, 0, delegate(float duration) {
                // Played at the camera head's position rather than at a seat or the origin.
                MasterAudio.PlaySound3DAtVector3(battleSound, CameraBehavior.Instance.cameraHead.position);
            }),
            new AnimationAction(0.6f, 0, delegate(float duration) {
                cameraBehavior.HideBattleCard(card, duration);
            }),
            new AnimationAction(0.6f, 0.4f, delegate(float duration) {
                gameBehavior.AddCardToCenter(card, duration);
            }),
            new AnimationAction(0.6f, 0.4f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
            }),
        });
    }

    /// <summary>
    /// Plays a counter card from hand to the centre over one second. When it answers hand
    /// treachery, its red outline is cleared first, outside the sequence.
    /// </summary>
    public void RenderAction(CounterAction action, Action callback)
    {
        if (action.ParentAction.Type == ActionType.TreacheryPlayer)
        {
            CardBehavior counterCardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.TriggerCard);
            if (counterCardBehavior != null)
            {
                // Clears the outline over 1.0 before the sequence is queued.
                counterCardBehavior.SetOutlinedRed(false, 1.0f);
            }
        }
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration)
            {
                gameBehavior.AddCardToCenter(action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
            }),
        });
    }

    /// <summary>
    /// Draws a battle card from the shared battle deck and shows it at the camera with a sound
    /// chosen by card type, then places it in the centre and hides the deck.
    /// </summary>
    public void RenderAction(DrawBattleCardAction action, Action callback)
    {
        System.Collections.Generic.List<ICard> drawnCard = new System.Collections.Generic.List<ICard>() { action.DrawnCard };

        IDeckBehavior deckBehavior = (IDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(match.SharedBattleDeck);
        CameraBehavior cameraBehavior = CameraBehavior.Instance;

        // Four outcomes: attacker wins, defender wins, church decides, and any other type uses the
        // normal sound.
        string battleSound = "battleNormal";
        if (action.DrawnCard.Type == CardType.BattleAttackWins)
        {
            battleSound = "battleAttacker";
        }
        else if (action.DrawnCard.Type == CardType.BattleDefenderWins)
        {
            battleSound = "battleDefender";
        } else if (action.DrawnCard.Type == CardType.BattleChurchDecides) {
            battleSound = "battleChurch";
        }
        // Timing on 3.5 s: deck shown 0 to 0.525 s, card dealt to the camera from 0.525 s, battle
        // sound at 1.05 s. The card is hidden at about 2.98 s, then placed in the centre while the
        // deck is hidden, from 2.98 to 3.5 s.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3.5f, callback, new AnimationAction[] {
            new AnimationAction(0, 0.15f, delegate (float duration) {
                gameBehavior.ShowBattleDeckAtCenter(duration);
            }),
            new AnimationAction(0.15f, 0, delegate(float duration) {
                deckBehavior.WillDealCards(drawnCard);
            }),
            new AnimationAction(0.15f, 0.15f, delegate(float duration) {
                deckBehavior.RemoveCards(drawnCard, duration);
            }),
            new AnimationAction(0.15f, 0.15f, delegate (float duration) {
                MasterAudio.PlaySound3DAtVector3("cardSlide", new Vector3());
            }),
            new AnimationAction(0.15f, 0.15f, delegate (float duration) {
                // ChurchControllerExists supplies the last argument, where the church-decides
                // renderer always passes true.
                cameraBehavior.ShowBattleCard(action.DrawnCard, duration, action.ChurchControllerExists);
            }),
            new AnimationAction(0.3f, 0, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3(battleSound, CameraBehavior.Instance.cameraHead.position);
            }),
            new AnimationAction(0.85f, 0, delegate(float duration) {
                cameraBehavior.HideBattleCard(action.DrawnCard, duration);
            }),
            new AnimationAction(0.85f, 0.15f, delegate(float duration) {
                gameBehavior.AddCardToCenter(action.DrawnCard, duration);
            }),
            new AnimationAction(0.85f, 0.15f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardPlace", new Vector3());
            }),
            new AnimationAction(0.85f, 0.15f, delegate (float duration) {
                gameBehavior.HideBattleDeckAtCenter(duration);
            }),
        });
    }

    /// <summary>
    /// Moves stolen cards from a fief to the centre, then removes them from the fief and lays out
    /// the actor's fiefs again, all in one second.
    /// </summary>
    public void RenderAction(IntrigueFiefChooseStolenCardsAction action, Action callback)
    {
        FiefBehavior fiefBehavior = (FiefBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.targetFief);
        var animationActions = new System.Collections.Generic.List<AnimationAction>();

        foreach (var card in action.stolenCards)
        {
            // temp is declared inside the loop, so each delegate captures its own card.
            var temp = card;
            animationActions.Add(new AnimationAction(0, 0.5f, delegate(float duration) {
                gameBehavior.AddCardToCenter(temp, duration);
            }));

            animationActions.Add(new AnimationAction(0, 0.5f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
            }));
        }

        // Removal from the fief starts at 0.5 s, after the cards have reached the centre; the fief
        // layout follows at 0.75 s.
        animationActions.Add(new AnimationAction(0.5f, 0.25f, delegate(float duration) {
            fiefBehavior.RemoveCards(action.stolenCards, duration);
        }));

        // Lays out the actor's fiefs again, not those of the target fief's owner.
        animationActions.Add(new AnimationAction(0.75f, 0.25f, delegate(float duration) {
            actorBehavior.RepositionFiefs(duration);
        }));

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, animationActions.ToArray());
    }

    /// <summary>
    /// Ends a joust: takes the gold outline off every ante, renders the manifest, then clears the
    /// poker areas, and only then calls the callback.
    /// </summary>
    public void RenderAction(JoustCleanUpAction action, Action callback)
    {
        IJoustParentAction parentAction = (IJoustParentAction)action.ParentAction;

        // Runs over all match players; a player whose ante is null is skipped.
        foreach (var player in match.Players)
        {
            var anteCard = parentAction.JoustModel.AnteForPlayer(player);
            if (anteCard != null)
            {
                ICardBehavior anteCardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(anteCard);
                // The outline is cleared at once (duration 0.0) when this method runs, before the
                // manifest animates.
                anteCardBehavior.SetOutlinedGold(false, 0.0f);
            }
        }

        // The completion chain is: manifest first, then RemovePokerAreas, whose sequence calls
        // callback.
        RenderCleanUpManifestWithCompletionBlock(action.Manifest, delegate ()
        {
            RemovePokerAreas(action, callback);
        });
    }

    /// <summary>
    /// Deals the joust poker cards round by round and reveals the winner. Durations are first
    /// summed in seconds into totalDuration, and each step's start and length are then divided by
    /// that total, so the steps fit a sequence of exactly totalDuration seconds. The first two
    /// cards go to the poker area, later ones to the kicker area, and hands condense after round 2.
    /// </summary>
    public void RenderAction(JoustDrawPokerCardsAction action, Action callback)
    {
        IJoustParentAction parentAction = (IJoustParentAction)action.ParentAction;
        var animationActions = new System.Collections.Generic.List<AnimationAction>();

        // The camera mode is saved before anything changes, so the last step can return to it.
        CameraZoomMode startingMode = CameraBehavior.Instance.Mode;

        int i = 0;
        float runningTime = 0;
        // Fixed times in seconds: 0.3 per card dealt, 1.5 after each round, 2.0 for the showdown,
        // 1.0 for a condense and 1.0 for each camera move.
        float timePerCardPair = 0.3f;
        float timeForFinalFlip = 1.5f;
        float timeForShowdown = 2.0f;
        float timeForCondenseHandAnimation = 1f;
        float timeForCameraBannerAnimation = 1f;
        float totalDuration = 0;

        DeckBehavior deckBehavior = (DeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(match.SharedJoustDeck);

        IJoustObject jModel = parentAction.JoustModel;
        var jModelJoustingPlayers = jModel.JoustingPlayers;

        // True if any living player joined with a tilter card from hand. It adds a face-up step
        // and 1 s to the total.
        bool banners = false;
        foreach (var player in match.LivingPlayers)
        {
            CardOriginPair cardOriginPair = jModel.TilterOriginPairForPlayer(player);

            if (cardOriginPair != null && cardOriginPair.Origin.Matches(GameLocation.Hand))
            {
                banners = true;
                break;
            }
        }

        // The number of rounds is the winner's card count; a player with fewer cards gets none in
        // the later rounds.
        IPlayer winningPlayer = jModel.WinningPlayer;
        int maxPokerDraws = jModel.PlayerPokerCardDictionary[winningPlayer].Count;

        // The first pass only sums time. Example: two players, the winner with 3 cards and the
        // other with 2, no hand tilters. Round 1 gives 0.6 + 1.5, round 2 gives 0.6 + 1.5, and
        // round 3 gives 0.3 + 2.0, for 6.5 s. Adding 1.0 for the condense (3 > 2) and 2.0 for the
        // camera gives 9.5 s.
        while (i < maxPokerDraws)
        {
            // The number of jousting players who still have a card at index i; each adds 0.3 s.
            int playersWithCardInHand = SafeLinq.Count(jModelJoustingPlayers, player => jModel.PlayerPokerCardDictionary[player].Count > i);
            
            totalDuration += timePerCardPair * playersWithCardInHand;

            // The last round budgets showdown time instead of the pause after a round.
            if ((i + 1) == maxPokerDraws)
            {
                totalDuration += timeForShowdown;
            }
            else
            {
                totalDuration += timeForFinalFlip;
            }
            i += 1;
        }

        // Only with more than two rounds does the second pass reach its condense branch at i == 2,
        // so the condense time is budgeted only then.
        if (maxPokerDraws > 2)
        {
            totalDuration += timeForCondenseHandAnimation;
        }

        // Counted twice: once for the camera move in and once for the move back at the end.
        totalDuration += timeForCameraBannerAnimation * 2;

        if (banners)
        {
            totalDuration += timeForCondenseHandAnimation;
        }

        // First second: the camera goes top-down and the joust deck comes to the centre, with the
        // fanfare at 0.
        animationActions.Add(new AnimationAction(0, timeForCameraBannerAnimation / totalDuration, delegate(float duration) {
            CameraBehavior.Instance.AdjustCameraFocus(CameraZoomMode.TopDownZoom, duration, false);
        }));

        animationActions.Add(new AnimationAction(0, timeForCameraBannerAnimation / totalDuration, delegate (float duration) {
            gameBehavior.ShowJoustDeckAtCenter(duration, parentAction.Actor);
        }));

        animationActions.Add(new AnimationAction(0, 0, delegate (float duration) {
            MasterAudio.PlaySound3DAtVector3("joustFanfare", new Vector3());
        }));

        runningTime += timeForCameraBannerAnimation;

        // Hand tilters turn face up in the next condense slot. runningTime advances once for all
        // players, so these steps play together.
        if (banners)
        {
            foreach (var player in jModelJoustingPlayers)
            {
                IPlayerBehavior joustPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
                var cardOriginPair = jModel.TilterOriginPairForPlayer(player);

                if (cardOriginPair != null && cardOriginPair.Origin.Matches(GameLocation.Hand))
                {
                    animationActions.Add(new AnimationAction(runningTime / totalDuration, timeForCondenseHandAnimation / totalDuration, delegate(float duration) {
                        joustPlayerBehavior.SetPlayerPokerHandFaceUp(true, duration);
                    }));
                    animationActions.Add(new AnimationAction(runningTime / totalDuration, timeForCondenseHandAnimation / totalDuration, delegate(float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardSlide", new Vector3());
                    }));
                }
            }
            runningTime += timeForCondenseHandAnimation;
        }
        // The second pass lays out the steps with the same times the first pass summed. In the
        // example: cards at 1.0 and 1.3 s, pause to 3.1 s; cards at 3.1 and 3.4 s, pause to 5.2 s,
        // condense to 6.2 s; last card at 6.2 s, showdown 6.5 to 8.5 s; camera back 8.5 to 9.5 s.
        i = 0;
        while (i < maxPokerDraws)
        {
            // Players are dealt in the joust model's order, each card 0.3 s after the previous
            // one.
            foreach (var player in jModelJoustingPlayers)
            {
                IPlayerBehavior joustPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
                var playerCards = jModel.PlayerPokerCardDictionary[player];
                if (playerCards.Count > i)
                {
                    ICard nextCard = playerCards[i];
                    // Dealing, removal and the sound are zero-length steps at the card's start;
                    // only the move into the area has a length.
                    animationActions.Add(new AnimationAction(runningTime / totalDuration, 0, delegate(float duration) {
                        deckBehavior.WillDealCards(new System.Collections.Generic.List<ICard>() { nextCard });
                    }));

                    animationActions.Add(new AnimationAction(runningTime / totalDuration, 0, delegate(float duration) {
                        deckBehavior.RemoveCards(new System.Collections.Generic.List<ICard>() { nextCard }, duration);
                    }));
                    animationActions.Add(new AnimationAction(runningTime / totalDuration, 0, delegate(float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardSlide", new Vector3());
                    }));

                    // Indexes 0 and 1 go to the poker area; every later card goes to the kicker
                    // area.
                    if (i < 2)
                    {
                        animationActions.Add(new AnimationAction(runningTime / totalDuration, timePerCardPair / totalDuration, delegate(float duration) {
                            joustPlayerBehavior.AddCardToPokerArea(nextCard, duration);
                        }));
                    }
                    else
                    {
                        animationActions.Add(new AnimationAction(runningTime / totalDuration, timePerCardPair / totalDuration, delegate(float duration) {
                            joustPlayerBehavior.AddCardToPokerKickerArea(nextCard, duration);
                        }));
                    }
                    runningTime += timePerCardPair;
                }
            }

            i += 1;

            // After the last round the winner's centre area flashes, and a win or loss sound plays
            // depending on whether the perspective player won.
            if (i == maxPokerDraws)
            {
                animationActions.Add(new AnimationAction(runningTime / totalDuration, timeForFinalFlip / totalDuration, delegate (float duration) {
                    gameBehavior.FlashCenterTargetAreaBehavior(winningPlayer, 2.0f);
                }));

				if (CameraBehavior.Instance.PlayerWithPerspective.Equals(winningPlayer))
				{
				    animationActions.Add(new AnimationAction(runningTime / totalDuration, 0, delegate (float duration) {
					    MasterAudio.PlaySound3DAtVector3("joustWin", new Vector3());
				    }));
				}
				else
				{
					animationActions.Add(new AnimationAction(runningTime / totalDuration, 0, delegate (float duration) {
						MasterAudio.PlaySound3DAtVector3("joustLoss", new Vector3());
					}));
				}
                runningTime += timeForShowdown;
            }
            else if ((i == 2) && (i < maxPokerDraws))
            {
                // After round 2, with more rounds to come: first the round pause, then every
                // jousting player's hand condenses. The argument is true for players who will get
                // another card and false for those who will not.
                runningTime += timeForFinalFlip;
                foreach (var player in jModelJoustingPlayers)
                {
                    var playerCards = jModel.PlayerPokerCardDictionary[player];
                    IPlayerBehavior joustPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
                    if (playerCards.Count > i)
                    {
                        animationActions.Add(new AnimationAction(runningTime / totalDuration, timeForCondenseHandAnimation / totalDuration, delegate(float duration) {
                            joustPlayerBehavior.CondensePlayerPokerHand(true, duration);
                        }));
                    }
                    else
                    {
                        animationActions.Add(new AnimationAction(runningTime / totalDuration, timeForCondenseHandAnimation / totalDuration, delegate(float duration) {
                            joustPlayerBehavior.CondensePlayerPokerHand(false, duration);
                        }));
                    }
                }

                runningTime += timeForCondenseHandAnimation;
            }
            else
            {
                runningTime += timeForFinalFlip;
            }
        }

        // The last two steps share the final camera slot: the joust deck leaves the centre while
        // the camera goes back.
        animationActions.Add(new AnimationAction(runningTime / totalDuration, timeForCameraBannerAnimation / totalDuration, delegate (float duration) {
            gameBehavior.HideJoustDeckAtCenter(duration, parentAction.Actor);
        }));

        // Any starting mode other than PlayerFiefs or TopDown returns to PlayerFiefs instead.
        if (startingMode != CameraZoomMode.PlayerFiefs
            && startingMode != CameraZoomMode.TopDown)
        {
            startingMode = CameraZoomMode.PlayerFiefs;
        }
        animationActions.Add(new AnimationAction(runningTime / totalDuration, timeForCameraBannerAnimation / totalDuration, delegate (float duration) {
            CameraBehavior.Instance.AdjustCameraFocus(startingMode, duration, false);
        }));

        // Uses totalDuration seconds, the same total that every step fraction was divided by.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalDuration, callback, animationActions.ToArray());
    }

    /// <summary>
    /// Moves a player's joust entry card into their poker area, taking it from the hand or from a
    /// fief. If there is no card, or nothing is left to animate, the callback is called at once.
    /// </summary>
    public void RenderAction(JoustEntryAction action, Action callback)
    {
        PlayerBehavior playerBehavior = (PlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.Actor);
        ICard tilterCard = action.joustEntryOriginPair.Card;
        OrtusLocation tilterOrigin = action.joustEntryOriginPair.Origin;

        if (tilterCard == null)
        {
            callback();
            return;
        }
            // One second, used by every step below.
            float totalAnimationTime = 1f;
        var animationActions = new System.Collections.Generic.List<AnimationAction>();

        // A card already in the poker container is not added again.
        if (!playerBehavior.JoustPokerContainer.AllCards.Contains(tilterCard))
        {
            animationActions.Add(new AnimationAction(0, 1.0f - 0, delegate(float duration)
            {
                playerBehavior.AddCardToPokerArea(tilterCard, duration);
            }));
            animationActions.Add(new AnimationAction(0, 1.0f - 0, delegate(float duration)
            {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
            }));
        }

        // From hand: the card is removed from the hand only if the hand display still holds it,
        // and the poker hand is set face down in both cases.
        if (tilterOrigin.Matches(GameLocation.Hand))
        {
            if (playerBehavior.HandBehavior.AllCards.Contains(tilterCard))
            {
                animationActions.Add(new AnimationAction(0, 1.0f, delegate(float duration)
                {
                    playerBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { tilterCard }, duration);
                }));
            }
            
            animationActions.Add(new AnimationAction(0, 1.0f, delegate(float duration)
            {
                playerBehavior.SetPlayerPokerHandFaceUp(false, duration);
            }));
        }
        else if (tilterOrigin.WrappedLocation is IFief)
        {
            // From a fief: the card is removed as that fief's lord.
            animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration)
            {
                playerBehavior.RemoveLordCardFromFief((IFief)tilterOrigin.WrappedLocation, tilterCard, duration);
            }));
        }

        // If the card was already in place and came from neither a hand nor a fief, no steps
        // exist, and the callback runs synchronously.
        if (animationActions.Count == 0)
        {
            callback();
        }
        else
        {
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(totalAnimationTime, callback, animationActions.ToArray());
        }
    }

    /// <summary>
    /// An opt-out without a card just calls the callback; with a card, the card moves from hand to
    /// the poker area over one second.
    /// </summary>
    public void RenderAction(JoustOptOutAction action, Action callback)
    {
        if (action.TriggerCard == null)
        {
            callback();
        }
        else
        {
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1, callback, new AnimationAction[] {
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddCardToPokerArea(action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
            }),
        });
        }
    }

    /// <summary>
    /// Outlines the chosen ante card in gold. If it is already highlighted, the callback runs at
    /// once instead.
    /// </summary>
    public void RenderAction(JoustSelectAnteAction action, Action callback)
    {
        ICardBehavior cardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.anteCard);
        if (!cardBehavior.IsHighlighted)
        {
            // A 0-second total with one step spanning all of it, so the outline is applied almost
            // immediately.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0f, callback, new AnimationAction[] {
                new AnimationAction(0, 1f, delegate(float duration) {
                    cardBehavior.SetOutlinedGold(true, duration);
                })
            });
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// Renders a military damage assignment's manifest. If towers were lost and the attack's target
    /// is not the perspective player, the lost towers are first shown at the camera and discarded,
    /// and the rest of the manifest follows.
    /// </summary>
    public void RenderAction(MilitaryDamageAssignmentAction action, Action callback)
    {
        // Targets are hidden only for a non-attacker assignment, directly and over 1.0, not as a
        // step.
        if (!action.IsAttackerDamageAssignment)
        {
            gameBehavior.HideTargetsForAction(action.AttackAction, 1.0f);
        }
        // The towers are the cards that the manifest moves out of the towers location.
        var towersThatTookDamage = TowerTookDamageInDamageAssignmentAction(action);
        if ((towersThatTookDamage.Count > 0) && (!action.AttackAction.TargetPlayer.Equals(UserInteractionBehaviour.Instance.PlayerWithPerspective)))
        {
            CameraBehavior cameraBehavior = CameraBehavior.Instance;
            // A new manifest is built from the action's manifest, and the tower transfers are
            // removed from it, so the manifest renderer does not move the towers shown here a
            // second time.
            CleanUpManifest manifestCopy = new CleanUpManifest(action.Manifest);
            foreach (ICard tower in towersThatTookDamage)
            {
                manifestCopy.RemoveCardTransferForCard(tower);
            }
            
            // 3 s: towers to the camera 0 to 0.75 s, held, then to the discard 2.25 to 3.0 s. The
            // completion then renders the trimmed manifest with the caller's callback.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3, delegate() {
                RenderCleanUpManifestWithCompletionBlock(manifestCopy, callback);
                }, new AnimationAction[] {
                new AnimationAction(0, 0.25f, delegate(float duration) {
                    // The towers are taken from actorBehavior's tower area.
                    actorBehavior.RemoveCardsFromTowers(towersThatTookDamage, duration);
                }),
                new AnimationAction(0, 0.25f, delegate(float duration) {
                    cameraBehavior.AddCards(towersThatTookDamage, duration, false);
                }),
                new AnimationAction(0, 0.25f, delegate(float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),
                new AnimationAction(0.75f, 0.25f, delegate(float duration) {
                    cameraBehavior.RemoveAllCards(duration);
                }),
                new AnimationAction(0.75f, 0.25f, delegate(float duration) {
                    actorBehavior.AddCardsToDiscard(towersThatTookDamage, duration);
                }),
                new AnimationAction(0.75f, 0.25f, delegate(float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                }),
            });
        }
        else
        {
            RenderCleanUpManifestWithCompletionBlock(action.Manifest, callback);
        }
    }

    /// <summary>
    /// Moves the chosen military force's cards to the centre over one second. A Vikings force comes
    /// from the Vikings army hand; a dukedom force comes card by card from wherever each card lay.
    /// Any other force type calls the callback at once.
    /// </summary>
    public void RenderAction(MilitaryForceSelectionAction action, Action callback)
    {
        if (action.SelectedMilitaryForce is VikingMilitaryForce)
        {
            var animationActions = new System.Collections.Generic.List<AnimationAction>();
            var vikingCards = new System.Collections.Generic.List<ICard>();
            // The cards are collected first, so one step can remove them all from the Vikings
            // hand.
            foreach (var cardOriginPair in action.SelectedMilitaryForce.CardOriginPairs)
            {
                vikingCards.Add(cardOriginPair.Card);
            }
            animationActions.Add(new AnimationAction(0f, 1f, delegate (float duration) {
                vikingBehavior.RemoveArmiesFromHand(vikingCards, duration);
            }));

            // card is declared inside the loop; each card gets one centre move and one sound.
            for (int i = 0; i < vikingCards.Count; i++)
            {
                var card = vikingCards[i];
                animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration) {
                    gameBehavior.AddCardToCenter(card, duration);
                }));
                animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration)
                {
                    MasterAudio.PlaySound3DAtVector3("cardPlace", new Vector3());
                }));
            }

            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, animationActions.ToArray());
        }
        else if (action.SelectedMilitaryForce is DukedomMilitaryForce)
        {
            var animationActions = new System.Collections.Generic.List<AnimationAction>();
            // Declared outside the loop and reassigned in each iteration by the branch that
            // matches the card's origin: hand, army pool, a fief's lord slot or an army leader.
            System.Action<float> animation = null;
            foreach (var cardOriginPair in action.SelectedMilitaryForce.CardOriginPairs)
            {
                var card = cardOriginPair.Card;
                if (cardOriginPair.Origin.Matches(GameLocation.Hand))
                {
                    animation = delegate(float duration) {
                        actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { card }, duration);
                    };
                }
                else if (cardOriginPair.Origin.Matches(GameLocation.ArmyPool))
                {
                    animation = delegate(float duration) {
                        actorBehavior.RemoveArmiesFromHand(new System.Collections.Generic.List<ICard>() { card }, duration);
                    };
                }
                else if (cardOriginPair.Origin.WrappedLocation is IFief)
                {
                    IFief fief = (IFief)cardOriginPair.Origin.WrappedLocation;
                    animation = delegate(float duration) {
                        actorBehavior.RemoveLordCardFromFief(fief, card, duration);
                    };
                }
                else if (cardOriginPair.Origin.WrappedLocation is IArmyLeader)
                {
                    IArmyLeader leader = (IArmyLeader)cardOriginPair.Origin.WrappedLocation;
                    animation = delegate(float duration) {
                        actorBehavior.RemoveCardFromArmyLeader(leader, card, duration);
                    };
                }
                // The chosen removal, the move to the centre and the sound all run across the
                // whole second.
                animationActions.Add(new AnimationAction(0f, 1f, animation));
                animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration) {
                    gameBehavior.AddCardToCenter(card, duration);
                }));
                animationActions.Add(new AnimationAction(0f, 1f, delegate(float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
                }));
            }

            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1.0f, callback, animationActions.ToArray());
        }
        else
        {
            callback();
        }
    }

    /// <summary>
    /// Nothing to animate; the callback runs synchronously.
    /// </summary>
    public void RenderAction(MilitaryRansomAction action, Action callback)
    {
        callback();
    }

    /// <summary>
    /// Plays a vassal card for politics into the centre over one second, taking it from a fief's
    /// lord slot or from the hand.
    /// </summary>
    public void RenderAction(PlayVassalAsPoliticsAction action, Action callback)
    {
        System.Action<float> animationAction = null;
        if (action.sourceLocation.WrappedLocation is IFief)
        {
            animationAction = delegate (float duration) {
                actorBehavior.RemoveLordCardFromFief((IFief)action.sourceLocation.WrappedLocation, action.TriggerCard, duration);
            };
        }
        else if (action.sourceLocation.Matches(GameLocation.Hand))
        {
            // When the card answers hand treachery, its red outline is cleared at once.
            if (action.ParentAction.Type == ActionType.TreacheryPlayer)
            {
                CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(action.TriggerCard);
                if (cardBehavior != null)
                {
                    cardBehavior.SetOutlinedRed(false, 1.0f);
                }
            }
            animationAction = delegate (float duration) {
                actorBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { action.TriggerCard }, duration);
            };
        }
        else
        {
            // Any other source throws before a sequence is queued, so the callback is not called.
            throw new System.Exception("Unknown source location " + action.sourceLocation.WrappedLocation);
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1f, callback, new AnimationAction[] {
                new AnimationAction(0f, 1f, animationAction),
                new AnimationAction(0f, 1f, delegate(float duration) {
                    gameBehavior.AddCardToCenter(action.TriggerCard, duration);
                }),
                new AnimationAction(0f, 1f, delegate(float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardWoosh", new Vector3());
                })
            });
    }

    /// <summary>
    /// Nothing to animate; the callback runs synchronously.
    /// </summary>
    public void RenderAction(ResignMilitaryBattleAction action, Action callback)
    {
        callback();
    }
    
    /// <summary>
    /// Resigns a politics battle: the politics highlights come off at once, then the manifest
    /// renders. For hand treachery with cards to discard, those cards are first shown at the camera
    /// and discarded, and the rest of the manifest follows.
    /// </summary>
    public void RenderAction(ResignPoliticsBattleAction action, Action callback)
    {
        // Runs directly, before any sequence is queued.
        HideTargetOfResignPoliticsAction(action, 1.0f);
        if (action.ParentAction.Type == ActionType.TreacheryPlayer)
        {
            if (action.CardsToDiscardFromHand.Count > 0)
            {
                CameraBehavior cameraBehavior = CameraBehavior.Instance;
                // The same trimming as in the damage renderer: the discarded cards' transfers are
                // removed from a new manifest, so they are not animated twice.
                CleanUpManifest manifestCopy = new CleanUpManifest(action.Manifest);
                foreach (ICard card in action.CardsToDiscardFromHand)
                {
                    manifestCopy.RemoveCardTransferForCard(card);
                }

                // 3 s: cards from hand to the camera 0 to 0.75 s, then to the discard 2.25 to 3.0
                // s; the trimmed manifest then renders with the callback.
                AnimationActionManagerBehavior.Instance.AddTimedActionSequence(3, delegate () {
                    RenderCleanUpManifestWithCompletionBlock(manifestCopy, callback);
                }, new AnimationAction[] {
                    new AnimationAction(0, 0.25f, delegate(float duration) {
                        actorBehavior.RemoveCardsFromHand(action.CardsToDiscardFromHand, duration);
                    }),
                    new AnimationAction(0, 0.25f, delegate(float duration) {
                        cameraBehavior.AddCards(action.CardsToDiscardFromHand, duration, false);
                    }),
                    new AnimationAction(0, 0.25f, delegate(float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardWoosh", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),
                    new AnimationAction(0.75f, 0.25f, delegate(float duration) {
                        cameraBehavior.RemoveAllCards(duration);
                    }),
                    new AnimationAction(0.75f, 0.25f, delegate(float duration) {
                        actorBehavior.AddCardsToDiscard(action.CardsToDiscardFromHand, duration);
                    }),
                    new AnimationAction(0.75f, 0.25f, delegate(float duration) {
                        MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
                    }),
                });
            }
            else
            {
                RenderCleanUpManifestWithCompletionBlock(action.Manifest, callback);
            }
        } else
        {
            RenderCleanUpManifestWithCompletionBlock(action.Manifest, callback);
        }
    }

    /// <summary>
    /// Moves a spoils fief card from the centre into a newly built fief for the actor, in 0.75 s.
    /// </summary>
    public void RenderAction(SpoilsAddFiefAction action, Action callback)
    {
        AnimationAction removeFromCenterAnimationAction = null;
        // The card must be in the centre card area; otherwise this throws and nothing is queued.
        if ((gameBehavior.CenterCardAreaBehavior != null) && (gameBehavior.CenterCardAreaBehavior.AllCards.Contains(action.TriggerCard)))
        {
            removeFromCenterAnimationAction = new AnimationAction(0, 1.0f, delegate(float duration) {
                gameBehavior.RemoveCardFromCenter(action.TriggerCard, duration); }
            );
        } else
        {
            throw new System.Exception("SpoilsAddFief trigger card came from an unexpected place");
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.75f, callback, new AnimationAction[] {
            removeFromCenterAnimationAction,
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddFief(action.ResultingFief, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddAnchorCardToFief(action.ResultingFief, action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
        });
    }

    /// <summary>
    /// Moves a spoils property card into the target fief; the card is removed from the centre if it
    /// is there.
    /// </summary>
    public void RenderAction(SpoilsAddPropertyAction action, Action callback)
    {
        AnimationAction removeFromCenterAnimationAction = null;
        var spoilCard = action.TriggerCard;
        if ((gameBehavior.CenterCardAreaBehavior != null) && (gameBehavior.CenterCardAreaBehavior.AllCards.Contains(spoilCard)))
        {
            removeFromCenterAnimationAction = new AnimationAction(0, 1.0f, delegate(float duration) {
                gameBehavior.RemoveCardFromCenter(spoilCard, duration);
            });
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.75f, callback, new AnimationAction[] {
            removeFromCenterAnimationAction,
            new AnimationAction(0, 1.0f, delegate(float duration) {
                actorBehavior.AddPropertyCardToFief(action.TargetFief, action.TriggerCard, duration);
            }),
            new AnimationAction(0, 1.0f, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(action.Actor).Position);
            }),
        });
    }

    /// <summary>
    /// Everything this action changes is in its manifest.
    /// </summary>
    public void RenderAction(SpoilsDiscardCardsAction action, Action callback)
    {
        RenderCleanUpManifestWithCompletionBlock(action.Manifest, callback);
    }

    // Renderers that are not tied directly to a GESM action.

    /// <summary>
    /// Renders the animations for a provided clean up manifest.
    /// </summary>
    /// <remarks>
    /// A clean up manifest encapsulates the following data:
    /// 1). What new player containers (fiefs, mercenaries, kings) are built.
    /// 2). What cards are transfered and where.
    /// 3). The player container is dissolved (a Free action)
    /// 4). A player is killed.  In this case there is no dissolving of player
    /// containers or transfering of cards; everything is discarded.
    /// </remarks>
    /// <param name="manifest">Manifest.</param>

    public void RenderCleanUpManifestWithCompletionBlock(CleanUpManifest manifest, Action callback)
    {
        // add assembld player containers.
        var animationActions = new System.Collections.Generic.List<AnimationAction>();
        // The manifest is handled in this order: assembled containers, card transfers, dissolved
        // containers, killed players. Every step starts at 0 and lasts the whole one-second
        // sequence, so all of them animate together.
        foreach (var containerPair in manifest.AssembledContainers())
        {
            IPlayer player = containerPair.Player;
            var container = containerPair.Location;
            IPlayerBehavior containerPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            LogHelper.Log("Assemble (" + player + ", " + container + ")");

            // Fiefs and army leaders are the only container kinds handled; anything else throws
            // while the list is being built.
            if (container.WrappedLocation is IFief)
            {
                animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration)
                {
                    containerPlayerBehavior.AddFief((IFief)container.WrappedLocation, duration);
                }));
                animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(containerPair.Player).Position);
                }));
            }
            else if (container.WrappedLocation is IArmyLeader)
            {
                animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration)
                {
                    containerPlayerBehavior.AddArmyLeader((IArmyLeader)container.WrappedLocation, duration);
                }));
                animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration) {
                    MasterAudio.PlaySound3DAtVector3("cardPlace", CameraBehavior.Instance.OrtusTransformForPlayer(containerPair.Player).Position);
                }));
            }
            else
            {
                throw new System.Exception("Encountered unknown container: (" + player + ", " + container.WrappedLocation + ")");
            }
        }

        // For each transferred card, the manifest supplies the origin and destination and the
        // player owning each; a null player stands for a shared place such as the centre.
        foreach (ICard card in manifest.TransferedCards())
        {
            OrtusLocation origin = manifest.OriginForCard(card);
            OrtusLocation destination = manifest.DestinationForCard(card);
            IPlayer originPlayer = manifest.OriginPlayerForCard(card);
            IPlayer destinationPlayer = manifest.DestinationPlayerForCard(card);
            LogHelper.Log("Send " + card.Type + " from (" + originPlayer + ", " + origin.WrappedLocation + ") to (" + destinationPlayer + ", " + destination.WrappedLocation + ")");

            // The helper returns null when there is nothing to remove, as for a card coming from
            // the joust centre, and such a card gets only an add step.
            Action<float> removeCardAction = ActionToRemoveCardFromOrigin(card, originPlayer, origin);
            if (removeCardAction != null)
            {
                animationActions.Add(new AnimationAction(0, 1.0f, removeCardAction));
            }

            Action<float> addCardAction = ActionToAddCardToDestination(card, destinationPlayer, destination);
            if (addCardAction != null)
            {
                animationActions.Add(new AnimationAction(0, 1.0f, addCardAction));
                animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration) {
                    // The place sound plays at the destination player's seat, or at the origin
                    // when the destination has no player.
                    MasterAudio.PlaySound3DAtVector3("cardPlace", destinationPlayer != null?CameraBehavior.Instance.OrtusTransformForPlayer(destinationPlayer).Position: new Vector3());
                }));
            }
        }

        // dissolve player containers
        foreach (var containerPair in manifest.DissolvedContainers())
        {
            // Dissolving runs in the same second as the transfers that empty the container.
            IPlayer player = containerPair.Player;
            var container = containerPair.Location;
            IPlayerBehavior playerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            LogHelper.Log("Dissolve (" + player + ", " + container + ")");

            if (container.WrappedLocation is IFief)
            {
               animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration)
                {
                    playerBehavior.RemoveFief((IFief)container.WrappedLocation, duration);
                }));
            }
            else if (container.WrappedLocation is IArmyLeader)
            {
                animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration)
                {
                    playerBehavior.RemoveArmyLeader((IArmyLeader)container.WrappedLocation, duration);
                }));
            }
            else
            {
                throw new System.Exception("Encountered unknown container: (" + player + ", " + container.WrappedLocation + ")");
            }
        }

        // Each killed player's deck count is hidden immediately, while the list is built; each
        // killed player also gets a zero-length elimination sound step.
        for (int i = 0; i < manifest.KilledPlayers().Count; i++)
        {
            ((FiniteDeckBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(manifest.KilledPlayers()[i].Deck)).HideNumber();
            animationActions.Add(new AnimationAction(0, 0, delegate(float duration) {
                MasterAudio.PlaySound3DAtVector3("earlElimination", new Vector3());
            }));
        }

        // One-second total for every step above.
        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1, callback, animationActions.ToArray());
    }

    /// <summary>
    /// The towers the assignment destroyed: the cards its manifest takes out of the towers.
    /// </summary>
    private System.Collections.Generic.List<ICard> TowerTookDamageInDamageAssignmentAction(MilitaryDamageAssignmentAction action)
    {
        // An empty result means no tower was lost in this assignment.
        return SafeLinq.ToList(SafeLinq.Where(action.Manifest.TransferedCards(), card => action.Manifest.OriginForCard(card).Matches(GameLocation.Towers)));
    }

    /// <summary>
    /// Takes each killed player off the table over one second, then calls the callback.
    /// </summary>
    private void RemoveDeadPlayers(CleanUpManifest manifest, Action callback)
    {
        var animationActions = new System.Collections.Generic.List<AnimationAction>();
        foreach (IPlayer player in manifest.KilledPlayers())
        {
            // A per-iteration copy captured by the delegate.
            IPlayer localPlayer = player;
            animationActions.Add(new AnimationAction(0, 1, delegate (float duration)
            {
                gameBehavior.RemovePlayerFromTable(localPlayer, duration);
            }));
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(1, callback, animationActions.ToArray());
    }

    /// <summary>
    /// Chooses how a card leaves its origin. There are three groups: no player (centre areas and
    /// the joust banner area), the Vikings (army pool, discard), and an ordinary player (fief, army
    /// leader, banners, towers, hand, army pool, joust hand). Any other combination throws.
    /// </summary>
    private Action<float> ActionToRemoveCardFromOrigin(ICard card, IPlayer player, OrtusLocation origin)
    {
        if (player == null)
        {
            if (origin.Matches(GameLocation.AttackCenter))
            {
                return delegate (float duration) {
                    gameBehavior.RemoveCardFromCenter(card, duration);
                };
            }
            else if (origin.Matches(GameLocation.JoustCenter))
            {
                // Joust centre cards are not removed here; null tells the caller to skip the
                // remove step.
                return null;
            }
            else if (origin.Matches(GameLocation.PoliticsCenter))
            {
                return delegate (float duration) {
                    gameBehavior.RemoveCardFromCenter(card, duration);
                };
            }
            else if (origin.Matches(GameLocation.DeclareJoustBannerArea))
            {
                // For the declare-joust banner area, the whole area is refreshed instead of one
                // card being removed.
                return delegate (float duration) {
                    gameBehavior.RefreshJoustBannerArea(duration);
                };
            }
            throw new Exception("Encountered unknown origin: (" + player + ", " + origin.WrappedLocation + ")");
        }
        else if (player.IsVikingPlayer)
        {
            // Vikings behaviours go through the Vikings interface; only the army pool and the
            // discard are handled.
            IVikingBehavior vikingPlayerBehavior = (IVikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            if (origin.Matches(GameLocation.ArmyPool))
            {
                return delegate (float duration) {
                    vikingPlayerBehavior.RemoveArmiesFromHand(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            else if (origin.Matches(GameLocation.Discard))
            {

                return delegate (float duration) {
                    vikingPlayerBehavior.RemoveCardsFromDiscard(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            throw new Exception("Encountered unknown origin: (" + player + ", " + origin.WrappedLocation + ")");
        }
        else if (player != null)
        {
            IPlayerBehavior originPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            if (origin.WrappedLocation is IFief)
            {
                // Within a fief the card type picks the slot: anchor, lord, or property for any
                // other type.
                if (card.Type.IsFiefAnchorCardType())
                {
                    return delegate (float duration) {
                        originPlayerBehavior.RemoveAnchorCardFromFief((IFief)origin.WrappedLocation, card, duration);
                    };
                }
                else if (card.Type.IsLordCardType())
                {
                    return delegate (float duration) {
                        originPlayerBehavior.RemoveLordCardFromFief((IFief)origin.WrappedLocation, card, duration);
                    };
                }
                else
                {
                    return delegate (float duration) {
                        originPlayerBehavior.RemovePropertyCardFromFief((IFief)origin.WrappedLocation, card, duration);
                    };
                }
            }
            else if (origin.WrappedLocation is IArmyLeader)
            {
                return delegate (float duration) {
                    originPlayerBehavior.RemoveCardFromArmyLeader((IArmyLeader)origin.WrappedLocation, card, duration);
                };
            }
            else if (origin.WrappedLocation is IBannersContainer)
            {
                return delegate (float duration) {
                    originPlayerBehavior.RemoveBanners(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            else if (origin.Matches(GameLocation.Towers))
            {
                return delegate (float duration) {
                    originPlayerBehavior.RemoveCardsFromTowers(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            else if (origin.Matches(GameLocation.Hand))
            {
                return delegate (float duration) {
                    originPlayerBehavior.RemoveCardsFromHand(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            else if (origin.Matches(GameLocation.ArmyPool))
            {
                return delegate (float duration) {
                    originPlayerBehavior.RemoveArmiesFromHand(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            else if (origin.Matches(GameLocation.JoustHand))
            {
                return delegate (float duration) {
                    originPlayerBehavior.RemoveCardsFromPokerAreas(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            throw new Exception("Encountered unknown origin: (" + player + ", " + origin.WrappedLocation + ")");
        }
        throw new Exception("Encountered unknown origin: (" + player + ", " + origin.WrappedLocation + ")");
    }

    /// <summary>
    /// Mirror of the remove helper for destinations: no player (kill, or any of the three centres),
    /// the Vikings army pool, or an ordinary player's fief, army leader, banners, discard, army
    /// pool, joust centre or joust hand. Every branch returns a delegate or throws.
    /// </summary>
    private Action<float> ActionToAddCardToDestination(ICard card, IPlayer destinationPlayer, OrtusLocation destination)
    {
        if (destinationPlayer == null)
        {
            if (destination.Matches(GameLocation.Kill))
            {
                // Resolved while the list is built, so the delegate holds the card's behaviour
                // directly.
                CardBehavior cardBehavior = (CardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
                return delegate (float duration) {
                    cardBehavior.FlyOffTable(duration);
                };
            }
            else if (destination.Matches(GameLocation.AttackCenter))
            {
                return delegate (float duration) {
                    gameBehavior.AddCardToCenter(card, duration);
                };
            }
            else if (destination.Matches(GameLocation.JoustCenter))
            {
                return delegate (float duration) {
                    gameBehavior.AddCardToCenter(card, duration);
                };
            }
            else if (destination.Matches(GameLocation.PoliticsCenter))
            {
                return delegate (float duration) {
                    gameBehavior.AddCardToCenter(card, duration);
                };
            }
            throw new Exception("Encountered unknown destination: (" +
                           destinationPlayer + ", " + destination.WrappedLocation + ")");
        }
        else if (destinationPlayer.IsVikingPlayer)
        {
            // Only the army pool is handled for the Vikings.
            IVikingBehavior vikingPlayerBehavior = (IVikingBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(destinationPlayer);
            if (destination.Matches(GameLocation.ArmyPool))
            {
                return delegate (float duration) {
                    vikingPlayerBehavior.AddArmiesToHand(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            throw new Exception("Encountered unknown destination: (" +
                           destinationPlayer + ", " + destination.WrappedLocation + ")");
        } 
        else if (destinationPlayer != null)
        {
            IPlayerBehavior destinationPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(destinationPlayer);
            // The fief slot is chosen by card type, as in the remove helper.
            if (destination.WrappedLocation is IFief)
            {
                if (card.Type.IsFiefAnchorCardType())
                {
                    return delegate (float duration) {
                        destinationPlayerBehavior.AddAnchorCardToFief((IFief)destination.WrappedLocation, card, duration);
                    };
                }
                else if (card.Type.IsLordCardType())
                {
                    return delegate (float duration) {
                        destinationPlayerBehavior.AddLordCardToFief((IFief)destination.WrappedLocation, card, duration);
                    };
                }
                else
                {
                    return delegate (float duration) {
                        destinationPlayerBehavior.AddPropertyCardToFief((IFief)destination.WrappedLocation, card, duration);
                    };
                }
            }
            else if (destination.WrappedLocation is IArmyLeader)
            {
                if (card.Type.IsArmyLeaderAnchorType())
                {
                    return delegate (float duration) {
                        destinationPlayerBehavior.AddCardToArmyLeader((IArmyLeader)destination.WrappedLocation, card, duration);
                    };
                }
                else
                {
                    return delegate (float duration) {
                        destinationPlayerBehavior.AddCardToArmyLeader((IArmyLeader)destination.WrappedLocation, card, duration);
                    };
                }
            }
            else if (destination.WrappedLocation is IBannersContainer)
            {
                return delegate (float duration) {
                    destinationPlayerBehavior.AddBannerCards(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            else if (destination.Matches(GameLocation.Discard))
            {
                return delegate (float duration) {
                    destinationPlayerBehavior.AddCardsToDiscard(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            else if (destination.Matches(GameLocation.ArmyPool))
            {
                return delegate (float duration) {
                    destinationPlayerBehavior.AddArmiesToHand(new System.Collections.Generic.List<ICard>() { card }, duration);
                };
            }
            else if (destination.Matches(GameLocation.JoustCenter))
            {
                // A player-owned joust centre destination still goes to the shared centre area.
                return delegate (float duration) {
                    gameBehavior.AddCardToCenter(card, duration);
                };
            }
            else if (destination.Matches(GameLocation.JoustHand))
            {
                return delegate (float duration) {
                    destinationPlayerBehavior.AddCardToPokerArea(card, duration);
                };
            }
            throw new Exception("Encountered unknown destination: (" +
                           destinationPlayer + ", " + destination.WrappedLocation + ")");

        }

        throw new Exception("Encountered unknown destination: (" +
                          destinationPlayer + ", " + destination.WrappedLocation + ")");
    }

    /// <summary>
    /// Removes the highlight that the politics action put on its target, chosen by the parent
    /// action's type. For mercenary actions, a leader that changed hands in the manifest is
    /// unhighlighted through the actor's behaviour.
    /// </summary>
    private void HideTargetOfResignPoliticsAction(ResignPoliticsBattleAction action, float duration)
    {
        IPoliticsAction parentAction = (IPoliticsAction)action.ParentAction;
        IPlayer targetPlayer = parentAction.TargetPlayer;
        IPlayerBehavior targetPlayerBehavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(targetPlayer);

        if (parentAction.Type == ActionType.IntrigueArmy)
        {
            targetPlayerBehavior.UnhighlightArmyHand(duration);
        }
        else if (parentAction.Type == ActionType.IntrigueFief)
        {
            targetPlayerBehavior.UnhighlightFiefProperties((IFief)parentAction.PoliticsTarget, duration);
        }
        else if (parentAction.Type == ActionType.IntrigueMercenary)
        {
            // When the manifest assembled a container, its first one is taken as the leader now
            // under the actor.
            if (action.Manifest.AssembledContainers().Count > 0)
            {
                IArmyLeader leader = (IArmyLeader)action.Manifest.AssembledContainers()[0].Location.WrappedLocation;
                actorBehavior.UnhighlightArmyLeader(leader, duration);
            }
            else
            {
                targetPlayerBehavior.UnhighlightArmyLeader((IArmyLeader)parentAction.PoliticsTarget, duration);
            }
        }
        else if (parentAction.Type == ActionType.TreacheryLord)
        {
            IFief fief = (IFief)parentAction.PoliticsTarget;
            // If the fief still has a lord, that card's outline is cleared. Otherwise the first
            // card the manifest moves out of this fief is treated as the outlined lord.
            if (fief.Lord != null)
            {
                ICardBehavior cardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(fief.Lord);
                cardBehavior.SetOutlinedRed(false, 1.0f);
            }
            else
            {
                var transferedCards = action.Manifest.TransferedCards();
                foreach (var card in transferedCards)
                {
                    var location = action.Manifest.OriginForCard(card).WrappedLocation;
                    if (location is IFief && ((IFief)location).Equals(fief))
                    {
                        ICardBehavior cardBehavior = (ICardBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(card);
                        cardBehavior.SetOutlinedRed(false, 1.0f);
                        break;
                    }
                }
            }
        }
        else if (parentAction.Type == ActionType.TreacheryMercenary)
        {
            // When the manifest dissolved a container, the first one's leader is unhighlighted
            // through actorBehavior; otherwise the original target leader is unhighlighted on the
            // target player.
            if (action.Manifest.DissolvedContainers().Count > 0)
            {
                IArmyLeader leader = (IArmyLeader)action.Manifest.DissolvedContainers()[0].Location.WrappedLocation;
                actorBehavior.UnhighlightArmyLeader(leader, duration);
            }
            else
            {
                targetPlayerBehavior.UnhighlightArmyLeader((IArmyLeader)parentAction.PoliticsTarget, duration);
            }
        }
        else if (parentAction.Type == ActionType.TreacheryPlayer)
        {
            // Hand treachery removes the whole-hand highlight. A type that matches no branch
            // leaves all highlights as they are.
            targetPlayerBehavior.UnhighlightPlayerHand(duration);
        }
    }

    /// <summary>
    /// Clears every jousting player's poker areas in one 0.66-second sequence, then calls the
    /// callback.
    /// </summary>
    private void RemovePokerAreas(JoustCleanUpAction action, Action callback)
    {
        IJoustParentAction parentAction = (IJoustParentAction)action.ParentAction;
        var animationActions = new System.Collections.Generic.List<AnimationAction>();
        foreach (IPlayer player in parentAction.JoustModel.JoustingPlayers)
        {
            IPlayerBehavior behavior = (IPlayerBehavior)ModelBehaviorMapper.Instance.GetBehaviorForModel(player);
            animationActions.Add(new AnimationAction(0, 1.0f, delegate (float duration) {
                behavior.ClearPokerAreas(duration);
            }));
        }

        AnimationActionManagerBehavior.Instance.AddTimedActionSequence(0.66f, callback, animationActions.ToArray());
    }

    /// <summary>
    /// Moves the camera after a turn-ending action when follow mode applies to this player;
    /// otherwise calls the callback at once. Every call in this file passes advance true.
    /// </summary>
    private void FollowCameraTransition(IPlayer player, bool advance, Action callback)
    {
        if (CameraBehavior.Instance.FollowModeEnabled(player, advance))
        {
            AnimationAction animation;
            if (advance)
            {
                animation = new AnimationAction(0, 1.0f, delegate (float duration) {
                    CameraBehavior.Instance.AdvanceCameraFromPlayer(player);
                });
            }
            else
            {
                animation = new AnimationAction(0, 1.0f, delegate (float duration) {
                    CameraBehavior.Instance.UpdateCamera(player);
                });
            }
            // A single step lasting the camera's default tween time; the sequence's completion is
            // the caller's callback.
            AnimationActionManagerBehavior.Instance.AddTimedActionSequence(CameraBehavior.Instance.DefaultTweenDuration, callback, new AnimationAction[] { animation });
        }
        else
        {
            callback();
        }
    }
}
