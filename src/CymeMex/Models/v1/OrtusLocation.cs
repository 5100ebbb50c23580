using System;

using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	/// <summary>
	/// OrtusLocation is a wrapper that allows cards to be piled, laid flat, and such
	/// make use of <see cref="GameLocation"/> - but have the ability to lay a card, follow this up by
	/// moving that card with some sort of action.
	/// </summary>
	[Serializable]
	public class OrtusLocation : IMatchLinkable, IModelArchivable
	{
		public OrtusLocation(object origin)
		{
			// Only a GameLocation enum value or an archivable model can be saved by
			// EncodeWithArchive, so other types are rejected up front.
			if (!(origin is GameLocation) && !(origin is IModelArchivable))
			{
				throw new Exception("Unable to create a OrtusLocation with an object: " + origin);
			}
			WrappedLocation = origin;
		}

		public OrtusLocation(OrtusLocation other)
		{
			this.WrappedLocation = other.WrappedLocation;
		}

		/// <summary>
		/// Rebinds a location to the instances owned by the given match, matching fiefs and army
		/// leaders by GUID.
		/// </summary>
		public OrtusLocation(IMatch match, OrtusLocation other)
		{
			if (other.WrappedLocation is GameLocation)
			{
				this.WrappedLocation = other.WrappedLocation;
			}
			else if (other.WrappedLocation is IFief)
			{
				bool found = false;
				IFief wrappedFief = (IFief)other.WrappedLocation;
				for (int i = 0; (i < match.Players.Count && !found); ++i)
				{
					IPlayer player = match.Players[i];
					for (int j = 0; (j < player.Fiefs.Count && !found); ++j)
					{
						IFief fief = player.Fiefs[j];
						if (fief.GUID.Equals(wrappedFief.GUID))
						{
							// If no fief with that GUID exists in the match, WrappedLocation stays
							// null.
							this.WrappedLocation = fief;
							found = true;
						}
					}
				}
			}
			else if (other.WrappedLocation is IArmyLeader)
			{
				bool found = false;
				IArmyLeader wrappedLeader = (IArmyLeader)other.WrappedLocation;

				for (int i = 0; (i < match.Players.Count && !found); ++i)
				{
					IPlayer player = match.Players[i];
					for (int j = 0; (j < player.ArmyLeaders.Count && !found); ++j)
					{
						IArmyLeader leader = player.ArmyLeaders[j];
						if (leader.GUID.Equals(wrappedLeader.GUID))
						{
							this.WrappedLocation = leader;
							found = true;
						}
					}
				}
			}
			else
			{
				throw new Exception("unexpected wrapped location of " + other.GetType());
			}
		}

		public OrtusLocation(ModelArchive archive)
		{
		}

		/// <summary>
		/// this is the meat and potatoes of the OrtusLocation, this is what has moved - it is one of:
		/// <see cref="GameLocation"/>
		/// <see cref="IFief"/>
		/// <see cref="IArmyLeader"/>
		/// or a subclass of either of these three
		/// </summary>
		public object WrappedLocation { get; internal set; }

		public bool Matches(object obj)
		{
			if (WrappedLocation.Equals(obj))
				return true;
			return false;
		}

		public void EncodeWithArchive(ModelArchive archive)
		{
			// The runtime type name is stored so DecodeWithArchive can resolve it with
			// Type.GetType and choose how to read "l".
			archive.EncodeStringForKey("t", this.WrappedLocation.GetType().ToString());
			if (WrappedLocation is IModelArchivable)
			{
				archive.EncodeEncodableModelForKey("l", (IModelArchivable)this.WrappedLocation);
			}
			else if (this.WrappedLocation is GameLocation)
			{
				// A GameLocation is stored by its enum name and read back with Enum.Parse, so
				// renaming an enum member breaks saved locations.
				archive.EncodeStringForKey("l", this.WrappedLocation.ToString());
			}
			else
			{
				throw new Exception("Unsupported Type Found: " + this.WrappedLocation + ", " + this.WrappedLocation.GetType());
			}
		}

		public void DecodeWithArchive(ModelArchive archive)
		{
			Type type = Type.GetType(archive.DecodeStringForKey("t"));
			if (type.GetInterface("IModelArchivable") != null)
			{
				this.WrappedLocation = archive.DecodeEncodableModelForKey("l");
			}
			else if (type == typeof(GameLocation))
			{
				this.WrappedLocation = (GameLocation)Enum.Parse(typeof(GameLocation), archive.DecodeStringForKey("l"));
			}
			else
			{
				throw new Exception("Unsupported Type Found: " + type);
			}
		}

		public virtual void LinkWithMatch(MatchLinker linker)
		{
			if (this.WrappedLocation == null)
				return;
			// Can only link the location if it is minimizable
			if (this.WrappedLocation.GetType().GetInterface("IMinimizable") != null)
			{
				if (this.WrappedLocation is IFief)
				{
					// Try to find the corresponding fief object with the same GUID in the lookup field
					this.WrappedLocation = linker.FindFief((IFief)this.WrappedLocation);
				}
				else if (this.WrappedLocation is IArmyLeader)
				{
					this.WrappedLocation = linker.FindArmyLeader((IArmyLeader)this.WrappedLocation);
				}
			}
		}
	}
}
