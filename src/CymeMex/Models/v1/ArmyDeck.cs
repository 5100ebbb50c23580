using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	/// <summary>
	/// An endless army deck: every draw makes a new card instead of taking one from a finite pile.
	/// </summary>
	[Serializable]
	public class ArmyDeck : IDeck, IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CymeMex.Models.v1.ArmyDeck"/> class.
		/// </summary>
		public ArmyDeck ()
		{
			GUID = GUIDGenerator.NewGuid();
			
			RandomGenerator = new OrtusRandom();
		}
		/// <summary>
		/// Leaves fields unset; DecodeWithArchive is expected to fill them.
		/// </summary>
		public ArmyDeck (ModelArchive archive) {}
		
		
		/// <summary>
		/// Gets or sets the GUI.
		/// </summary>
		/// <value>The GUI.</value>
		public string GUID { get; set; }
		
		/// <summary>
		/// Gets or sets the deterministic random generator.
		///	used for selecting army cards when the pool is empty
		/// </summary>
		/// <value>The random generator.</value>
		public OrtusRandom RandomGenerator { get; internal set; }
		
		public void EncodeWithArchive(ModelArchive archive) {
			archive.EncodeStringForKey("g", GUID);
			archive.EncodeEncodableModelForKey("r", RandomGenerator);

		}
		
		public void DecodeWithArchive(ModelArchive archive) {
			GUID = archive.DecodeStringForKey("g");
			RandomGenerator =(OrtusRandom) archive.DecodeEncodableModelForKey("r");
		}


        /// <summary>
        /// Roughly one draw in three gives a knight and the rest infantry; the card id uses the
        /// generator index after the draw, which keeps ids unique per deck.
        /// </summary>
        public ICard PopCard()
		{
			if (RandomGenerator.Next(3) == 0)
            {
                return new Card(GUID + "_c_" + RandomGenerator.Index, CardType.ArmyKnight, this);
            }
			return new Card(GUID + "_c_" + RandomGenerator.Index, CardType.ArmyInfantry, this);
		}
	}
}
