/*
 * Extends a turn with adding actions and a settable current state object.
 */
namespace CymeMex.Models.v1
{
	public interface IMutableTurn : ITurn, IModelArchivable
	{
		void AddAction(IOrtusAction action);
		ITurnState CurrentStateObject { get; set; }
	}
}
