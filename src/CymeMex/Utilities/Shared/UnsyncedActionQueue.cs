/*
 * Queues actions reported by the server that the local match has not committed yet, in the order
 * they arrived. Incoming batches are stripped of side-effect actions and of any action whose GUID
 * is already in the match history or the queue. Callers can look up queued actions by GUID, but
 * removal only succeeds for the action at the head, so actions must be consumed in arrival order.
 */
using CymeMex.Models.DTO.v1;
using CymeMex.Models.v1;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;

namespace CymeMex.Utilities.Shared
{
	public class UnsyncedActionQueue
	{
		public UnsyncedActionQueue( IMatch match )
		{
			this.unsyncedServerActions = new List<MatchAction>();
			this.Match = match;
		}

		/// <summary>
		/// Gets or sets the match associated with the queue of unsynced actions.
		/// </summary>
		public IMatch Match
		{
			get;
			internal set;
		}

		public ReadOnlyCollection<MatchAction> UnsyncedServerActions
		{
			// AsReadOnly wraps the live list, so the view cannot be edited but reflects later
			// additions and removals.
			get { return this.unsyncedServerActions.AsReadOnly(); }
		}

		public void AddUnsyncedActions( List<MatchAction> remoteActions )
		{
			// we need to remove side effects because those wil generate on the client regardless of who performs a build.
			remoteActions.RemoveAll( x => x.Action.IsSideEffectAction() );

			// Fetched once before the loop, so a GUID repeated within one batch is caught only by
			// the queue check below; the first copy is queued and the second is skipped.
			List<IOrtusAction> localActions = Match.GetAllCommittedActions();

			foreach( MatchAction remoteAction in remoteActions )
			{
				// is this action in my local match history?
				if( !localActions.Any( action => action.GUID.Equals( remoteAction.Action.GUID ) ) )
				{
					if( !this.unsyncedServerActions.Any( action => action.Action.GUID.Equals( remoteAction.Action.GUID ) ) )
					{
						LogHelper.Log( "adding action: " + remoteAction.Action.Type + " with GUID " + remoteAction.Action.GUID + " to queue" );
						this.unsyncedServerActions.Add( remoteAction );
					}
				}
				else
				{
					LogHelper.LogWarning( "trying to re-commit action " + remoteAction.Action.Type + " with guid " + remoteAction.Action.GUID
						+ " & player " + ( remoteAction.Action.Actor == null ? "(null)" : ( remoteAction.Action.Actor.Name ?? "(null)" ) ) );
				}
			}
		}

		public bool ContainsActionWithIdentifier( string identifier )
		{
			return SafeLinq.Any( this.unsyncedServerActions, x => x.Action.GUID.Equals( identifier ) );
		}

		public MatchAction ActionWithIdentifier( string identifier )
		{
			return SafeLinq.FirstOrDefault( this.unsyncedServerActions, x => x.Action.GUID.Equals( identifier ) );
		}

		public void RemoveActionWithIdentifer( string identifier )
		{
			// Throws rather than ignoring the call when the queue is empty.
			if( this.unsyncedServerActions.Count == 0 )
			{
				throw new Exception( "Attempting to remove an action that is not in the queue: " + identifier );
			}
			
			// Enforces head-only removal: with queue [A, B], removing B logs A's details and
			// throws, leaving both queued.
			if (!this.unsyncedServerActions[ 0 ].Action.GUID.Equals( identifier ) )
			{
				LogHelper.Log( "first action in the queue was actually " + this.unsyncedServerActions[ 0 ].Action.GUID + " " + this.unsyncedServerActions[ 0 ].Action.Type + " " + this.unsyncedServerActions[ 0 ].Action.Actor );
				throw new Exception( "Attempting to remove an action that is not the first action in the queue: " + identifier );
			}

			this.unsyncedServerActions.RemoveAt( 0 );
		}

		private List<MatchAction> unsyncedServerActions;
	}
}
