// Stand-in for the RunMobile engine's delayed actions (not the real engine).
using System;
using RunMobile.UI;

namespace RunMobile.Utility
{
    public abstract class ActionBase
    {
        public abstract bool IsExpired();

        public abstract void Run(IWindowController controller);
    }

    /// <summary>Runs its action once, on the first check at least delay ms after it was made.</summary>
    public class SimpleAction : ActionBase
    {
        private readonly Action m_action;
        private readonly long m_due;

        public SimpleAction(Action action, int delay)
        {
            m_action = action;
            m_due = GameTime.Now + delay;
        }

        public override bool IsExpired()
        {
            return GameTime.Now >= m_due;
        }

        public override void Run(IWindowController controller)
        {
            m_action();
        }
    }
}
