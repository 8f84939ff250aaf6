/*
 * Builds a control template in code that stacks two presenters in one grid cell: the page body,
 * bound to Content, and then the frame, bound to Container. Container is a dependency property, so
 * it can be set or bound like Content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Velneto.RetailPlatform.GUI
{
    /// <summary>
    /// A wizard page: its Container (the page frame with the navigation buttons) is laid over
    /// its Content (the page body) in one cell.
    /// </summary>
    public class WizardPage : ContentControl
    {
        /// <summary>
        /// Default null: with no Container, only the body shows.
        /// </summary>
        public static readonly DependencyProperty ContainerProperty =
            DependencyProperty.Register("Container", typeof(object), typeof(WizardPage), new PropertyMetadata(null));

        public object Container
        {
            get { return GetValue(ContainerProperty); }
            set { SetValue(ContainerProperty, value); }
        }

        public WizardPage()
        {
            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            FrameworkElementFactory body = new FrameworkElementFactory(typeof(ContentPresenter));
            body.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
            FrameworkElementFactory frame = new FrameworkElementFactory(typeof(ContentPresenter));
            frame.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContainerProperty));
            // Append order sets draw order: the body is added first, so the frame added after it
            // is drawn on top.
            grid.AppendChild(body);
            grid.AppendChild(frame);
            Template = new ControlTemplate(typeof(WizardPage)) { VisualTree = grid };
        }
    }
}
