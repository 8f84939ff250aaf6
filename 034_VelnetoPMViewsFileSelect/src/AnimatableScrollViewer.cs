/*
 * Exposes the horizontal scroll position as a writable dependency property, so it can be the
 * target of a WPF animation or binding, which ScrollViewer's own read-only HorizontalOffset cannot
 * be. Each change of HorizontalScrollOffset goes through the static callback into
 * ScrollToHorizontalOffset.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Velneto.PM.Views.FileSelect
{
    public class AnimatableScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty HorizontalScrollOffsetProperty =
            DependencyProperty.Register("HorizontalScrollOffset",
            typeof(double),
            typeof(AnimatableScrollViewer),
            new PropertyMetadata(new PropertyChangedCallback(OnHorizontalScrollOffsetChanged)));

        public double HorizontalScrollOffset
        {
            get { return (double)GetValue(HorizontalScrollOffsetProperty); }
            set { SetValue(HorizontalScrollOffsetProperty, value); }
        }

        public static void OnHorizontalScrollOffsetChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            var scroller = o as ScrollViewer;
            if (scroller != null && e.NewValue != null)
            {
                // The property is typed double, so the unboxing here matches and the scroller
                // moves to that offset.
                scroller.ScrollToHorizontalOffset((double)e.NewValue);
            }
        }
    }
}
