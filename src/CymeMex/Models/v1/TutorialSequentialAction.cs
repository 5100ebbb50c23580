/*
 * A tutorial step holding a message, the objects to focus on, a panel position and a wait time of
 * 3 by default; it is always performable and performing it does nothing.
 */
namespace CymeMex.Models.v1
{
    using System.Collections.Generic;
	public class TutorialSequentialAction : OrtusAction
	{
		public TutorialSequentialAction (IMatch match, IPlayer actor, string message, List<object> focusObjects, TutorialSubPanelPosition position, float waitTime =3f)
			: base(match, actor, ActionType.TutorialSequential)
		{
            Message = message;
            FocusObjects = focusObjects;
            Position = position;
            WaitTime = waitTime;
        }

        public TutorialSequentialAction(IMatch match, IPlayer actor, string message, List<ICard> focusObjects, TutorialSubPanelPosition position, float waitTime = 3f)
            : base(match, actor, ActionType.TutorialSequential)
        {
            Message = message;
            // A List<ICard> cannot be assigned to a List<object> property, so the cards are copied
            // into a new list, and later changes to the caller's list are not seen here.
            List<object> genericFocusObjects = new List<object>();
            foreach(ICard card in focusObjects){
                genericFocusObjects.Add(card);
            }
            FocusObjects = genericFocusObjects;
            Position = position;
            WaitTime = waitTime;
        }

        public float WaitTime { get; set; }
        public string Message { get; set; }
        public List<object> FocusObjects { get; set; }
        public TutorialSubPanelPosition Position { get; set; }
		
		public override bool CanPerformAction ()
		{
			return true;
		}
		public override void PerformAction ()
		{}
	}
}
