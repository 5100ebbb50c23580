/*
 * An action that owns a joust model and reports whether the joust is over.
 */
namespace CymeMex.Models.v1
{
	public interface IJoustParentAction : IOrtusAction, ISimpleCardAction, ISpoilsPlacementParentAction
	{
		IJoustObject JoustModel { get; }
		
		bool IsJoustOver { get; }
	}
}
