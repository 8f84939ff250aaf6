/*
 * Tracks one touch gesture to decide whether a control still counts as pressed. Touch-down stores
 * the start point relative to the active window, touch-move reports not pressed once the finger
 * strays farther than TouchSlop, and touch-up ends the gesture. The three methods share the stored
 * start point, so each touch must be fed through them in down, move, up order.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

using System;
using System.Windows.Media.Animation;

namespace Velneto.PM.Views.FileSelect
{
    public class ControlTouchHandler
    {
        #region Constants

        public const   double TOUCH_SLOP_DEFAULT = 50.0;

        #endregion

        #region Private Variables

        /// <summary>
        /// Start of the current touch in active-window coordinates; null when no gesture is running
        /// or the gesture has already moved past the slop.
        /// </summary>
        private TouchPoint _start;

        #endregion

        #region API

        public ControlTouchHandler()
        {
            TouchSlop = TOUCH_SLOP_DEFAULT;
        }

        public double TouchSlop
        {
            get;
            set;
        }

        public bool OnPreviewTouchDown( TouchEventArgs e )
        {
            Window win = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
            // With no active window nothing is stored, so every move of this touch then reports
            // not pressed.
            if (win != null)
            {
                _start = e.GetTouchPoint(win);
            }
            else
            {
                _start = null;
            }

            return true;
        }

        public bool OnPreviewTouchUp( TouchEventArgs e )
        {
            _start = null;
            return false;
        }

        public bool OnPreviewTouchMove( TouchEventArgs e )
        {
            bool isPressed = true;

            Window win = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
            if (_start != null && win != null)
            {
                TouchPoint pos = e.GetTouchPoint(win);
                // The test uses straight-line distance. With a slop of 50, a move from (0,0) to
                // (30,40) is exactly 50 and stays pressed, while (36,48) is 60 and releases.
                if (TouchSlop < Math.Abs( ( pos.Position - _start.Position ).Length ))
                {
                    // Clearing the start keeps later moves of the same touch reporting not
                    // pressed, even if the finger comes back.
                    _start = null;
                    isPressed = false;
                }
            }
            else
            {
                isPressed = false;
            }

            return isPressed;
        }

        #endregion
    }
}
