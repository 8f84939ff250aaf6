using System.Drawing;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// Implement this interface on a class if it will be the target of a DragWindow that wants to be
    /// direct about things.
    /// </summary>
    public interface IDragWindowTarget
    {
        /// <summary>
        /// Receives the DragWindow's location when it is let go.
        /// </summary>
        Point Position {
            // Set-only: the target receives the drag window's drop location and cannot report a
            // position back.
            set;
        }

        /// <summary>
        /// Notifies the implementor that the DragWindow has been let go.
        /// </summary>
        /// <param name="dw">The DragWindow that has been let go.</param>
        void WasLetGo(DragWindow dw);
    }
}
