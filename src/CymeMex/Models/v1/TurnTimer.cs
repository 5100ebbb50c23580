/*
 * Carries a timer command with its animation time and any time added to it.
 */
namespace CymeMex.Models.v1
{
    using System;
    public class TurnTimer
    {
        public double animationTime;
        public double additionalTime;
        public TimerAction timerAction;

        /// <summary>
        /// Always throws, so callers must use the constructor below.
        /// </summary>
        public TurnTimer()
        {
            throw new Exception("you should be using the special constructor!");
        }

        public TurnTimer(TimerAction timerAction, double animationTime = 0, double additionalTime = 0)
        {
            // Starting a new timer needs positive added time. For example,
            // TurnTimer(TimerAction.StartNewTimer) throws because additionalTime defaults to 0.
            if (additionalTime <= 0 && timerAction == TimerAction.StartNewTimer)
            {
                throw new Exception("cannot start a new timer with 0 time (or less)");
            }
            this.timerAction = timerAction;
            this.animationTime = animationTime;
            this.additionalTime = additionalTime;
        }
    }
}
