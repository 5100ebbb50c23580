/*
 * Represents a player's choice of one card from their own fiefs' holdings to stake in a joust, and
 * applies it by handing that card to the parent joust action's model. Candidates come from the
 * static PossibleActions, which builds an action only when the static CanPerformAction accepts the
 * turn state, actor and card; the instance CanPerformAction re-runs the same check. The copy
 * constructor rebinds the parent action and ante card by GUID into a target match. The archive
 * constructor leaves state to DecodeWithArchive, and LinkWithMatch then swaps the decoded
 * references for the match's own objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class JoustSelectAnteAction : OrtusAction, IOrtusAction, ISubAction, IGloballyIdentifiable, IMatchLinkable, IMinimizable, IModelArchivable
	{
		/// <summary>
		/// The staked card; after copying or linking it is the object held in the actor's fief
		/// holdings of this match, not the source match's object.
		/// </summary>
		public ICard anteCard;
		
		public JoustSelectAnteAction (IMatch match, IPlayer actor, ICard anteCard, IJoustParentAction parentAction) : base(match, actor, ActionType.JoustSelectAnte)
		{	
			this.anteCard = anteCard;
			this.ParentAction = parentAction;
		}
		
		public JoustSelectAnteAction (IMatch match, JoustSelectAnteAction other) : base(match, other)
		{
			// Resolves the parent by GUID among the target match's current-turn actions, so the
			// copy points at an action of the new match; the result is null if no action has that
			// GUID.
			this.ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
			ICard anteCard = null;
			// Searches each fief's holdings for the card with the same GUID; the inner break stops
			// at the first hit and the check below ends the fief loop.
			foreach (IFief fief in Actor.Fiefs) {
				foreach (ICard tmpCard in fief.Holdings) {
					if(tmpCard.GUID.Equals(other.anteCard.GUID)) {
						anteCard = tmpCard;
						break;
					}
				}
				if(anteCard != null) {
					break;
				}
			}
			
			// Copying throws rather than keep a reference to the other match's card.
			if (anteCard == null) {
				throw new Exception("could not find correct ante card " + other.anteCard);
			}
			
			this.anteCard = anteCard;
		}
		
		public JoustSelectAnteAction (ModelArchive archive) : base(archive)
		{
		}
		
		#region IOrtusAction
		public IParentAction ParentAction { get; set; }
		#endregion
		
		#region Encodable
		public override void EncodeWithArchive (ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			// Keys "a" and "c" must match the ones read in DecodeWithArchive.
			archive.EncodeEncodableModelForKey("a", ParentAction);
			
			archive.EncodeEncodableModelForKey("c", anteCard);
		}
		
		public override void DecodeWithArchive (ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
			
			anteCard = (ICard)archive.DecodeEncodableModelForKey("c");
		}
		#endregion
		
		#region IMatchLinkable
		public override void LinkWithMatch (MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			// Replaces the decoded references with the match's own action and card objects, so
			// this must run after DecodeWithArchive.
			ParentAction = (IParentAction)linker.FindAction(ParentAction);
			
			anteCard = linker.FindCard(this.anteCard);
		}
		#endregion
		
		#region IOrtusAction Impl
		public override bool CanPerformAction ()
		{
			return CanPerformAction(Match, this.Actor, this.anteCard);
		}

		public override void PerformAction ()
		{
			// The parent is cast back to IJoustParentAction, the type the first constructor takes;
			// a parent of another type throws InvalidCastException here.
			IJoustParentAction parentAction = (IJoustParentAction)ParentAction;
			parentAction.JoustModel.SetAnteForPlayer(this.Actor, this.anteCard);
		}
		#endregion
		
		#region Static
		/// <summary>
		/// Returns an empty list or a list holding one action for the given card.
		/// </summary>
		public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard anteCard, IJoustParentAction parentAction)
		{
			List<IOrtusAction> actions = new List<IOrtusAction>();

			if (CanPerformAction(match, actor, anteCard)) {
				actions.Add(new JoustSelectAnteAction(match, actor, anteCard, parentAction));
			}
			
			return actions;
		}
		
		/// <summary>
		/// Checks in order that the turn is in the ante-selection state, the actor is the active
		/// player, a card is given, and some fief of the actor holds it; the first failing check
		/// returns false.
		/// </summary>
		public static bool CanPerformAction(IMatch match, IPlayer actor, ICard anteCard)
		{
			if (match.CurrentTurn().CurrentTurnState != TurnState.JoustSelectAnte) {
				return false;
			}
			
			if (!match.CurrentTurn().ActivePlayer.Equals(actor)) {
				return false;
			}
			
			if (anteCard == null) {
				return false;
			}
			
			if (!actor.Fiefs.Any(fief => fief.Holdings.Any(card => card.Equals(anteCard)))) {
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Returns the first fief, in list order, whose anchor is the card or whose properties
		/// contain it, and null if none does; it reads Anchor and Properties rather than Holdings.
		/// </summary>
		public static IFief AnteOriginForCard(IPlayer actor, ICard anteCard)
		{
			foreach (IFief fief in actor.Fiefs) {
				if(fief.Anchor != null && fief.Anchor.Equals(anteCard)) {
					return fief;
				}
				else if (fief.Properties.Contains(anteCard)) {
					return fief;
				}
			}
			return null;
		}
		#endregion
	}
}
