/*
 * Base class for every match action. It holds the action's GUID, commit time, owning match, acting
 * player, action type and status flags, plus one optional side-effect action that a subclass may
 * create and perform inside its own PerformAction. An action is created in one of three ways. New
 * actions get a fresh GUID. A copy for another match keeps the GUID and maps the actor into that
 * match. An archive-built action starts empty and needs DecodeWithArchive and then LinkWithMatch
 * before use. Subclasses extend the encode, decode and link steps, calling the base first. Whether
 * an action is main, finishing or side-effect is read from attributes on its concrete class.
 */
using System;
using CymeMex.Utilities.Shared;

namespace CymeMex.Models.v1
{
	[Serializable]
	public abstract class OrtusAction : IOrtusAction
	{
		public string GUID { get; set; }
		public DateTime CommitDate { get; set; }
		public IMatch Match { get; set; }
		public IPlayer Actor { get; set; }
		public ActionType Type { get; set; }
		public IOrtusAction SideEffectAction { get; set; }
		public bool HasPerformedAction { get; set; }
		public bool IsOnlyAutomaticRemotely { get; set; }
		public bool WasAutomatic { get; set; }
		public bool WasForced { get; set; }

		public abstract bool CanPerformAction();
		public abstract void PerformAction();

		public OrtusAction(IMatch match, IPlayer actor, ActionType type) {
			// The type name is formatted into the exception message, so the failure names the
			// concrete action class.
			if (match == null) { throw new ArgumentNullException(string.Format("Unable to create {0} without a match", this)); }
			GUID = GUIDGenerator.NewGuid();
			Match = match;
			Actor = actor;
			Type = type;
		}

		/// <summary>
		/// The GUID is kept so the copy stays identifiable as the same action. HasPerformedAction
		/// is reset because the copy has not run in the new match. The side effect and
		/// IsOnlyAutomaticRemotely are not copied.
		/// </summary>
		public OrtusAction(IMatch match, OrtusAction other) {
			GUID = other.GUID;
			CommitDate = other.CommitDate;
			Match = match;

			// The Viking actor maps to the match's VikingsPlayer instead of being searched by GUID
			// among match.Players.
			if (other.Actor.IsVikingPlayer) {
				Actor = match.VikingsPlayer;
			} else {
				Actor = match.Players.FirstOrDefault(x=>x.GUID.Equals(other.Actor.GUID));
			}
 
			Type = other.Type;
			WasAutomatic = other.WasAutomatic;
			WasForced = other.WasForced;
			HasPerformedAction = false;
		}

		/// <summary>
		/// Leaves every field unset. DecodeWithArchive fills the fields, and LinkWithMatch then
		/// replaces the decoded objects with the match's instances.
		/// </summary>
		public OrtusAction(ModelArchive archive) {}

		public virtual void EncodeWithArchive(ModelArchive archive)
		{
			archive.EncodeBoolForKey("hpa", HasPerformedAction);
			archive.EncodeBoolForKey("ioar", IsOnlyAutomaticRemotely);
			archive.EncodeBoolForKey("wasf", WasForced);
			archive.EncodeBoolForKey("wasa", WasAutomatic);
			archive.EncodeStringForKey("gu", GUID);
			// CommitDate is stored as a Unix timestamp double and converted back on decode. The
			// Type is stored by enum name, so renaming an ActionType member breaks decoding.
			archive.EncodeDoubleForKey("dt", CommitDate.ConvertToUnixTimestamp());
			archive.EncodeStringForKey("ty", Type.ToString());
			archive.EncodeEncodableModelForKey("ma", Match);
			archive.EncodeEncodableModelForKey("ac", Actor);
			archive.EncodeEncodableModelForKey("sea", SideEffectAction);
		}

		public virtual void DecodeWithArchive(ModelArchive archive)
		{
			HasPerformedAction = archive.DecodeBoolForKey("hpa");
			IsOnlyAutomaticRemotely = archive.DecodeBoolForKey("ioar");
			WasForced = archive.DecodeBoolForKey("wasf");
			WasAutomatic = archive.DecodeBoolForKey("wasa");
			GUID = archive.DecodeStringForKey("gu");
			CommitDate = archive.DecodeDoubleForKey("dt").ConvertFromUnixTimestamp();
			Type = (ActionType)Enum.Parse(typeof(ActionType), archive.DecodeStringForKey("ty"));
			Match = (IMatch)archive.DecodeEncodableModelForKey("ma");
			Actor = (IPlayer)archive.DecodeEncodableModelForKey("ac");
			SideEffectAction = (IOrtusAction)archive.DecodeEncodableModelForKey("sea");
		}

		public virtual void LinkWithMatch(MatchLinker linker)
		{
			Match = linker.Match;
			Actor = linker.FindPlayer(Actor);
			// If the linker finds no side-effect action in the match, the decoded one is kept and
			// linked in place. Otherwise it is replaced by the match's instance, which may also be
			// null.
			IOrtusAction checkedForNullAction = linker.FindAction(SideEffectAction);

			if (checkedForNullAction == null && SideEffectAction != null) {
				SideEffectAction.LinkWithMatch(linker);
			} else {
				SideEffectAction = checkedForNullAction;
			}
		}

		public bool IsMainAction()
		{
			Attribute[] attrs = Attribute.GetCustomAttributes(this.GetType());
			foreach(Attribute attr in attrs){
				if (attr is MainActionAttribute) {
					return true;
				}
			}
			return false;
		}

		public bool IsFinishingAction()
		{
			Attribute[] attrs = Attribute.GetCustomAttributes(this.GetType());
			foreach(Attribute attr in attrs){
				if (attr is FinishingActionAttribute) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Virtual so a subclass can answer true without carrying the attribute, as
		/// KillPlayersAction does.
		/// </summary>
		public virtual bool IsSideEffectAction()
		{
			Attribute[] attrs = Attribute.GetCustomAttributes(this.GetType());
			foreach(Attribute attr in attrs){
				if (attr is SideEffectActionAttribute) {
					return true;
				}
			}
			return false;
		}
	}
}
