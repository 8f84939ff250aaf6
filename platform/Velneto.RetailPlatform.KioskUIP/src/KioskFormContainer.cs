using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Velneto.RetailPlatform.Gui.WinForm;

namespace Microsoft.ApplicationBlocks.UIProcess
{
    /// <summary>
    /// One full-screen window per task. It holds the active view over its background, logo,
    /// message and button-platform images and version label, asks the navigation GUI that a
    /// subclass builds (the NavGui* members) to show what the view wants, passes the navigation
    /// clicks to the view, and tells the view when the user has been idle for KioskIdleTimeout.
    /// </summary>
    public class KioskFormContainer : Form
    {
        protected ImageBox backgroundImageBox;
        protected ImageBox logoImageBox;
        protected ImageBox messageImageBox;
        protected ImageBox buttonPlatform;
        protected TransparentLabel versionLabel;
        protected Timer KioskIdleTimeout;
        private KioskFormBase m_activeView;

        public KioskFormContainer()
        {
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(1024, 768);
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);
            KeyPreview = true;

            // The background starts hidden; SetupBackgroundImageBox is the hook where a subclass
            // can set it up, and here it does nothing.
            backgroundImageBox = new ImageBox { DatabaseKey = "KioskFormBase.Background", Bounds = new Rectangle(0, 0, 1024, 768), Visible = false };
            logoImageBox = new ImageBox { DatabaseKey = "KioskFormBase.VelnetoLogo", Bounds = new Rectangle(0, 0, 300, 79) };
            messageImageBox = new ImageBox { DatabaseKey = "KioskFormBase.Instructions", Bounds = new Rectangle(300, 0, 404, 79) };
            buttonPlatform = new ImageBox { DatabaseKey = "KioskFormBase.ButtonPlatform", Bounds = new Rectangle(0, 690, 1024, 78) };
            versionLabel = new TransparentLabel { Bounds = new Rectangle(680, 750, 330, 16), TextAlign = ContentAlignment.MiddleRight };
            versionLabel.Text = Assembly.GetEntryAssembly() != null ? Assembly.GetEntryAssembly().GetName().Version.ToString() : string.Empty;
            // Order matters: the first control in the collection is drawn on top, so the
            // background, added last, stays behind the logo, message, button platform and label.
            Controls.AddRange(new Control[] { versionLabel, logoImageBox, messageImageBox, buttonPlatform, backgroundImageBox });

            // 120000 ms is two minutes without a navigation click or a new view.
            KioskIdleTimeout = new Timer { Interval = 120000 };
            KioskIdleTimeout.Tick += delegate
            {
                // The timer turns itself off so HandleTimeout runs once per idle period. Only
                // ResetIdleTimeout starts it again.
                KioskIdleTimeout.Enabled = false;
                if (m_activeView != null)
                    m_activeView.HandleTimeout();
            };

            // These virtual calls run from the base constructor, so an override runs before the
            // subclass constructor body. It must not rely on state that body sets.
            NavGuiCreateNavigationGui();
            SetupBackgroundImageBox();
        }

        public KioskFormContainer(ViewSettings[] viewSettings, Navigator navigator) : this()
        {
            Navigator = navigator;
        }

        public Navigator Navigator { get; private set; }

        public IView GetActiveView()
        {
            return m_activeView;
        }

        /// <summary>Puts the view in the container in place of the one shown, and sets up the GUI for it.</summary>
        public virtual void ShowView(KioskFormBase view)
        {
            // The new view is added and shown before the old one is removed, so the container is
            // never left without a view.
            KioskFormBase previous = m_activeView;
            view.TopLevel = false;
            view.FormBorderStyle = FormBorderStyle.None;
            view.StartPosition = FormStartPosition.Manual;
            view.Location = new Point(0, 0);
            Controls.Add(view);
            m_activeView = view;
            view.Show();
            // Controls.Add puts the view at the bottom of the z-order; this lifts it above the
            // container images and the previous view.
            view.BringToFront();
            // The GUI is set up for the new view while the old one still exists; KioskViewRemoved
            // runs before the old view is removed and disposed.
            ConfigureContainerGuiElements();
            if (previous != null)
            {
                IKioskViewTransition3 removed = previous as IKioskViewTransition3;
                if (removed != null)
                    removed.KioskViewRemoved();
                Controls.Remove(previous);
                previous.Dispose();
            }
            IKioskViewTransition activated = view as IKioskViewTransition;
            if (activated != null)
                activated.KioskViewActivated();
            // Every view change restarts the idle period.
            ResetIdleTimeout();
        }

        protected void ResetIdleTimeout()
        {
            // Turning the timer off and on again restarts the interval from zero. With no active
            // view it stays off.
            KioskIdleTimeout.Enabled = false;
            KioskIdleTimeout.Enabled = m_activeView != null;
        }

        /// <summary>Sets the navigation GUI, button platform, message and version label for the active view.</summary>
        public virtual void ConfigureContainerGuiElements()
        {
            KioskFormBase view = m_activeView;
            if (view == null)
                return;
            IKioskActionSettings action = view as IKioskActionSettings;
            IKioskVersionLabelSettings version = view as IKioskVersionLabelSettings;
            // The navigation GUI shows whenever at least one of its three buttons is visible.
            NavGuiVisible = view.PreviousVisible || view.StartOverVisible || (action != null && action.ActionVisible);
            NavGuiPreviousVisible = view.PreviousVisible;
            NavGuiPreviousLabelKey = view.PreviousTextKey;
            NavGuiPreviousGraphicKey = view.PreviousBtnKey;
            NavGuiStartOverVisible = view.StartOverVisible;
            NavGuiStartOverLabelKey = view.StartOverTextKey;
            NavGuiStartOverGraphicKey = view.StartOverBtnKey;
            NavGuiActionVisible = action != null && action.ActionVisible;
            NavGuiActionLabelKey = action != null ? action.ActionTextKey : null;
            NavGuiActionGraphicKey = action != null ? action.ActionGraphicKey : null;
            NavGuiActionEnabled = view.ActionEnabled;
            // The handlers capture this view, not m_activeView, and restart the idle period before
            // the view handles the click.
            NavGuiPreviousClickHandler = delegate { ResetIdleTimeout(); view.HandlePrevious(); };
            NavGuiStartOverClickHandler = delegate { ResetIdleTimeout(); view.HandleStartOver(); };
            NavGuiActionClickHandler = delegate { ResetIdleTimeout(); view.HandleAction(); };
            buttonPlatform.Visible = view.ButtonPlatformVisible;
            messageImageBox.Visible = view.MessageVisible;
            // The version label shows unless the view implements IKioskVersionLabelSettings and
            // hides it.
            versionLabel.Visible = version == null || version.VersionLabelVisible;
            NavGuiInvalidate();
        }

        protected virtual void SetupBackgroundImageBox()
        {
        }

        /// <summary>
        /// These members do nothing here; a subclass that builds a navigation GUI overrides them.
        /// </summary>
        protected virtual void NavGuiCreateNavigationGui() { }
        protected virtual void NavGuiInvalidate() { }
        protected virtual void NavGuiDispose() { }
        protected virtual bool NavGuiVisible { set { } }
        protected virtual bool NavGuiActionVisible { set { } }
        protected virtual bool NavGuiActionEnabled { set { } }
        protected virtual bool NavGuiStartOverVisible { set { } }
        protected virtual bool NavGuiPreviousVisible { set { } }
        protected virtual string NavGuiActionLabelKey { set { } }
        protected virtual string NavGuiActionGraphicKey { set { } }
        protected virtual string NavGuiStartOverLabelKey { set { } }
        protected virtual string NavGuiStartOverGraphicKey { set { } }
        protected virtual string NavGuiPreviousLabelKey { set { } }
        protected virtual string NavGuiPreviousGraphicKey { set { } }
        protected virtual EventHandler NavGuiPreviousClickHandler { set { } }
        protected virtual EventHandler NavGuiStartOverClickHandler { set { } }
        protected virtual EventHandler NavGuiActionClickHandler { set { } }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the timer stops any further idle ticks.
                KioskIdleTimeout.Dispose();
                NavGuiDispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Shows a task's views in one container per task: it creates each view's controller and
    /// view from the view settings and hands the view to the container.
    /// </summary>
    public class KioskFormViewManager : IViewManager
    {
        /// <summary>
        /// Keyed by task Guid, one container per task.
        /// </summary>
        protected System.Collections.Hashtable _activeKioskFormContainers = new System.Collections.Hashtable();

        public KioskFormViewManager(NodeSettings[] settings)
        {
            Nodes = settings;
        }

        public NodeSettings[] Nodes { get; private set; }

        public virtual void ActivateView(string previousView, string view, Navigator navigator)
        {
            Guid taskId = navigator.CurrentState.TaskId;
            KioskFormContainer container = (KioskFormContainer)_activeKioskFormContainers[taskId];
            if (container == null)
            {
                // A task's first view creates and shows its container; later views reuse it.
                container = CreateKioskFormContainer(navigator.NavigationGraph.Views, navigator);
                _activeKioskFormContainers[taskId] = container;
                // The entry is removed on close, so a later view of the same task gets a new
                // container.
                container.FormClosed += delegate { _activeKioskFormContainers.Remove(taskId); };
                container.Show();
            }
            ViewSettings settings = navigator.NavigationGraph.GetView(view);
            KioskFormBase form = (KioskFormBase)settings.CreateView();
            form.ViewSettings = settings;
            form.Controller = settings.CreateController(navigator);
            ViewChange change = form.InitializeKioskFormView();
            // ViewChange.Current means stay on the shown view: the new form is disposed and the
            // container is left as it is.
            if (change == ViewChange.Current)
            {
                form.Dispose();
                return;
            }
            container.ShowView(form);
        }

        /// <summary>
        /// Override to supply a KioskFormContainer subclass with its navigation GUI.
        /// </summary>
        protected virtual KioskFormContainer CreateKioskFormContainer(ViewSettings[] viewSettings, Navigator navigator)
        {
            return new KioskFormContainer(viewSettings, navigator);
        }
    }
}
