using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CymeMex.Utilities.Shared;
#if UNITY_5_3_OR_NEWER
using UnityEngine;
#endif
namespace CymeMex.Models.v1
{
    
	[System.Serializable]
	public class VikingsModel : IGloballyIdentifiable, IVikingsModel
	{
		private int remainingBeads;
        public VikingsModel(IMatch match)
        {
			this.Match = match;
			VikingPlayer = new Player();
			VikingPlayer.UserServiceIdentifier = GUIDGenerator.NewGuid();
			VikingPlayer.IsVikingPlayer = true;
			VikingPlayer.Name = "The Vikings";
			RandomGenerator = new OrtusRandom();
			remainingBeads = ModelConstants.NUM_STARTING_VIKING_BEADS;

			TokenDictionary = new Dictionary<IPlayer,int>();
			foreach(var player in match.LivingPlayers)
			{
				TokenDictionary[player] = 1;
			}
        }

        public VikingsModel(ModelArchive archive)
        {
        }

		public string GUID { get; set; }
		
		public OrtusRandom RandomGenerator { get; internal set; }
		
		public IMatch Match { get; set; }
		
		public IPlayer VikingPlayer { get; set; }
		
		public bool HaveDrawnArmyCards { get; set; }
		
		public bool PlayerHasAttackedThisRound { get; set; }
		
		public Dictionary<IPlayer, int> TokenDictionary { get; set; }

		public void EncodeWithArchive (ModelArchive archive)
		{
			archive.EncodeBoolForKey("h", HaveDrawnArmyCards);
			archive.EncodeBoolForKey("a", PlayerHasAttackedThisRound);
			archive.EncodeIntForKey("b", remainingBeads);
			archive.EncodeStringForKey("g", GUID);
			archive.EncodeComplexDictionaryForKey<IPlayer, int>("c", TokenDictionary);
			archive.EncodeEncodableModelForKey("m", Match);
			archive.EncodeEncodableModelForKey("v", VikingPlayer);
			archive.EncodeEncodableModelForKey("r", RandomGenerator);
		}
		public void DecodeWithArchive (ModelArchive archive)
		{
			HaveDrawnArmyCards = archive.DecodeBoolForKey("h");
			PlayerHasAttackedThisRound = archive.DecodeBoolForKey("a");
			remainingBeads = archive.DecodeIntForKey("b");
			GUID = archive.DecodeStringForKey("g");
			TokenDictionary = archive.DecodeComplexDictionaryForKey<IPlayer, int>("c");
			Match = (IMatch)archive.DecodeEncodableModelForKey("m");
			VikingPlayer = (IPlayer)archive.DecodeEncodableModelForKey("v");
			RandomGenerator = (OrtusRandom)archive.DecodeEncodableModelForKey("r");
		}
		
		public int RemainingBeads()
		{
			return remainingBeads;
		}
		
		public int TokensForPlayer(IPlayer player)
		{
			int tokenCount;
			TokenDictionary.TryGetValue(player, out tokenCount);
			return tokenCount;
		}
		
		public void AddTokenForPlayer(IPlayer player)
		{
			if(player == null){
				throw new ArgumentException("Player cannot be null");
			}
			int tokenCount;
			TokenDictionary.TryGetValue(player, out tokenCount);
			tokenCount++;
			TokenDictionary[player] = tokenCount;
		}
		
		public bool DoesPlayerControlVikings(IPlayer player)
		{
			float ratio = (float)TokenDictionary[player]/(float)TokenCount();
			if(ratio > 0.6f)
				return true;
			return false;
		}
		
		public void ClearTokensForPlayer(IPlayer player)
		{
			TokenDictionary[player] = 0;
		}
		
		public int TokenCount()
		{
			int count = 0;
			foreach(KeyValuePair<IPlayer, int> kvp in TokenDictionary){
				count +=kvp.Value;
			}
			return count;
		}
		
		public IPlayer PlayerForRandomTokenDraw()
		{
			int randomTokenIndex = (int)this.RandomGenerator.Next(System.Convert.ToUInt64(this.TokenCount()));
			int index = 0;
			foreach(KeyValuePair<IPlayer, int> kvp in TokenDictionary){
				index +=kvp.Value;
				if(index > randomTokenIndex){
					return kvp.Key;
				}
			}
			
			return null;
		}
		
        public void RemoveBead()
        {
            if (remainingBeads > 0)
            {
                remainingBeads--;
            }
        }
		
		public ICard RandomArmyCard()
		{
			return Match.SharedVikingsDeck.PopCard();
		}
		
		public void AddArmyCards(List<ICard> cards)
		{
			foreach(ICard card in cards){
				if(card == null)
				{
					throw new ArgumentException("The argument cards contains a null card");
				}
				VikingPlayer.AddArmyCard(card);
			}
		}
	}
}
