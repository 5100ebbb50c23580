/*
 * Action contract that holds sub-actions, exposed read-only and appended through AddSubAction.
 */
using System.Collections.ObjectModel;

namespace CymeMex.Models.v1
{
    public interface IParentAction
        : IOrtusAction
    {
        ReadOnlyCollection<ISubAction> SubActions { get; }
        void AddSubAction(ISubAction action);
    }
}
