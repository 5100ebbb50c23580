using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace CymeMex.Models.v1
{
	[System.Serializable]
	public class VikingMilitaryForce : IMilitaryForce
	{
		List<CardOriginPair> cardOriginPairs;

		public VikingMilitaryForce (IMatch match, IPlayer player)
		{
			if(match == null)
			{
				throw new ArgumentNullException("Unable to create VikingMilitaryForce without a match");
			}
			if(player == null)
			{
				throw new ArgumentNullException("Unable to create VikingMilitaryForce without an actor");
			}
			if(player.IsVikingPlayer == false)
			{
				throw new ArgumentException("Unable to create a VikingMilitaryForce with a non-viking");
			}
			Match = match;
			Owner = player;
			cardOriginPairs = new List<CardOriginPair> ();
		}

		public VikingMilitaryForce(IMatch match, VikingMilitaryForce other)
		{
			this.Match = match;
			this.Owner = match.VikingsPlayer;
			cardOriginPairs = new List<CardOriginPair> ();
			foreach(var pair in other.cardOriginPairs)
			{
				if(pair == null)
				{
					throw new NullReferenceException("cardOriginPairs contains a CardOriginPair which is null");
				}
				cardOriginPairs.Add(new CardOriginPair(match, pair));
			}
		}

		public VikingMilitaryForce(ModelArchive archive)
		{
		}

		public IPlayer Owner { get; set; }

		public IMatch Match { get; set; }

		public ReadOnlyCollection<CardOriginPair> CardOriginPairs
		{
			get{
				return cardOriginPairs.AsReadOnly();
			}
		}

		public void AddVikingCardsFromArmyHand()
		{
			foreach (ICard card in Owner.ArmyHand) {
				
				this.Add (card, new OrtusLocation (GameLocation.ArmyPool));
			}
		}

		public void EncodeWithArchive (ModelArchive archive)
		{
			archive.EncodeListForKey<CardOriginPair> ("p", cardOriginPairs);
			archive.EncodeEncodableModelForKey ("o", Owner);
			archive.EncodeEncodableModelForKey ("m", Match);
		}
		public void DecodeWithArchive (ModelArchive archive)
		{
			cardOriginPairs = archive.DecodeListForKey<CardOriginPair> ("p");
			Owner = (IPlayer)archive.DecodeEncodableModelForKey ("o");
			Match = (IMatch)archive.DecodeEncodableModelForKey ("m");
		}

		public void LinkWithMatch (MatchLinker linker)
		{
			foreach (CardOriginPair pair in cardOriginPairs) {
				pair.LinkWithMatch (linker);
			}
			this.Owner = linker.FindPlayer (Owner);
			this.Match = linker.Match;
		}

		public bool ContainsCard (ICard card)
		{
			foreach (CardOriginPair pair in cardOriginPairs) {
				if (pair.Card.Equals (card))
					return true;
			}
			return false;
		}

		public bool CanAdd (ICard card, OrtusLocation origin)
		{
			if (!origin.Matches (GameLocation.ArmyPool))
				return false;
			if (!Owner.ArmyHand.Contains (card))
				return false;
			if (this.ContainsCard (card))
				return false;
			if (card == null)
				return false;
			return true;
		}

		public void Add (ICard card, GameLocation location, bool isForced=false)
		{
			this.Add (card, new OrtusLocation (location), isForced);
		}

		public void Add (ICard card, OrtusLocation origin, bool isForced=false)
		{
			if (!CanAdd (card, origin) && !isForced)
				throw new System.Exception ("Cannot add the card to this force");
			cardOriginPairs.Add (new CardOriginPair (card, origin));
		}

		public void Remove (ICard card, GameLocation location)
		{
			this.Remove (card, new OrtusLocation (location));
		}

		public void Remove (ICard card, OrtusLocation origin)
		{
			this.cardOriginPairs.RemoveAll (pair => pair.Card.Equals (card));
		}

		public void MusterForces ()
		{
			foreach (CardOriginPair pair in cardOriginPairs) {
				if (pair.Card == null) {
					throw new NullReferenceException("cardOriginPairs contains a null card");
				}
				this.Match.AddCenterCard (pair.Card);
				this.Owner.RemoveArmyCard (pair.Card);
			}
		}

		public int Damage ()
		{
			int damage = 0;
			foreach (CardOriginPair pair in cardOriginPairs) {
				damage += pair.Card.Type.TypeDamage ();
			}
			return damage;
		}

		public int NumberOfPropertiesForceCanSteal ()
		{
			return 0;
		}

		public static bool PlayerCanMusterForce (IMatch match, IPlayer attacker)
		{
			if (!match.VikingsPlayer.Equals (attacker))
				return false;
			if (!attacker.IsVikingPlayer)
				return false;
			if (attacker.ArmyHand.Count <= match.Players.Count)
				return false;
			return true;
		}
	}
}
