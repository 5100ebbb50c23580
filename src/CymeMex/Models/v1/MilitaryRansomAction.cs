/*
 * Records which of a battle side's lords and which of its fief cards it offers as ransom, and when
 * performed hands the chosen properties to the parent attack as ransom spoils. The two lists are
 * edited through the Can, Add and Remove pairs, and the action is performable only when they are
 * balanced, one property per lord, in that side's ransom turn state. The copy constructor rebinds
 * each chosen card by GUID into the target match, looking lords up in the actor's force and
 * properties in the actor's fiefs, and throws if any card is missing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class MilitaryRansomAction : OrtusAction, IOrtusAction, IMilitaryRansomAction,  ISubAction, IGloballyIdentifiable, IMatchLinkable, IMinimizable, IModelArchivable
	{
		/// <summary>
		/// Lords offered for ransom, taken from the actor's force; must be as long as
		/// ransomedProperties for the action to be performable.
		/// </summary>
		private List<ICard> ransomedLords;
		/// <summary>
		/// Fief anchors or properties given up; PerformAction passes each to the attack's ransom
		/// spoils.
		/// </summary>
		private List<ICard> ransomedProperties;
		
		public MilitaryRansomAction (IMatch match, IPlayer actor, IAttackAction parentAction) : base(match, actor, ActionType.AttackRansom)
		{
			ParentAction = parentAction;
			ransomedLords = new List<ICard>();
			ransomedProperties = new List<ICard>();
		}
		
		public MilitaryRansomAction (IMatch match, MilitaryRansomAction other) : base(match, other)
		{
			ParentAction = (IParentAction)match.CurrentTurn().Actions.FirstOrDefault(x => x.GUID.Equals(other.ParentAction.GUID));
			ransomedLords = new List<ICard>();
			ransomedProperties = new List<ICard>();
			
			// Lords are looked up in the actor's force of the parent attack in the target match.
			IMilitaryForce force = this.AttackAction.MilitaryForceForPlayer(this.Actor);

			foreach (ICard card in other.ransomedLords) {
				bool foundCard = false;
				foreach (CardOriginPair pair in force.CardOriginPairs) {
					ICard tmpCard = pair.Card;
					
					if(tmpCard.GUID.Equals(card.GUID)) {
						ransomedLords.Add(tmpCard);
						foundCard = true;
						break;
					}
				}
				
				if(!foundCard) {
					throw new Exception("could not find card "+card+" creating ransom action");
				}
			}
			
			foreach(ICard card in other.ransomedProperties) {
				ICard tmpCard = null;
				// Each fief is checked anchor first, then its properties; both loops stop once a
				// card is found.
				for(int j = 0; j < this.Actor.Fiefs.Count && tmpCard == null; j++) {
					IFief fief = this.Actor.Fiefs[j];
					
					if (fief.Anchor.GUID.Equals(card.GUID)) {
						tmpCard = fief.Anchor;
					} else {
						for (int i = 0; i < fief.Properties.Count && tmpCard == null; i++) {
							ICard tmpCard2 = fief.Properties[i];
							if (tmpCard2.GUID.Equals(card.GUID)) {
								tmpCard = tmpCard2;
							}
						}
					}

				}
				
				if(tmpCard != null) {
					ransomedProperties.Add(tmpCard);
				} else {
					throw new Exception("could not find card "+card+" creating ransom action");
				}
			}
		}
		
		public MilitaryRansomAction (ModelArchive archive) : base(archive)
		{
		}
		
		#region state
		public IParentAction ParentAction { get; set; }
		
		public IAttackAction AttackAction {
			get {
				return (IAttackAction)ParentAction;
			}
		}
		#endregion
		
		#region Encodable
		public override void EncodeWithArchive (ModelArchive archive)
		{
			base.EncodeWithArchive(archive);
			
			archive.EncodeListForKey<ICard>("l", ransomedLords);
			archive.EncodeListForKey<ICard>("p", ransomedProperties);
			archive.EncodeEncodableModelForKey("a", ParentAction);
		}
		
		public override void DecodeWithArchive (ModelArchive archive)
		{
			base.DecodeWithArchive(archive);
			
			ransomedLords = archive.DecodeListForKey<ICard>("l");
			ransomedProperties = archive.DecodeListForKey<ICard>("p");
			ParentAction = (IParentAction)archive.DecodeEncodableModelForKey("a");
		}
		#endregion
		
		#region IMatchLinkable
		public override void LinkWithMatch (MatchLinker linker)
		{
			base.LinkWithMatch(linker);
			ParentAction = (IParentAction)linker.FindAction(ParentAction);
			
			ransomedLords = linker.FindCards(ransomedLords);
			ransomedProperties = linker.FindCards(ransomedProperties);
		}
		#endregion
		
		public bool IsBalanced ()
		{
			// Two lords with two properties balance; two lords with one property do not, and
			// CanPerformAction then returns false.
			return (ransomedLords.Count == ransomedProperties.Count);
		}
		
		#region lords
		/// <summary>
		/// A lord can be ransomed if not already chosen, of a lord type, in the actor's own force,
		/// and not played from hand.
		/// </summary>
		public bool CanRansomLord(ICard card)
		{
			IMilitaryForce force;
			// The side is picked by comparing the actor with the attack's actor.
			if (AttackAction.Actor.Equals(Actor)) {
				force = AttackAction.AttackForce;
			} else {
				force = AttackAction.DefenseForce;
			}
			
			if (ransomedLords.Contains(card)) {
				return false;
			}
			
			if (!card.Type.IsLordCardType()) {
				return false;
			}
			
			if (!force.ContainsCard(card)) {
				return false;
			}
			// Only the first pair holding the card is checked for a hand origin.
			foreach (CardOriginPair cardOrigin in force.CardOriginPairs) {
				if (cardOrigin.Card.Equals(card)) {
					if (cardOrigin.Origin.Matches(GameLocation.Hand)) {
						return false;
					}
					break;
				}
			}
			
			return true;
		}
		
		public bool CanUnransomLord(ICard card)
		{
			return ransomedLords.Contains(card);
		}
		
		public void AddRansomedLord(ICard card)
		{
			// Adds with no check of its own; the rules live in CanRansomLord.
			ransomedLords.Add(card);
		}
		
		public void RemoveRansomedLord(ICard card)
		{
			// List.Remove drops only the first occurrence and does nothing when the card is
			// absent.
			ransomedLords.Remove(card);
		}
		
		/// <summary>
		/// A read-only wrapper over the live list, so later edits show through it.
		/// </summary>
		public ReadOnlyCollection<ICard> RansomedLords {
			get {
				return ransomedLords.AsReadOnly();
			}
		}
		#endregion
		
		#region property
		/// <summary>
		/// A property is eligible if not already chosen and it is the anchor or a property of one
		/// of the actor's fiefs.
		/// </summary>
		public bool CanRansomProperty(ICard card)
		{
			if (ransomedProperties.Contains(card)) {
				return false;
			}
			
			bool isInActorFief = false;
			foreach (IFief fief in Actor.Fiefs) {
				if (card.Equals(fief.Anchor) || fief.Properties.Contains(card)) {
					isInActorFief = true;
				}
			}
			
			return isInActorFief;
		}
		
		public bool CanUnransomProperty(ICard card)
		{
			return ransomedProperties.Contains(card);
		}
		
		public void AddRansomedProperty(ICard card)
		{
			ransomedProperties.Add(card);
		}
		
		public void RemoveRansomedProperty(ICard card)
		{
			ransomedProperties.Remove(card);
		}
		
		public ReadOnlyCollection<ICard> RansomedProperties {
			get {
				return ransomedProperties.AsReadOnly();
			}
		}
		#endregion
		
		#region IOrtusAction impl
		public override bool CanPerformAction ()
		{
			return CanPerformAction(this.Match, this.Actor, this.AttackAction) && IsBalanced();
		}

		public override void PerformAction ()
		{
			// Only the properties go to the attack; the lords stay readable through RansomedLords.
			foreach (ICard card in ransomedProperties) {
				AttackAction.AddRansomSpoils(card);
			}
		}
		#endregion
		
		#region static
		/// <summary>
		/// The attacker ransoms in the attacker-ransom state and the defender in the
		/// defender-ransom state; there is no side flag, so the actor alone decides which side
		/// applies.
		/// </summary>
		public static bool CanPerformAction(IMatch match, IPlayer actor, IAttackAction parentAction)
		{
			if (match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForAttackerRansom && parentAction.Actor.Equals(actor)) {
				return true;
			} else if (match.CurrentTurn().CurrentTurnState == TurnState.BattleWaitingForDefenderRansom && parentAction.TargetPlayer.Equals(actor)) {
				return true;
			}
			return false;
		}
		#endregion
	}
}
