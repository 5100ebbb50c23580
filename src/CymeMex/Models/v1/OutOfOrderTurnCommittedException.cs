/*
 * A serializable Exception carrying just the message passed to its constructor.
 */
using System;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class OutOfOrderTurnCommittedException : Exception
    {
        public OutOfOrderTurnCommittedException(string message) : base(message) 
		{
		}
    }
}
