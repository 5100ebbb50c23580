/*
 * Pairs a player with an OrtusLocation so both can be archived under keys "p" and "l", rebuilt by
 * DecodeWithArchive, and then rebound to live match objects by LinkWithMatch.
 */
using System;

namespace CymeMex.Models.v1
{
	[Serializable()]
	public class CleanUpManifestLocationPair : IMatchLinkable, IModelArchivable
	{
		public CleanUpManifestLocationPair (IPlayer player, object obj)
		{
			Player = player;
			// Any object that is not already an OrtusLocation is wrapped in a new one, so Location
			// always ends up an OrtusLocation.
			if (!(obj is OrtusLocation))
			{
				obj = new OrtusLocation (obj);
			}
			Location = (OrtusLocation)obj;
		}
		
		public CleanUpManifestLocationPair (CleanUpManifestLocationPair other)
		{
			Player = other.Player;
			Location = new OrtusLocation (other.Location);
		}
		
		

		/// <summary>
		/// Leaves both properties null; DecodeWithArchive has to run before LinkWithMatch, which
		/// dereferences Location.
		/// </summary>
		public CleanUpManifestLocationPair (ModelArchive archive)
		{
		}

		public IPlayer Player {get; set;}
		public OrtusLocation Location {get; set;}

		#region implemented abstract members of SerializableModel

		public void EncodeWithArchive (ModelArchive archive) {
			archive.EncodeEncodableModelForKey ("p", Player);
			archive.EncodeEncodableModelForKey ("l", Location);
		}
		
		public void DecodeWithArchive (ModelArchive archive) {
			Player = (IPlayer)archive.DecodeEncodableModelForKey ("p");
			Location = (OrtusLocation)archive.DecodeEncodableModelForKey ("l");
		}

		public virtual void LinkWithMatch (MatchLinker linker) {
			Player = linker.FindPlayer (Player);
			Location.LinkWithMatch (linker);
		}

		#endregion
	}
}
