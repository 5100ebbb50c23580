/*
 * Defines the main action that plays a Marketplace, Church, Cathedral or Land card from the
 * current player's hand onto one of their fiefs. The card's type picks the ActionType, the static
 * CanPerformAction overloads decide legality, and PossibleActions lists one candidate for each
 * fief that passes. Performing the action moves the card from the hand to the fief. For Land, it
 * also draws cards from the match's shared army deck into the actor's armies and records them in
 * TrainedArmies, so they are archived with the action.
 */
using System;
using System.Collections.Generic;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	[MainActionAttribute]
  	public class AddPropertyAction : OrtusAction, ISimpleCardAction
  	{
  		public ICard TriggerCard { get; set; }
  		
  		public IFief TargetFief { get; set; }
  		
  		/// <summary>
  		/// Holds the army cards drawn when a Land is placed. It is empty until PerformAction runs
  		/// and starts empty again in the copy constructor.
  		/// </summary>
  		public List<ICard> TrainedArmies { get; set; }
  		
  		/// <summary>
  		/// Maps the four property card types to their action types. Any other type throws, which
  		/// also makes the main constructor reject non-property cards.
  		/// </summary>
  		public static ActionType AddPropertyActionTypeForCard (CardType type)
  		{
  			switch (type) {
  				case CardType.Marketplace:
  					return ActionType.AddMarketplace;
  				case CardType.Church:
  					return ActionType.AddChurch;
  				case CardType.Cathedral:
  					return ActionType.AddCathedral;
  				case CardType.Land:
  					return ActionType.AddLand;
  				default:
  					throw new InvalidCardUsedForActionException("Unable to create AddPropertyAction with non-property card");
  			}
  		}
  		
    	/// <summary>
    	/// The card-type check happens in the base call through AddPropertyActionTypeForCard,
    	/// before the body runs.
    	/// </summary>
    	public AddPropertyAction(IMatch match, IPlayer actor, ICard card, IFief fief) : base(match,actor,AddPropertyActionTypeForCard(card.Type))
    	{   		
      		TriggerCard = card;
      		TargetFief = fief;
      		TrainedArmies = new List<ICard>();
    	}
    	
		// MARK: Constructor
   		public AddPropertyAction (IMatch match, AddPropertyAction other) : base(match, other) 
		{
			// The copy finds the card in the actor's hand and the fief among the actor's fiefs by
			// GUID, binding both to the new match's objects.
			TriggerCard = SafeLinq.FirstOrDefault (Actor.Hand, x=>x.GUID.Equals (other.TriggerCard.GUID));
			TargetFief = SafeLinq.FirstOrDefault (Actor.Fiefs, x=>x.GUID.Equals (other.TargetFief.GUID));
      		TrainedArmies = new List<ICard>();
		}
   
   		// MARK: Archival
    	public AddPropertyAction(ModelArchive archive) : base(archive) {}
    
    	public override void EncodeWithArchive (ModelArchive archive)
    	{
    		base.EncodeWithArchive(archive);
    		// The keys "a", "c" and "f" must match the ones DecodeWithArchive reads.
    		archive.EncodeListForKey("a", TrainedArmies);
      		archive.EncodeEncodableModelForKey("c", TriggerCard);
      		archive.EncodeEncodableModelForKey("f", TargetFief);
    	}
    
    	public override void DecodeWithArchive (ModelArchive archive)
    	{
    		base.DecodeWithArchive(archive);
    		TrainedArmies = archive.DecodeListForKey<ICard>("a");
      		TriggerCard = (ICard)archive.DecodeEncodableModelForKey("c");
      		TargetFief = (IFief)archive.DecodeEncodableModelForKey("f");
    	}
    
    	public override void LinkWithMatch (MatchLinker linker)
    	{
    		base.LinkWithMatch(linker);
    		
      		// Replaces the decoded card and fief with the match's own instances, found through the
      		// linker.
      		TriggerCard = linker.FindCard(TriggerCard);
      		TargetFief = linker.FindFief(TargetFief);
    	}
    	
    	// MARK: OrtusAction
    	public override bool CanPerformAction()
    	{
      		return AddPropertyAction.CanPerformAction(this.Match, Actor, TriggerCard, TargetFief);
    	}
    
    	public override void PerformAction()
    	{
    		// Places the card on the fief first, then takes it out of the actor's hand.
    		TargetFief.AddProperty(TriggerCard);
    		Actor.RemoveCard(TriggerCard);
    		
    		// Only Land trains troops. The count is taken after the land is added, but only the
    		// fief's Marketplaces affect it.
    		if (Type == ActionType.AddLand) {
    			int numberOfTroopsToDraw = AddPropertyAction.NumberOfTroopsToDrawForFief (TargetFief);
    			for (int i = 0; i < numberOfTroopsToDraw; ++i) {
    				// Each drawn card goes to the actor and is also kept in TrainedArmies.
    				ICard card = Match.SharedArmyDeck.PopCard();
    				Actor.AddArmyCard(card);
    				TrainedArmies.Add(card);
    			}
    		}
    	}
  
  		// MARK: Class Methods
  		public static List<CardType> PossibleTriggerCardTypes ()
		{
      		List<CardType> types = new List<CardType>();
      		types.Add(CardType.Marketplace);
      		types.Add(CardType.Church);
      		types.Add(CardType.Cathedral);
      		types.Add(CardType.Land);
      		return types;
		}
    
    	public static bool CanPerformAction(IMatch match, IPlayer actor, ICard card, IFief fief)
    	{
			// Each guard returns false at once: it must be the actor's turn, the turn must be
			// idle, and no main action may have been taken yet.
			if (!match.CurrentPlayer().Equals(actor)) { return false; }
			if (match.CurrentTurn().CurrentTurnState != TurnState.Idle) { return false; }
			if (match.CurrentTurn().HasHadMainAction()) { return false; }
      		// A null card fails here, before its Type is read.
      		if (card == null) { return false; }
      		if (!(PossibleTriggerCardTypes().Contains(card.Type))) { return false; }
      		// The card must be in the actor's hand and the fief must be one of the actor's own.
      		if (!actor.Hand.Contains(card)) { return false; }
      		if (!(actor.Fiefs.Contains(fief))) { return false; }

      		// Only Cathedral has an extra rule. It fails if any living player's fief already holds
      		// a Cathedral, so a second one can't be placed while one stands there.
      		switch (card.Type) {
      			case CardType.Marketplace:
      				break;
      			case CardType.Church:
      				break;
      			case CardType.Cathedral:
      				foreach (IPlayer player in match.LivingPlayers) {
      					foreach (IFief pFief in player.Fiefs) {
      						foreach (ICard property in pFief.Properties) {
      							if (property.Type == CardType.Cathedral) { return false; }
      						}
      					}
      				}
      				break;
      			case CardType.Land:
      				break;
      		}
      
      		return true;
    	}
    
    	public static bool CanPerformAction(IMatch match, IPlayer actor, ICard triggerCard)
    	{
    		if (triggerCard == null) { return false; }
    		
    		foreach (IFief fief in actor.Fiefs) {
    			if (CanPerformAction(match,actor,triggerCard,fief)) { return true; }
    		}
    		return false;
    	}
    
    	/// <summary>
    	/// A null trigger card gives an empty list, because every per-fief check rejects it.
    	/// </summary>
    	public static List<IOrtusAction> PossibleActions(IMatch match, IPlayer actor, ICard triggerCard)
    	{
    		List<IOrtusAction> possibleActions = new List<IOrtusAction>();
    		foreach (IFief fief in actor.Fiefs) {
    			if (CanPerformAction(match, actor, triggerCard, fief))
    				possibleActions.Add(new AddPropertyAction(match,actor,triggerCard,fief));
    		}
    		
    		return possibleActions;
    	}
    	
    	/// <summary>
    	/// Returns 2 if the fief holds at least one Marketplace and 1 otherwise. Two Marketplaces
    	/// still give 2, because the value is set, not added.
    	/// </summary>
    	public static int NumberOfTroopsToDrawForFief (IFief fief)
    	{
    		int numberOfTroopsToDraw = 1;
    		foreach (ICard property in fief.Properties) {
    			if (property.Type == CardType.Marketplace) {
    				numberOfTroopsToDraw = 2;
    			}
    		}
    		
    		return numberOfTroopsToDraw;
    	}
  	}
}
