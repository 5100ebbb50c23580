/*
 * Resolves objects that carry only a GUID, such as copies produced by deserialization, to the live
 * instances held by the wrapped match. Each Find method looks for one kind of object by comparing
 * GUIDs with the match's players, fiefs, army hands, center cards and other containers, and
 * returns the first hit. The plural forms overwrite each list element in place and return the same
 * list. FindCard first narrows its search by card type through the more specific finders, then
 * scans the general containers.
 */
using System;
using System.Collections.Generic;

namespace CymeMex.Models.v1 {
	public class MatchLinker {
		public MatchLinker(IMatch match) {
			Match = match;
		}
	
		public IMatch Match { get; set; }
		
		/// <summary>
		/// Actions are looked up through the match by GUID; a null input yields null.
		/// </summary>
		public IOrtusAction FindAction(IOrtusAction action) {
			if(action == null) {
				return null;
			}

			return Match.ActionWithIdentifier(action.GUID);
		}

		/// <summary>
		/// Mutates the passed list: each element is replaced by its counterpart in the match, and
		/// the same list instance is returned.
		/// </summary>
		public List<IOrtusAction> FindActions(List<IOrtusAction> actions) {
			for(int i = 0; i < actions.Count; i++) {
				actions[i] = FindAction(actions[i]);
			}

			return actions;
		}
		
		public ISubAction FindSubAction(ISubAction subAction) {
			IOrtusAction action = Match.ActionWithIdentifier(subAction.GUID);

			// If the action found under the GUID is not a sub-action, the result is null rather
			// than an object of the wrong type.
			if(action is ISubAction) {
				return (ISubAction) action;
			} else {
				return null;
			}
		}
		
		public List<ISubAction> FindSubActions(List<ISubAction> subActions) {
			for(int i = 0; i < subActions.Count; i++) {
				subActions[i] = FindSubAction(subActions[i]);
			}

			return subActions;
		}

		/// <summary>
		/// Searches in a fixed order and returns the first GUID hit. A card found nowhere is
		/// returned unchanged, so callers cannot use null to tell a resolved card from an
		/// unresolved one. Example: a Banner-typed reference whose GUID appears only in a player's
		/// hand is not found among the banners and is then returned by the hand scan.
		/// </summary>
		public ICard FindCard(ICard referenceCard) {
			if(referenceCard == null) {
				return null;
			}

			if(referenceCard.Type.IsArmyCardType()) {
				ICard armyCard = FindArmyCard(referenceCard);
				if(armyCard != null) {
					return armyCard;
				}
			}

			if(referenceCard.Type.IsArmyLeaderAnchorType()) {
				ICard armyLeaderCard = FindArmyLeaderCard(referenceCard);
				if(armyLeaderCard != null) {
					return armyLeaderCard;
				}
			}

			//check fief cards
			if(referenceCard.Type.IsFiefAnchorCardType() || referenceCard.Type.IsPropertyType() || referenceCard.Type.IsLordCardType()) {
				ICard fiefCard = FindFiefCard(referenceCard);
				if(fiefCard != null) {
					return fiefCard;
				}
			}

			//check viking army cards
			if(referenceCard.Type.IsVikingCardType()) {
				ICard vikingCard = FindVikingArmyCard(referenceCard);
				if(vikingCard != null) {
					return vikingCard;
				}
			}

			// Battle and joust cards are returned as the reference itself, with no lookup.
			if(referenceCard.Type.IsBattleCardType()) {
				return referenceCard;
			}
			
			if(referenceCard.Type.IsJoustCardType()) {
				return referenceCard;
			}

			//check for the king
			if(referenceCard.Type == CardType.King && Match.KingCard.GUID == referenceCard.GUID) {
				return Match.KingCard;
			}

			//check for banners
			if(referenceCard.Type == CardType.Banner) {
				foreach(IPlayer player in Match.Players) {
					foreach(ICard playerBannerCard in player.BannersContainer.BannerCards) {
						if(playerBannerCard.GUID == referenceCard.GUID) {
							return playerBannerCard;
						}
					}
				}
			}

			//check hands
			foreach(IPlayer player in Match.Players) {
				foreach(ICard playerHandCard in player.Hand) {
					if(playerHandCard.GUID == referenceCard.GUID) {
						return playerHandCard;
					}
				}
			}

			//check towers
			foreach(IPlayer player in Match.Players) {
				foreach(ICard playerTowerCard in player.Towers) {
					if(playerTowerCard.GUID == referenceCard.GUID) {
						return playerTowerCard;
					}
				}
			}

			//check player decks
			foreach(IPlayer player in Match.Players) {
				foreach(ICard playerDeckCard in player.Deck.Cards) {
					if(playerDeckCard.GUID == referenceCard.GUID) {
						return playerDeckCard;
					}
				}
			}

			//check player discard piles
			foreach(IPlayer player in Match.Players) {
				foreach(ICard playerDiscardCard in player.DiscardPile) {
					if(playerDiscardCard.GUID == referenceCard.GUID) {
						return playerDiscardCard;
					}
				}
			}

			//check match joust banner card
			if(Match.JoustBannerCard != null && Match.JoustBannerCard.GUID == referenceCard.GUID) {
				return Match.JoustBannerCard;
			}

			//check match center cards
			foreach(ICard centerCard in Match.CenterCards) {
				if(centerCard.GUID == referenceCard.GUID) {
					return centerCard;
				}
			}

			//check players on joust
			foreach(IPlayer player in Match.Players) {
				foreach(ICard playerJoustCard in player.JoustCards) {
					if(playerJoustCard.GUID == referenceCard.GUID) {
						return playerJoustCard;
					}
				}
			}

			return referenceCard;
		}

		/// <summary>
		/// Unlike FindPlayers, entries that cannot be resolved stay as their reference cards
		/// instead of becoming null, because FindCard falls back to its input.
		/// </summary>
		public List<ICard> FindCards(List<ICard> cards) {
			for(int i = 0; i < cards.Count; i++) {
				cards[i] = FindCard(cards[i]);
			}
			
			return cards;
		}

		/// <summary>
		/// Only the players' army hands are searched; a null result means no match, which lets
		/// FindCard go on to other containers.
		/// </summary>
		public ICard FindArmyCard(ICard referenceCard) {
			if(referenceCard == null) {
				return null;
			}

			//check army hands
			foreach(IPlayer player in Match.Players) {
				foreach(ICard playerArmyCard in player.ArmyHand) {
					if(playerArmyCard.GUID == referenceCard.GUID) {
						return playerArmyCard;
					}
				}
			}

			return null;
		}

		public IArmyLeader FindArmyLeader(IArmyLeader referenceLeader) {
			if(referenceLeader == null) {
				return null;
			}

			foreach(IPlayer player in Match.Players) {
				foreach(IArmyLeader playerLeader in player.ArmyLeaders) {
					if(playerLeader.GUID == referenceLeader.GUID) {
						return playerLeader;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Leader anchors are checked before center cards; null leaders and null anchors are
		/// skipped.
		/// </summary>
		public ICard FindArmyLeaderCard(ICard referenceLeaderCard) {
			if(referenceLeaderCard == null) {
				return null;
			}

			//first check for matches that are armyleader cards already
			foreach(IPlayer player in Match.Players) {
				foreach(IArmyLeader playerLeader in player.ArmyLeaders) {
					if(playerLeader != null && playerLeader.Anchor != null && playerLeader.Anchor.GUID == referenceLeaderCard.GUID) {
						return playerLeader.Anchor;
					}
				}
			}

			//then check match center
			foreach(ICard centerCard in Match.CenterCards) {
				if(centerCard.GUID == referenceLeaderCard.GUID) {
					return centerCard;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Only the vikings player's army hand is searched, not the regular players' hands.
		/// </summary>
		public ICard FindVikingArmyCard(ICard referenceCard) {
			if(referenceCard == null) {
				return null;
			}
			
			foreach(ICard card in Match.VikingsPlayer.ArmyHand) {
				if(card.GUID == referenceCard.GUID) {
					return card;
				}
			}
			
			return null;
		}

		public IFief FindFief(IFief referenceFief) {
			if(referenceFief == null) {
				return null;
			}

			foreach(IPlayer player in Match.Players) {
				foreach(IFief playerFief in player.Fiefs) {
					if(playerFief.GUID == referenceFief.GUID) {
						return playerFief;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// The reference's card type chooses which part of each fief is compared: the anchor, the
		/// property list or the lord. A card of any other type never matches here.
		/// </summary>
		public ICard FindFiefCard(ICard referenceFiefCard) {
			if(referenceFiefCard == null) {
				return null;
			}

			foreach(IPlayer player in Match.Players) {
				foreach(IFief playerFief in player.Fiefs) {
					//first check anchor
					if(referenceFiefCard.Type.IsFiefAnchorCardType()) {
						if(playerFief.Anchor.GUID == referenceFiefCard.GUID) {
							return playerFief.Anchor;
						}
					} else if(referenceFiefCard.Type.IsPropertyType()) {
						//then check properties
						foreach(ICard playerFiefPropertyCard in playerFief.Properties) {
							if(playerFiefPropertyCard.GUID == referenceFiefCard.GUID) {
								return playerFiefPropertyCard;
							}
						}
					} else if(referenceFiefCard.Type.IsLordCardType()) {
						//then check lords
						if(playerFief.Lord != null && playerFief.Lord.GUID == referenceFiefCard.GUID) {
							return playerFief.Lord;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// The vikings player is checked before the regular players.
		/// </summary>
		public IPlayer FindPlayer(IPlayer referencePlayer) {
			if(referencePlayer == null) {
				return null;
			}
		
			if(Match.VikingsPlayer.GUID == referencePlayer.GUID) {
				return Match.VikingsPlayer;
			}
			
			foreach(IPlayer player in Match.Players) {
				if(player.GUID == referencePlayer.GUID) {
					return player;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Players that cannot be found are replaced by null in the returned list, which is the
		/// same list that was passed in.
		/// </summary>
		public List<IPlayer> FindPlayers(List<IPlayer> referencePlayers) {
			for(int i = 0; i < referencePlayers.Count; i++) {
				referencePlayers[i] = FindPlayer(referencePlayers[i]);
			}
			
			return referencePlayers;
		}

		/// <summary>
		/// Only the regular players' decks are compared by GUID.
		/// </summary>
		public IFiniteDeck FindPlayerDeck(IFiniteDeck referenceDeck) {
			if(referenceDeck == null) {
				return null;
			}

			foreach(IPlayer player in Match.Players) {
				if(player.Deck.GUID == referenceDeck.GUID) {
					return player.Deck;
				}
			}

			return null;
		}
	}
}
