using System;

namespace CymeMex.Models.v1
{
	/// <summary>
	/// One game action, tied to a match and the player who takes it.
	/// </summary>
	public interface IOrtusAction : IGloballyIdentifiable, IMatchLinkable, IMinimizable, IModelArchivable
	{	
		IMatch Match { get; }
		
		IPlayer Actor { get; }

		ActionType Type { get; }

		DateTime CommitDate { get; set; }

		// Most actions do not need to interact with the view in any way
		// so they are governed simply by this "WasPerformed" boolean
		// An IOrtusAction can use its own custom instance variables,
		// incuding whatever option selections are pertinent to it, to
		// figure out if its own logic has been performed
		bool HasPerformedAction { get; set; } 

		/// <summary>
		/// A follow-on action triggered by this one, if any.
		/// </summary>
		IOrtusAction SideEffectAction { get; }

		// Parent / Runnable Actions
		bool IsMainAction();
		
		bool IsFinishingAction();
		
		bool IsSideEffectAction();

		// Children / Sub Actions
		bool IsOnlyAutomaticRemotely { get; set; }
		
		bool WasAutomatic { get; set; }

		bool WasForced { get; set; }

		/// <summary>
		/// Check before PerformAction; it reports whether the action's selections allow it to run.
		/// </summary>
		bool CanPerformAction();

		void PerformAction();
	}
}
