/*
 * Declares an intent factory that adds no members to IntentFactory.
 */
using CymeMex.Models.v1;
using UnityEngine;
using CymeMex.Utilities.Shared;

namespace Assets.Scripts.AI
{
    public class OffensiveAIIntentFactory : IntentFactory
    {
        
    }
}
