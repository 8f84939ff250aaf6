using Microsoft.ApplicationBlocks.UIProcess;

namespace Velneto.PM.Views.FileSelect.Forms
{
    /// <summary>
    /// Lifecyle, instead of IViewTransition so that location of implemented methods is not important when making the huge file
    /// </summary>
    public interface IViewLifecycle
    {
        /// <summary>
        /// Default value means no view change.
        /// </summary>
        ViewChange ViewInitializing();
        void ViewActivated();
        void ViewReactived();
        void ViewSuspended();
        void ViewRemoved();
        /// <summary>
        /// Called once when the form is disposed, after which the object is not used again.
        /// </summary>
        void FormDisposing();
    }
}
