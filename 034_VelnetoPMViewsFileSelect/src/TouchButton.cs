/*
 * Button that decides its pressed state from touch input through a ControlTouchHandler, passing it
 * TouchSlop, which is 50 unless changed. Each touch-down creates a fresh handler, and the later
 * move and up events set IsPressed from that handler's answers.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Velneto.PM.Views.FileSelect
{
    public class TouchButton : Button
    {
        private ControlTouchHandler _touchHandler;

        public TouchButton()
            : base()
        {
            TouchSlop = 50;
            IsManipulationEnabled = true;
        }

        #region Dependency Properties
        /// <summary>
        /// Registered as attached, but read here only through the TouchSlop wrapper on the button;
        /// the metadata default is 0.0, and the constructor sets 50.
        /// </summary>
        public static readonly DependencyProperty TouchSlopProperty =
            DependencyProperty.RegisterAttached("TouchSlop",
            typeof(double),
            typeof(TouchButton),
            new PropertyMetadata());
        #endregion

        #region Class Overrides
        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            // A new handler per touch-down takes the current TouchSlop, so a changed slop applies
            // from the next touch.
            _touchHandler = new ControlTouchHandler();
            _touchHandler.TouchSlop = TouchSlop;
            IsPressed = _touchHandler.OnPreviewTouchDown(e);
            // The base call runs after IsPressed is set, so Button's own touch handling still
            // takes place.
            base.OnPreviewTouchDown(e);
        }

        protected override void OnPreviewTouchUp(TouchEventArgs e)
        {
            // The handler only exists after a touch-down on this button. Without one, _touchHandler is still
            // null.
            if (_touchHandler != null)
                IsPressed = _touchHandler.OnPreviewTouchUp(e);
            base.OnPreviewTouchUp(e);
        }

        protected override void OnPreviewTouchMove(TouchEventArgs e)
        {
            // A move with no earlier touch-down on this button leaves IsPressed unchanged.
            if (_touchHandler != null)
                IsPressed = _touchHandler.OnPreviewTouchMove(e);
            base.OnPreviewTouchMove(e);
        }
        #endregion

        #region Public Properties
        public double TouchSlop
        {
            get { return (double)GetValue(TouchSlopProperty); }
            set { SetValue(TouchSlopProperty, value); }
        }
        #endregion
    }
}
