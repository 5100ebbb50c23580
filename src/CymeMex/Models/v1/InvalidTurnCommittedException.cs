/*
 * A serializable Exception subclass with a message-only constructor and nothing more.
 */
using System;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class InvalidTurnCommittedException : Exception
    {
        public InvalidTurnCommittedException(string message) : base(message) 
		{
		}
    }
}
