using System.Collections;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>
    /// The base of kiosk controllers. The navigator keeps the views shown in a Stack in
    /// State["history"], the current one on top; Previous goes back to the one below it,
    /// start-over empties it and returns to the task's start view, the action goes on to "continue" and
    /// an idle timeout starts over.
    /// </summary>
    public class KioskFormController : ControllerBase, IKioskStartOverHandler
    {
        public KioskFormController(Navigator navigator) : base(navigator)
        {
        }

        protected Stack History
        {
            get
            {
                Stack history = State["history"] as Stack;
                if (history == null)
                    State["history"] = history = new Stack();
                return history;
            }
        }

        public virtual void HandlePrevious()
        {
            if (History.Count < 2)
                return;
            History.Pop();
            Redirect((string)History.Peek());
        }

        public virtual bool HandleStartOver()
        {
            History.Clear();
            Navigate(Navigator.NavigationGraph.StartView);
            return true;
        }

        /// <summary>Goes on to the node that the current node's "continue" leads to.</summary>
        public virtual void HandleAction()
        {
            Navigate("continue");
        }

        public virtual void HandleTimeout()
        {
            HandleStartOver();
        }

        /// <summary>Goes to a view without recording the current one in the history.</summary>
        protected void Redirect(string view)
        {
            KioskFormNavigator kiosk = Navigator as KioskFormNavigator;
            if (kiosk != null)
                kiosk.Redirect(view);
            else
                Navigator.Navigate(view);
        }
    }

    /// <summary>Records each view that the task starts with or that Navigate shows in State["history"]; Redirect records nothing.</summary>
    public class KioskFormNavigator : Navigator
    {
        public KioskFormNavigator(string name) : base(name)
        {
        }

        private Stack History
        {
            get
            {
                Stack history = CurrentState["history"] as Stack;
                if (history == null)
                    CurrentState["history"] = history = new Stack();
                return history;
            }
        }

        public override void StartTask()
        {
            History.Push(NavigationGraph.StartView);
            base.StartTask();
        }

        public override void Navigate(string nextNode)
        {
            base.Navigate(nextNode);
            History.Push(CurrentState.CurrentView);
        }

        public virtual void Redirect(string nextNode)
        {
            base.Navigate(nextNode);
        }
    }
}
