/*
 * Tracks how one side of an attack spreads its incoming damage over cards: the blocking force and,
 * for the defending side, the actor's towers, a sieged fief's anchor or a raided fief's
 * properties. Amounts live in a card-to-amount dictionary that AssignDamage and
 * ClearAssignedDamage change and that copying, decoding and linking replace. CanAssignDamage and
 * MaxAssignableDamage judge choices against a budget spent in a fixed order: force first, then
 * towers, then the fief. AutoAssignRequiredDamage fills the dictionary in that same order. After
 * decoding, LinkWithMatch must run to swap the archived cards, action and player for the match's
 * own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable()]
	public class DamageAssignment : IMatchLinkable, IModelArchivable, IDamageAssignment
	{
		public DamageAssignment (IPlayer actor, IAttackAction attackAction, bool isAttacker)
		{
			Actor = actor;
			AttackAction = attackAction;
			IsAttackerDamageAssignment = isAttacker;

			assignmentDictionary = new Dictionary <ICard, int> ();
		}
		
		/// <summary>
		/// Rebuilds another assignment against the given match by GUID. Actor and AttackAction are
		/// set first because BlockingForceCardOriginPairs reads AttackAction and
		/// IsAttackerDamageAssignment. Each assigned card is then searched for in the blocking
		/// force, the target player's towers and, for sieges and raids, the target fief's holdings.
		/// A later hit overrides an earlier one, and a card found nowhere throws.
		/// </summary>
		public DamageAssignment (IMatch match, DamageAssignment other)
		{
			Actor = SafeLinq.FirstOrDefault (match.Players, x => x.GUID.Equals(other.Actor.GUID));
			AttackAction = (IAttackAction)(SafeLinq.FirstOrDefault (match.CurrentTurn().Actions, x => x.GUID.Equals (other.AttackAction.GUID)));

			IsAttackerDamageAssignment = other.IsAttackerDamageAssignment;
			
			ReadOnlyCollection <CardOriginPair> blockingForce = BlockingForceCardOriginPairs ();
			
			assignmentDictionary = new Dictionary <ICard, int> ();
			
			foreach (KeyValuePair <ICard, int> pair in other.assignmentDictionary) 
			{
				ICard card = pair.Key;
				
				ICard foundCard = null;
				foreach (CardOriginPair cardOriginPair in blockingForce)
				{
					if (cardOriginPair.Card.GUID.Equals(card.GUID))
					{
						foundCard = cardOriginPair.Card;
						break;
					}
				}
				
				foreach (ICard towerCard in AttackAction.TargetPlayer.Towers)
				{
					if (towerCard.GUID.Equals (card.GUID))
					{
						foundCard = towerCard;
						break;
					}
				}
				
				if ((AttackAction.Type == ActionType.AttackSiege) ||
				    (AttackAction.Type == ActionType.AttackRaid))
				{
					IFief fief = AttackAction.TargetFief;
					
					foreach (ICard foundInFief in fief.Holdings)
					{
						if (foundInFief.GUID.Equals (card.GUID))
						{
							foundCard = foundInFief;
							break;
						}
					}
				}
				
				if (foundCard != null )
				{
					assignmentDictionary.Add (foundCard, pair.Value);
				}
				else
				{
					throw new Exception ("could not find card " + card + " when constructing DamageAssignment");
				}
			}
		}

		/// <summary>
		/// Leaves every property unset, the dictionary included; DecodeWithArchive has to run
		/// before any other member is used.
		/// </summary>
		public DamageAssignment (ModelArchive archive)
		{
		}

		protected IAttackAction AttackAction {get; set;}
		protected IPlayer Actor {get; set;}
		Dictionary <ICard, int> assignmentDictionary {get; set;}
		public bool IsAttackerDamageAssignment { get; set; }

		/// <summary>
		/// The attacker's side absorbs the defense's damage, and the defender's side absorbs the
		/// attack's damage.
		/// </summary>
		public int IncomingDamage ()
		{
			if (IsAttackerDamageAssignment)
			{
				return AttackAction.DefenseDamage ();
			}
			return AttackAction.AttackDamage ();
		}

		public int AssignedDamage ()
		{
			int assignedDamage = 0;
			
			foreach (KeyValuePair <ICard, int> pair in assignmentDictionary)
			{
				assignedDamage += pair.Value;
			}
			
			return assignedDamage;
		}

		/// <summary>
		/// Returns this side's own force; callers here treat a null force as empty.
		/// </summary>
		public IMilitaryForce BlockingForce ()
		{
			if (IsAttackerDamageAssignment)
			{
				return AttackAction.AttackForce;
			}
			return AttackAction.DefenseForce;
		}
		
		private ReadOnlyCollection <CardOriginPair> BlockingForceCardOriginPairs ()
		{
			IMilitaryForce blockingForce = BlockingForce ();
			if (blockingForce == null)
			{
				return new List <CardOriginPair> ().AsReadOnly ();
			}
			return blockingForce.CardOriginPairs;
		}
		
		/// <summary>
		/// The attack's actor for the attacker's side, otherwise the target player.
		/// </summary>
		public IPlayer BlockingPlayer ()
		{
			if (IsAttackerDamageAssignment)
			{
				return AttackAction.Actor;
			}
			return AttackAction.TargetPlayer;
		}
		
		
		/// <summary>
		/// A snapshot copy, so later assignments do not show up in it.
		/// </summary>
		public ReadOnlyCollection <KeyValuePair <ICard, int>> AssignmentPairs
		{
			get {
				return new List <KeyValuePair <ICard, int>> (assignmentDictionary).AsReadOnly ();
			}
		}

		#region implemented abstract members of SerializableModel

		public void EncodeWithArchive (ModelArchive archive)
		{
			archive.EncodeBoolForKey ("i", IsAttackerDamageAssignment);
			archive.EncodeComplexDictionaryForKey <ICard, int> ("d", assignmentDictionary);
			archive.EncodeEncodableModelForKey ("aa", AttackAction);
			archive.EncodeEncodableModelForKey ("a", Actor);
		}

		public void DecodeWithArchive (ModelArchive archive)
		{
			IsAttackerDamageAssignment = archive.DecodeBoolForKey ("i");
			assignmentDictionary = archive.DecodeComplexDictionaryForKey <ICard, int> ("d");
			AttackAction = (IAttackAction)archive.DecodeEncodableModelForKey ("aa");
			Actor = (IPlayer)archive.DecodeEncodableModelForKey ("a");
		}

		#endregion

		/// <summary>
		/// Builds a new dictionary because each key is replaced by the linker's card; the amounts
		/// carry over unchanged.
		/// </summary>
		public void LinkWithMatch (MatchLinker linker) {
			Dictionary <ICard, int> linkedDictionary = new Dictionary<ICard, int> ();

			foreach (ICard card in assignmentDictionary.Keys) {
				linkedDictionary.Add (linker.FindCard (card), assignmentDictionary[card]);
			}

			assignmentDictionary = linkedDictionary;
			AttackAction = (IAttackAction)linker.FindAction (AttackAction);
			Actor = linker.FindPlayer (Actor);
		}


		/// <summary>
		/// Caps one card: 1 for a force card; on the defending side, 1 for a tower, the anchor's
		/// full hit points in a siege, and 1 for a raided property; 0 for anything else. The force
		/// is checked first, so a force card that is also a tower counts as a force card.
		/// </summary>
		public int MaxAssignableDamageForCard (ICard card)
		{
			IMilitaryForce blockingForce = BlockingForce ();
			if ((blockingForce != null) &&
			    (blockingForce.ContainsCard (card)))
			{
				return 1;
			}
			
			if (! IsAttackerDamageAssignment)
			{
				if (Actor.Towers.Contains (card))
				{
					return 1;
				}
				
				if ((AttackAction.Type == ActionType.AttackSiege) &&
				    (AttackAction.TargetFief.Anchor.Equals (card)))
				{
					return card.Type.TypeHitPoints ();
				}
				
				if ((AttackAction.Type == ActionType.AttackRaid) &&
				    (AttackAction.TargetFief.Properties.Contains (card)))
				{
					return 1;
				}
			}
			
			return 0;
		}
		
		
		/// <summary>
		/// Sums the per-card caps over every possible target, then limits the total to
		/// IncomingDamage. For example, a defender with 2 force cards and 1 tower, in a siege whose
		/// anchor has 3 hit points, can take 2 + 1 + 3 = 6, but only 4 if IncomingDamage is 4.
		/// </summary>
		public int MaxAssignableDamage ()
		{	
			int maxAssignableDamage = 0;
			
			// military force
			maxAssignableDamage += BlockingForceCardOriginPairs ().Count;
			
			if (! IsAttackerDamageAssignment)
			{
				// towers
				maxAssignableDamage += Actor.Towers.Count;
				
				if (AttackAction.Type == ActionType.AttackSiege)
				{
					maxAssignableDamage
						+= AttackAction.TargetFief.Anchor.Type.TypeHitPoints ();
				} 
				else if (AttackAction.Type == ActionType.AttackRaid) 
				{
					maxAssignableDamage += AttackAction.TargetFief.Properties.Count;
				}
			}
			
			return Math.Min (maxAssignableDamage, IncomingDamage ());
		}
		
		
		/// <summary>
		/// Checks one proposed amount for one card. Each force card is assumed to take 1 first,
		/// then each tower, and the fief gets what is left. For example, 5 incoming against 2 force
		/// cards and 2 towers leaves 3 after forces and 1 after towers. Cards outside every layer
		/// are refused, and so is every non-force card on the attacker's side.
		/// </summary>
		public bool CanAssignDamage (ICard card, int damage) 
		{
			IMilitaryForce blockingForce = BlockingForce ();
			int incomingDamage = IncomingDamage ();
			
			if ((blockingForce != null) &&
			    (blockingForce.ContainsCard (card)))
			{
				return CanAssignDamageToCardInForce (blockingForce, incomingDamage, card, damage);
			}
			
			if (! IsAttackerDamageAssignment)
			{
				//assume all damage assigned to forces first
				int damageAfterForces = incomingDamage - BlockingForceCardOriginPairs ().Count;
				
				if (Actor.Towers.Contains (card))
				{
					return (CanAssignDamageToTower (damageAfterForces, card, damage));
				}
				
				int damageAfterForcesAndTowers = damageAfterForces - Actor.Towers.Count;
				
				if (AttackAction.Type == ActionType.AttackSiege)
				{
					return CanAssignDamageToCastleInSeige 
						(damageAfterForcesAndTowers, card, damage);
				}
				
				if (AttackAction.Type == ActionType.AttackRaid)
				{
					return CanAssignDamageToPropertyInRaid 
						(damageAfterForcesAndTowers, card, damage);
				}
			}
			
			return false;
		}
		
		private int DamageAssignedToOtherCards (ICard card)
		{
			int damage = 0;
			
			foreach (KeyValuePair <ICard, int> pair in assignmentDictionary)
			{
				if (! pair.Key.Equals (card))
				{
					damage += pair.Value;
				}
			}
			return damage;
		}
		
		/// <summary>
		/// A force card accepts only its full TypeHitPoints, and only while that plus the damage on
		/// all other cards fits within the incoming damage. It accepts 0 only when the force has
		/// more cards than there is incoming damage.
		/// </summary>
		private bool CanAssignDamageToCardInForce (IMilitaryForce force, int incomingDamage,
		                                           ICard card, int damage)
		{
			if ((force != null) &&
			    (force.ContainsCard (card)))
			{
				if (damage == card.Type.TypeHitPoints ())
				{
					int damageToOtherCards = DamageAssignedToOtherCards (card);
					
					if (damageToOtherCards + damage <= incomingDamage)
					{
						return true;
					}
				}
				else 
				{
					int outsideCardsCount = BlockingForceCardOriginPairs ().Count;
					
					if ((damage == 0) &&
					    (outsideCardsCount > incomingDamage))
					{
						// there are outside cards but the incoming damage has been filled with
						// cards inside the force instead
						return true;
					}
				}
			}
			
			return false;
		}
		
		private int DamageAssignedToOtherTowers (ICard card)
		{
			int damage = 0;
			
			foreach (KeyValuePair <ICard, int> pair in assignmentDictionary)
			{
				if (Actor.Towers.Contains (pair.Key) && 
				    (! pair.Key.Equals (card)))
				{
					damage += pair.Value;
				}
			}
			return damage;
		}
		
		/// <summary>
		/// A tower takes exactly 1 if the other towers' damage plus 1 fits what is left after
		/// forces. It may take 0 only if there are more towers than that remainder. With 3 left and
		/// 2 towers, 0 is refused, so both towers must take 1.
		/// </summary>
		private bool CanAssignDamageToTower (int damageAfterForces, ICard card, int damage)
		{
			if (Actor.Towers.Contains (card))
			{
				int damageToOtherTowers = DamageAssignedToOtherTowers (card);
				
				if ((damage == 1) &&
				    (damageToOtherTowers + damage <= damageAfterForces))
				{
					return true;
				}
				
				if ((damage == 0) &&
				    (Actor.Towers.Count > damageAfterForces))
				{
					// there are outside towers but the incoming damage has been filled with
					// cards inside the force instead
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// The anchor may take from 1 up to its hit points, as long as that fits the remainder
		/// after forces and towers. It may take 0 only when nothing remains. Damage already on
		/// other cards is not counted here.
		/// </summary>
		private bool CanAssignDamageToCastleInSeige (int damageAfterForcesAndTower, ICard card, int damage)
		{	
			if ((AttackAction.Type == ActionType.AttackSiege) &&
			    (AttackAction.TargetFief.Anchor.Equals (card)))
			{
				if ((damage > 0) &&
				    (damage <= card.Type.TypeHitPoints ()) &&
				    (damage <= damageAfterForcesAndTower))
				{
					return true;
				}
				
				if ((damage == 0) &&
				    (damageAfterForcesAndTower <= 0))
				{
					return true;
				}
			}
			return false;
		}
		
		private int DamageAssignedToOtherProperties (ICard card)
		{
			int damage = 0;
			
			foreach (KeyValuePair <ICard, int> pair in assignmentDictionary)
			{
				if (AttackAction.TargetFief.Properties.Contains (pair.Key) &&
				    (! pair.Key.Equals (card)))
				{
					damage += pair.Value;
				}
			}
			return damage;
		}
		
		/// <summary>
		/// A raided property takes 1 if the other properties' damage plus 1 fits the remainder. It
		/// may take 0 when the remainder is smaller than the property count. With a remainder of 2
		/// and 3 properties, two may take 1 and the third has to stay at 0.
		/// </summary>
		private bool CanAssignDamageToPropertyInRaid (int damageAfterForcesAndTower, ICard card, int damage)
		{
			if ((AttackAction.Type == ActionType.AttackRaid) &&
			    (AttackAction.TargetFief.Properties.Contains (card)))
			{
				int damageToOtherProperties = DamageAssignedToOtherProperties (card);
				
				if ((damage == 1) &&
				    (damageToOtherProperties + damage <= damageAfterForcesAndTower))
				{
					return true;
				}
				
				if ((damage == 0) &&
				    (damageAfterForcesAndTower < AttackAction.TargetFief.Properties.Count))
				{
					// there are extra properties but the incoming damage has been filled with
					// cards inside the force or towers instead
					return true;
				}
			}
			return false;
		}
		
		
		/// <summary>
		/// A positive amount replaces any earlier amount for the card, and zero or less removes the
		/// card's entry, so the dictionary holds only positive values.
		/// </summary>
		public void AssignDamage (ICard card, int damage) 
		{			
			if (damage > 0)
			{
				assignmentDictionary [card] = damage;
			}
			else if (assignmentDictionary.ContainsKey (card))
			{
				assignmentDictionary.Remove (card);
			}
		}
		
		public void ClearAssignedDamage ()
		{
			assignmentDictionary.Clear ();
		}

		/// <summary>
		/// Cards without an entry read as 0, matching how AssignDamage drops zero amounts.
		/// </summary>
		public int DamageForCard (ICard card)
		{
			if (assignmentDictionary.ContainsKey (card))
			{
				return assignmentDictionary [card];
			}
			
			return 0;
		}
		
		/// <summary>
		/// Puts 1 on each force card in force order until the incoming damage runs out. It keeps
		/// earlier entries and leaves towers and fief cards alone.
		/// </summary>
		public void ForceVikingDamageAssignment ()
		{
			int incomingDamage = IncomingDamage ();
			
			ReadOnlyCollection <CardOriginPair> blockingForce = BlockingForceCardOriginPairs ();
			
			foreach (CardOriginPair cardPair in blockingForce)
			{
				if (incomingDamage == 0)
				{
					break;
				}
				
				AssignDamage (cardPair.Card, 1);
				--incomingDamage;
			}
			
			return;
		}
		
		
		/// <summary>
		/// Fills in damage without clearing earlier entries. When the force is no larger than the
		/// incoming damage, or AreForcesAllTheSame holds, each force card takes 1 in order, and
		/// then towers and the fief take what is left. Otherwise only the lowest-valued force cards
		/// are hit. forceFullDamage makes the tower and raid steps run even when their targets
		/// outnumber the damage left.
		/// </summary>
		virtual public void AutoAssignRequiredDamage (bool forceFullDamage = false)
		{
			ReadOnlyCollection <CardOriginPair> blockingForcePairs = BlockingForceCardOriginPairs ();
			int incomingDamage = IncomingDamage ();
			
			if ((blockingForcePairs.Count <= incomingDamage) ||
			    (AreForcesAllTheSame ()))
			{
				// everything in the force can take damage, so we'll just default to full damage
				
				foreach (CardOriginPair cardPair in blockingForcePairs)
				{
					if (incomingDamage == 0)
					{
						break;
					}
					
					AssignDamage (cardPair.Card, 1);
					--incomingDamage;
				}
				
				if (! IsAttackerDamageAssignment)
				{
					// Towers are skipped only in a tower attack whose towers outnumber the damage
					// left and where forceFullDamage is false; the siege and raid steps are nested
					// here and are skipped along with them.
					if ((Actor.Towers.Count <= incomingDamage) ||
					    (forceFullDamage ||
					     (AttackAction.Type != ActionType.AttackTowers)))
					{
						// if we're defending, then towers have to take damage regardless of force
						// unless the attacker is actually attacking towers, or the element is for showing the
						// max damage, which should still be full
						
						foreach (ICard towerCard in Actor.Towers)
						{
							if (incomingDamage == 0)
							{
								break;
							}
							
							AssignDamage (towerCard, 1);
							--incomingDamage;
						}
						
						
						if (AttackAction.Type == ActionType.AttackSiege)
						{
							// on a siege ransom, the fief's can take more than 1 damage
							if (incomingDamage > 0)
							{
								// With 5 remaining against an anchor of 3 hit points, the anchor
								// takes 3 and 2 stays unassigned.
								int castleDamage = Math.Min (incomingDamage, AttackAction.TargetFief.Anchor.Type.TypeHitPoints ());
								
								AssignDamage (AttackAction.TargetFief.Anchor, castleDamage);
								incomingDamage -= castleDamage;
							}
						}
						else if (AttackAction.Type == ActionType.AttackRaid)
						{
							if ((AttackAction.TargetFief.Properties.Count <= incomingDamage) ||
							    forceFullDamage)
							{
								foreach (ICard card in AttackAction.TargetFief.Properties)
								{
									if (incomingDamage <= 0)
									{
										break;
									}
									
									AssignDamage (card, 1);
									--incomingDamage;
								}
							}
							else 
							{
								// in the case of a raid against properties, we need to sort the
								// properties by type somehow.  Since the player will probably
								// only ransom a single type of card, it makes the most sense to
								// sort all the properties into buckets of the same type, then
								// assign all the damage to the first bucket

								CardType propertyType = AttackAction.TargetFief.Properties[0].Type;
								
								// Properties[0] exists here, because an empty list would have
								// passed the count check above. If the property types are mixed,
								// no property gets damage.
								if (! AttackAction.TargetFief.Properties.Any (x => !(x.Type.Equals (propertyType))))
								{
									// all properties are of the same type...
									IMilitaryRansomAction ransomAction = null;
									// If the target player has several ransom sub-actions, the
									// last one found is used.
									foreach (ISubAction action in AttackAction.SubActions)
									{
										if (action is IMilitaryRansomAction &&
											(action.Actor.Equals (AttackAction.TargetPlayer)))
										{
											ransomAction = (IMilitaryRansomAction) action;
										}
									}
									

									if (ransomAction != null)
									{
										foreach (ICard card in AttackAction.TargetFief.Properties)
										{
											if (incomingDamage == 0)
											{
												break;
											}
											
											if (ransomAction.RansomedProperties.Contains (card))
											{
												AssignDamage (card, 1);
												--incomingDamage;
											}
										}
									}
									
									// The remaining damage goes to properties from the end of the
									// list backward, skipping any that already carry damage. For
									// example, with 3 properties, 2 damage and property 0
									// ransomed, property 0 takes 1 first and then property 2 takes
									// the last 1.
									for (int index=AttackAction.TargetFief.Properties.Count, 
     									    currentIndex=1; currentIndex <= index; currentIndex++)
									{
										if (incomingDamage == 0)
										{
											break;
										}
										
										ICard card = AttackAction.TargetFief.Properties[index - currentIndex];
										
										if (DamageForCard (card) == 0)
										{
											AssignDamage (card, 1);
											--incomingDamage;
										}
									}
								}
							}
						}
					}
				}
			}
			else if (blockingForcePairs.Count > incomingDamage)
			{
				// The attacker's side of a viking attack gets nothing in this branch.
				if ((! AttackAction.IsVikingAttack) ||
				    (! IsAttackerDamageAssignment))
				{
					// the force size is greater than the incoming damage, and the 
					// forces aren't the same.
					Dictionary <CardOriginPair, int> blockingForceValues = 
						new Dictionary<CardOriginPair, int> ();
					List <CardOriginPair> blockingForce = new List<CardOriginPair> 
						(BlockingForceCardOriginPairs ());
					List <CardOriginPair> sortedBlockingForce = new List<CardOriginPair> ();
					sortedBlockingForce.AddRange (blockingForce);

					// Lower values are hit first: King 0, lord types 1, infantry 2, knights 4,
					// mercenaries 6. Infantry and knights rise by 1 when their origin location is
					// an army leader.
					foreach (CardOriginPair pair in sortedBlockingForce)
					{
						if (pair.Card.Type == CardType.King)
						{
							blockingForceValues.Add (pair, 0);
						}
						else if (pair.Card.Type.IsLordCardType ())
						{
							blockingForceValues.Add (pair, 1);
						}
						else if (pair.Card.Type == CardType.ArmyInfantry)
						{
							if (pair.Origin.WrappedLocation is IArmyLeader)
							{
								blockingForceValues.Add (pair, 3);
							}
							else
							{
								blockingForceValues.Add (pair, 2);
							}
						}
						else if (pair.Card.Type == CardType.ArmyKnight)
						{
							if (pair.Origin.WrappedLocation is IArmyLeader)
							{
								blockingForceValues.Add (pair, 5);
							}
							else
							{
								blockingForceValues.Add (pair, 4);
							}
						}
						else if (pair.Card.Type == CardType.Mercenary)
						{
							blockingForceValues.Add (pair, 6);
						}
					}
					
					// List.Sort is not stable, so ties fall back to each card's position in the
					// original force to keep the order fixed.
					sortedBlockingForce.Sort (delegate (CardOriginPair pair1, CardOriginPair pair2) {
						int sortValue = blockingForceValues [pair1].CompareTo (blockingForceValues [pair2]);
						if (sortValue == 0)
						{
							sortValue = blockingForce.IndexOf (pair1).CompareTo
								(blockingForce.IndexOf (pair2));
						}
						return sortValue;
					});
					
					// Only as many of the cheapest cards as there is damage take 1 each. For
					// example, a King, a leader's knight and a plain infantry facing 2 damage put
					// it on the King and the infantry.
					foreach (CardOriginPair cardPair in sortedBlockingForce)
					{
						if (incomingDamage == 0)
						{
							break;
						}
						
						AssignDamage (cardPair.Card, 1);
						--incomingDamage;
					}	
				}
			}
		}
		
		/// <summary>
		/// Compares only totals, not which cards took the damage.
		/// </summary>
		public bool IsAllPossibleDamageAssigned ()
		{
			if (AssignedDamage () == MaxAssignableDamage ())
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// A null force, an empty force, or one made only of lord types counts as uniform.
		/// Otherwise every card must share the first card's type, so a lord mixed with infantry
		/// gives false.
		/// </summary>
		public bool AreForcesAllTheSame ()
		{
			if (BlockingForce () == null)
			{
				return true;
			}
			
			List <CardOriginPair> forcesList = BlockingForce ().CardOriginPairs.ToList ();
			
			if (! forcesList.Any (x => !x.Card.Type.IsLordCardType()))
			{
				return true;
			}
			
			CardType forceType = CardType.Unknown;
			
			foreach (CardOriginPair pair in forcesList)
			{
				ICard card = pair.Card;
				
				if (forceType == CardType.Unknown)
				{
					forceType = card.Type;
				}
				
				if (forceType != card.Type)
				{
					return false;
				}
			}
			
			return true;
		}
		
		/**
		 * determine whether there is a single way to assign damage
		 */
		public bool IsDamagePredetermined ()
		{
			int blockingForceCount = 0;
			
			if (BlockingForce () != null)
			{
				blockingForceCount = BlockingForce ().CardOriginPairs.Count;
			}
			
			// if all forces and towers are required then it's predetermined
			if (IncomingDamage () >= blockingForceCount)
			{
				// When damage is at least the force size, every force card is hit, so the
				// attacker's side or an exact match is settled. A defender with surplus damage
				// depends on the attack type. Tower attacks are settled only if the surplus covers
				// every tower. Raids are settled if the surplus covers properties plus towers,
				// fits within the towers, or meets properties that all share one type. Sieges
				// always are. Example: a surplus of 3 in a raid with 1 tower and 3 mixed
				// properties matches none of these and returns false.
				if ((!(IsAttackerDamageAssignment)) && 
				    (IncomingDamage () > blockingForceCount))
				{
					int incomingDamageAfterForce = (IncomingDamage () - blockingForceCount);
					
					if ((AttackAction.Type == ActionType.AttackTowers) &&
					    (incomingDamageAfterForce >= BlockingPlayer ().Towers.Count))
					{
						return true;
					}
					else if ((AttackAction.Type == ActionType.AttackRaid) &&
					         (incomingDamageAfterForce >= AttackAction.TargetFief.Properties.Count 
				             + AttackAction.TargetPlayer.Towers.Count))
					{
						return true;
					}
					else if ((AttackAction.Type == ActionType.AttackRaid) &&
					    (incomingDamageAfterForce <= AttackAction.TargetPlayer.Towers.Count))
					{
						return true;
					}
					else if (AttackAction.Type == ActionType.AttackRaid)
					{
						// This is reached only with a surplus above the tower count and below
						// properties plus towers, so the list is not empty.
						CardType propertyType = AttackAction.TargetFief.Properties[0].Type;
						
						if (! AttackAction.TargetFief.Properties.Any (x => !(x.Type.Equals (propertyType))))
						{
							return true;
						}
					}
					else if (AttackAction.Type == ActionType.AttackSiege)
					{
						// there will always be double the amount of damage as the amount of forces
						// plus 1
						return true;
					}
				}
				else 
				{
					return true;
				}
			}
			else if (AreForcesAllTheSame ())
			{
				// With less damage than force cards, only a uniform force counts as settled.
				return true;
			}
			
			return false;
		}
	}
}
