/*
 * Adds no behaviour; every intent and target choice comes from IntentFactory.
 */
using CymeMex.Models.v1;
using CymeMex.Utilities.Shared;

namespace Assets.Scripts.AI
{
    public class DefaultAIIntentFactory : IntentFactory
    {
        public DefaultAIIntentFactory() : base() { }
    }
}
