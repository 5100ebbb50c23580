/*
 * Defines a main action in which the current player uses a Monk that is lord of one of their fiefs
 * to target another player who holds cards. An instance is built in one of three ways: directly,
 * as a copy bound to another match, or from an archive. An archived instance holds detached card
 * and player references, and LinkWithMatch swaps them for the match's own objects. The static
 * CanPerformAction overloads hold the legality rules, and PossibleActions yields one candidate
 * action for each living player who passes them.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[MainActionAttribute]
  	public class AbbotRevealAction : OrtusAction, ISimpleCardAction
  	{
    	// MARK: Properties
    	public ICard TriggerCard { get; set; }
    	public IPlayer TargetPlayer { get; set; }
    
    	// MARK: Constructor
    	public AbbotRevealAction(IMatch match, IPlayer actor, ICard card, IPlayer target) : base(match, actor, ActionType.AbbotReveal)
    	{
      		// Rejects any card that is not a Monk, so the action can't be built with the wrong
      		// card even before legality is checked.
      		if (!(PossibleTriggerCardTypes()).Contains(card.Type)) {
        		throw new InvalidCardUsedForActionException("Unable to create AbbotRevealAction with non-abbot card");
      		}
      		
      		TriggerCard = card;
      		TargetPlayer = target;
    	}
    	
    	// MARK: Constructor
    	public AbbotRevealAction(IMatch match, AbbotRevealAction other) : base(match, other)
    	{
    		// Resolves the target and the monk by GUID inside the given match, so the copy refers
    		// to that match's objects and not the source's. The monk is looked up as the lord of
    		// one of the actor's fiefs, not in the hand.
    		TargetPlayer = SafeLinq.FirstOrDefault (match.Players, x=> x.GUID.Equals (other.TargetPlayer.GUID));
    		TriggerCard = SafeLinq.FirstOrDefault (Actor.Fiefs, x=> x.Lord != null && x.Lord.GUID.Equals (other.TriggerCard.GUID)).Lord;
    	}
    
    	// MARK: Archival
    	public AbbotRevealAction(ModelArchive archive) : base(archive) {}
    
    	public override void EncodeWithArchive (ModelArchive archive)
    	{
   			base.EncodeWithArchive(archive);
      		// The keys "c" and "p" must match the ones DecodeWithArchive reads.
      		archive.EncodeEncodableModelForKey("c", TriggerCard);
			archive.EncodeEncodableModelForKey("p", TargetPlayer);
    	}
    	
   		public override void DecodeWithArchive (ModelArchive archive)
    	{
    		base.DecodeWithArchive(archive);
      		TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
      		TargetPlayer = (IPlayer)archive.DecodeEncodableModelForKey("p");
  		}
    
    	// MARK: Link
    	public override void LinkWithMatch (MatchLinker linker)
    	{
    		base.LinkWithMatch(linker);
    		
      		// Replaces the decoded card and player with the match's own instances, so it has to
      		// run after DecodeWithArchive.
      		TriggerCard = linker.FindCard(TriggerCard);
			TargetPlayer = linker.FindPlayer(TargetPlayer);
    	}
    
    	// MARK: OrtusAction
    	public override bool CanPerformAction()
    	{
      		return AbbotRevealAction.CanPerformAction(this.Match, Actor, TriggerCard, TargetPlayer);
    	}
    
    	public override void PerformAction()
    	{
    	}
    	
    	// MARK: Class Methods
    	public static List<CardType> PossibleTriggerCardTypes()
    	{
      		List<CardType> types = new List<CardType>();
      		types.Add(CardType.Monk);
      		return types;
    	}
    
    	public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card, IPlayer target)
    	{
      		// Each guard returns false at once: it must be the actor's turn, the turn must be
      		// idle, and no main action may have been taken this turn yet.
      		if (!match.CurrentPlayer().Equals(actor)) { return false; }
      		if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) { return false; }
      		if (match.CurrentTurn().HasHadMainAction()) { return false; }
      		if (!(PossibleTriggerCardTypes()).Contains(card.Type)) { return false; }
			// A player can't target themselves, and the target must hold at least one card.
			if (actor.Equals(target)) { return false; }
			if (target.Hand.Count <= 0) { return false; }
			
      		// The monk must sit as lord of one of the actor's fiefs. A monk anywhere else leaves
      		// objectFief null, and the check fails.
      		IFief objectFief = null;
      		foreach (IFief fief in actor.Fiefs) {
      			if (fief.Lord != null && fief.Lord.Equals(card)) {
      				objectFief = fief;
      				break;
      			}
      		}
      		
      		if (objectFief == null) { return false; }
			  		
      		// That fief also needs at least one property whose type IsReligiousPropertyType
      		// accepts.
      		bool containsReligiousPropertyType = false;
      		foreach (ICard property in objectFief.Properties) {
      			if (property.Type.IsReligiousPropertyType()) {
      				containsReligiousPropertyType = true;
      				break;
      			}
      		}
      		
      		if (!containsReligiousPropertyType) { return false; }
      
      		return true;
    	}
    
    	public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard)
    	{
    		// True if any living player is a legal target. The actor never qualifies, because the
    		// self-target check rejects them.
    		foreach (IPlayer player in match.LivingPlayers) {
    			if (CanPerformAction(match,actor,triggerCard,player)) { return true; }
    		}
    		return false;
    	}
    
    	public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
    	{
      		List<IOrtusAction> possibleActions = new List<IOrtusAction>();
      		
    		// Builds one action per legal living target. For example, with three living opponents
    		// and one of them holding an empty hand, two actions result.
    		foreach (IPlayer player in match.LivingPlayers) {
      			if (CanPerformAction(match, actor, triggerCard, player))
        			possibleActions.Add(new AbbotRevealAction(match,actor,triggerCard,player));
    		}
    		
      		return possibleActions;
    	}
  	}
}
