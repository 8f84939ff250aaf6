// Replacement for the Microsoft UIP application block: tasks, state, navigators, controllers.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>A task as a caller may hand it to StartNavigationTask: told its id when it is created.</summary>
    public interface ITask
    {
        void Create(Guid taskId);
    }

    public interface IView
    {
        string ViewName { get; }
    }

    /// <summary>Shows views; created per navigation graph with the graph's nodes.</summary>
    public interface IViewManager
    {
        void ActivateView(string previousView, string view, Navigator navigator);
    }

    /// <summary>The state of one running task: named values and the view shown.</summary>
    public class State
    {
        private readonly Hashtable m_items = new Hashtable();

        public State(Guid taskId)
        {
            TaskId = taskId;
        }

        public Guid TaskId { get; private set; }
        public string CurrentView { get; set; }

        public object this[string key]
        {
            get { return m_items[key]; }
            set { m_items[key] = value; }
        }

        public bool Contains(string key)
        {
            return m_items.ContainsKey(key);
        }

        public void Remove(string key)
        {
            m_items.Remove(key);
        }
    }

    /// <summary>Moves a task from view to view along its navigation graph.</summary>
    public class Navigator
    {
        public Navigator(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public NavigationGraphSettings NavigationGraph { get; set; }
        public IViewManager ViewManager { get; set; }
        public State CurrentState { get; set; }

        /// <summary>Shows the graph's start view.</summary>
        public virtual void StartTask()
        {
            CurrentState.CurrentView = NavigationGraph.StartView;
            ViewManager.ActivateView(null, NavigationGraph.StartView, this);
        }

        /// <summary>
        /// Follows the current node's exit with this navigate value; a value that names a view of
        /// the graph leads to that view.
        /// </summary>
        public virtual void Navigate(string navigateValue)
        {
            NodeSettings node = Array.Find(NavigationGraph.Nodes, n => string.Equals(n.ViewName, CurrentState.CurrentView, StringComparison.OrdinalIgnoreCase));
            string next = node == null ? null : node.GetNextView(navigateValue);
            if (next == null && NavigationGraph.GetView(navigateValue) != null)
                next = navigateValue;
            if (next == null)
                throw new InvalidOperationException("No way from " + CurrentState.CurrentView + " with navigate value " + navigateValue);
            string previous = CurrentState.CurrentView;
            CurrentState.CurrentView = next;
            ViewManager.ActivateView(previous, next, this);
        }
    }

    /// <summary>The base of controllers: the task's state and navigation.</summary>
    public class ControllerBase
    {
        public ControllerBase(Navigator navigator)
        {
            Navigator = navigator;
        }

        public Navigator Navigator { get; private set; }

        public State State
        {
            get { return Navigator.CurrentState; }
        }

        public virtual void Navigate(string navigateValue)
        {
            Navigator.Navigate(navigateValue);
        }
    }

    /// <summary>Starts navigation tasks and marshals work onto the user-interface thread.</summary>
    public static class UIPManager
    {
        /// <summary>The control whose thread runs the user interface.</summary>
        public static Control InvokeControl { get; set; }

        /// <summary>Raised with a task's name by NotifyLaunchListeners.</summary>
        public static event Action<string> TaskLaunched;

        public static bool InvokeRequired()
        {
            return InvokeControl != null && InvokeControl.InvokeRequired;
        }

        public static Guid StartNavigationTask(string taskName)
        {
            return StartNavigationTask(taskName, null);
        }

        /// <summary>Creates the graph's navigator and view manager and shows its start view.</summary>
        public static Guid StartNavigationTask(string taskName, ITask task)
        {
            NavigationGraphSettings graph = UIPConfiguration.Current.GetNavigationGraph(taskName);
            Navigator navigator = (Navigator)Activator.CreateInstance(Type.GetType(graph.NavigatorType, true), graph.Name);
            navigator.NavigationGraph = graph;
            navigator.CurrentState = new State(Guid.NewGuid());
            if (task != null)
                task.Create(navigator.CurrentState.TaskId);
            navigator.ViewManager = (IViewManager)Activator.CreateInstance(Type.GetType(graph.ViewManagerType, true), new object[] { graph.Nodes });
            navigator.StartTask();
            return navigator.CurrentState.TaskId;
        }

        public static void NotifyLaunchListeners(string taskName)
        {
            Action<string> handler = TaskLaunched;
            if (handler != null)
                handler(taskName);
        }
    }
}
