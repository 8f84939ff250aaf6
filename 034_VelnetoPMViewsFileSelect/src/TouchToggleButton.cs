/*
 * A toggle button whose pressed look under touch is driven by ControlTouchHandler. Touch-down
 * presses it, a move farther than TouchSlop from the start releases it, and touch-up releases it.
 * The base handling still runs after each step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velneto.PM.Views.FileSelect
{
    public class TouchToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        #region Constructors

        public TouchToggleButton()
        {
            TouchSlop             = 50.0;
            this.IsManipulationEnabled = true;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Created on the first touch with the TouchSlop value current at that moment; later
        /// changes to TouchSlop do not reach the existing handler.
        /// </summary>
        protected ControlTouchHandler TouchHandler
        {
            get
            {
                if (_touchHandler == null)
                {
                    _touchHandler           = new ControlTouchHandler();
                    _touchHandler.TouchSlop = TouchSlop;
                }

                return _touchHandler;
            }
        }

        #endregion

        #region Protected Functions

        protected override void OnPreviewTouchDown( TouchEventArgs e )
        {
            this.IsPressed = TouchHandler.OnPreviewTouchDown( e );

            base.OnPreviewTouchDown( e );
        }

        protected override void OnPreviewTouchUp( TouchEventArgs e )
        {
            this.IsPressed = TouchHandler.OnPreviewTouchUp( e );

            base.OnPreviewTouchUp( e );
        }

        protected override void OnPreviewTouchMove( TouchEventArgs e )
        {
            this.IsPressed = TouchHandler.OnPreviewTouchMove( e );

            base.OnPreviewTouchMove( e );
        }

        #endregion
        #region Private Variables

        private ControlTouchHandler _touchHandler;

        #endregion

        #region DependencyProperties

        /// <summary>
        /// Registered without metadata, so its default is 0.0; the constructor sets the local value
        /// to 50.
        /// </summary>
        public static readonly DependencyProperty TouchSlopProperty =
            DependencyProperty.RegisterAttached( "TouchSlop", typeof( double ), typeof( TouchToggleButton ) );

        #endregion

        #region API

        public double TouchSlop
        {
            get
            {
                return (double)GetValue( TouchSlopProperty );
            }
            set
            {
                SetValue( TouchSlopProperty, value );
            }
        }

        #endregion
    }
}
