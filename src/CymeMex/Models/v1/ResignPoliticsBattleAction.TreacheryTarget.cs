namespace CymeMex.Models.v1
{
	public partial class ResignPoliticsBattleAction : ISubAction
	{
		/// <summary>
		/// The lord a treachery aims at, or null when the parent is not a treachery.
		/// </summary>
		private ICard TargetTreacheryLord()
		{
			TreacheryAction treachery = ParentAction as TreacheryAction;
			return treachery == null ? null : treachery.TargetLord;
		}
	}
}
