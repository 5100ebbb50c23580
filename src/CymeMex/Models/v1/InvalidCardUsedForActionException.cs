/*
 * A serializable Exception that carries only a message and adds no members.
 */
using System;

namespace CymeMex.Models.v1
{
    [Serializable]
    public class InvalidCardUsedForActionException : Exception
    {
        public InvalidCardUsedForActionException(string message) : base(message) 
		{
		}
    }
}
