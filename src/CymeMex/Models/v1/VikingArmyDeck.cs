/*
 * An endless deck that stores no cards: each PopCard makes a new Viking army card whose type and
 * GUID come from the deck's random generator. Only the GUID and the generator are archived, under
 * "g" and "r", so the generator is restored along with the deck; the ModelArchive constructor sets
 * neither until DecodeWithArchive runs.
 */
using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class VikingArmyDeck : IDeck
    {
        public VikingArmyDeck ()
        {
            GUID = GUIDGenerator.NewGuid ();
            RandomGenerator = new OrtusRandom ();
        }
        
        public VikingArmyDeck (ModelArchive archive)
        {
        }

        #region IMinimizable implementation

        public string GUID { get; set; }

        #endregion

        #region IDeck implementation
        
        public OrtusRandom RandomGenerator { get; internal set; }

        #endregion

        #region IModelArchivable implementation

        public void EncodeWithArchive (ModelArchive archive)
        {
            archive.EncodeStringForKey ("g", GUID);
            archive.EncodeEncodableModelForKey("r", RandomGenerator);
        }

        public void DecodeWithArchive (ModelArchive archive)
        {
            GUID = archive.DecodeStringForKey ("g");
            RandomGenerator = (OrtusRandom)archive.DecodeEncodableModelForKey ("r");
        }

        #endregion
        
        #region Card Manipulation

        public ICard PopCard()
        {
            // Next(3) chooses the type: 0 gives a Chieftain, any other result a Viking.
            int nextType = RandomGenerator.Next(3);
                
            if (nextType == 0)
            {
                // The card GUID joins the deck GUID, "_c_" and the generator's Index, read after
                // Next; a deck "d1" at Index 5 gives "d1_c_5".
                return new Card(GUID + "_c_" + RandomGenerator.Index, CardType.VikingArmyChieftain, this);
            }
            else
            {
                return new Card(GUID + "_c_" + RandomGenerator.Index, CardType.VikingArmyViking, this);
            }            
        }

        #endregion
    }
}
