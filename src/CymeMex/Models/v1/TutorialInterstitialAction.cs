/*
 * A tutorial step that only carries a header and subtext message; it is always performable and
 * performing it changes nothing.
 */
namespace CymeMex.Models.v1
{
    public class TutorialInterstitialAction : OrtusAction
	{
		public TutorialInterstitialAction (IMatch match, IPlayer actor, string messageHeader, string messageSubtext, bool isHeader =false)
			: base(match, actor, ActionType.TutorialInterstitial)
		{
			MessageHeader = messageHeader;
			MessageSubtext = messageSubtext;
			IsHeader = isHeader;
		}


		public string MessageHeader { get; set;	}
		public string MessageSubtext { get; set; }
		public bool IsHeader { get; set; }
		
		public override bool CanPerformAction ()
		{
			return true;
		}
		public override void PerformAction ()
		{}
	}
}
