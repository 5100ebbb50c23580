/*
 * Declares one call that links an object with its match through a MatchLinker.
 */
namespace CymeMex.Models.v1
{
	public interface IMatchLinkable
	{
		void LinkWithMatch(MatchLinker linker);
	}
}
