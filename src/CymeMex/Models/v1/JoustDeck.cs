using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public class JoustDeck : IDeck, IGloballyIdentifiable, IMinimizable, IModelArchivable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CymeMex.Models.v1.JoustDeck"/> class.
		/// </summary>
		public JoustDeck ()
		{
			GUID = GUIDGenerator.NewGuid();
			
			RandomGenerator = new OrtusRandom();
		}
		public JoustDeck (ModelArchive archive) {}
		
		
		/// <summary>
		/// Gets or sets the GUI.
		/// </summary>
		/// <value>The GUI.</value>
		public string GUID { get; set; }
		
		/// <summary>
		/// Gets or sets the deterministic random generator.
		///	used for selecting joust cards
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
		/// Returns a JoustCardType PopCard.
		///	Random numbers mapped to JoustCardType.
		/// </summary>
		/// <returns>The card.</returns>
		public ICard PopCard()
		{
			int randy = RandomGenerator.Next (4);
			CardType joustCardType = CardType.Unknown;
			switch (randy) {
			case 0:
				joustCardType = CardType.JoustPrince;
				break;
			case 1:
				joustCardType = CardType.JoustVassal;
				break;
			default:
				joustCardType = CardType.JoustPeasant;
				break;
			}
			return new Card(GUID + "_c_" + RandomGenerator.Index, joustCardType, this);
		}
	}
}
