using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Velneto.PM.WPF.Models;
using Velneto.RetailPlatform.Media;

namespace Velneto.PM.GUIComponents
{
    /// <summary>
    /// The 1920x1080 kiosk message window over a MessageBoxModel (its DataContext): the text, an
    /// OK button that runs the model's OkCommand, and for CancelOK a Cancel button. With
    /// AutoDismissSeconds set it closes by itself, as Cancel, after that time.
    /// </summary>
    public class KioskMessageWindowXL : Window
    {
        private readonly DispatcherTimer _autoDismiss = new DispatcherTimer();

        public KioskMessageWindowXL()
        {
            WindowStyle = WindowStyle.None;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Width = 900;
            Height = 500;
            // The timer is stopped first so it closes the window only once. Closing without a
            // DialogResult is the Cancel outcome.
            _autoDismiss.Tick += delegate { _autoDismiss.Stop(); Close(); };
            // Built on Loaded because DataContext is set after construction. A DataContext that is
            // not a MessageBoxModel leaves the window empty.
            Loaded += delegate { Build(DataContext as MessageBoxModel); };
        }

        public int AutoDismissSeconds { get; set; }

        private void Build(MessageBoxModel model)
        {
            if (model == null)
                return;
            var panel = new StackPanel { Margin = new Thickness(40) };
            panel.Children.Add(new TextBlock { Text = model.ContentText, TextWrapping = TextWrapping.Wrap, FontSize = 28 });
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(0, 40, 0, 0) };
            // Cancel runs nothing; it only closes the window.
            if (model.Type == MessageWindowType.CancelOK)
                buttons.Children.Add(MakeButton(model.CancelText, null));
            buttons.Children.Add(MakeButton(model.OkText, () =>
            {
                // A command that cannot execute is skipped, but the window still closes.
                if (model.OkCommand != null && model.OkCommand.CanExecute(null))
                    model.OkCommand.Execute(null);
            }));
            panel.Children.Add(buttons);
            Content = panel;
            // Read at Loaded, so it must be set before showing. Zero or less means no
            // auto-dismiss.
            if (AutoDismissSeconds > 0)
            {
                _autoDismiss.Interval = TimeSpan.FromSeconds(AutoDismissSeconds);
                _autoDismiss.Start();
            }
        }

        private Button MakeButton(string textKey, Action pressed)
        {
            // A null text key falls back to "Common.OK".
            var button = new Button { Content = MediaSupport.Instance.GetTextString(textKey ?? "Common.OK"), MinWidth = 200, Margin = new Thickness(20), FontSize = 24 };
            button.Click += delegate
            {
                // The window closes before the button's action runs, so OkCommand runs after the
                // window is gone.
                _autoDismiss.Stop();
                Close();
                if (pressed != null)
                    pressed();
            };
            return button;
        }
    }
}
