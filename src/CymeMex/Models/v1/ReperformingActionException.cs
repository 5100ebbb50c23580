/*
 * A serializable Exception whose only member is a constructor passing the message to the base.
 */
using System;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class ReperformingActionException : Exception
    {
        public ReperformingActionException(string message) : base(message) 
		{
		}
    }
}
