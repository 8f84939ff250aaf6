using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Velneto.PM.WPF.Resources;
namespace Velneto.PM.WPF.Resources
{
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public class ControlTemplates : ResourceDictionary, Velneto.PM.WPF.Resources.IResourceDictionary, IComponentConnector
	{
		private bool _contentLoaded;
		public static ComponentResourceKey ScrollViewerTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "ScrollViewerTemplate");
			}
		}
		public static ComponentResourceKey VerticalTrackRepeatButtonTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "VerticalTrackRepeatButtonTemplate");
			}
		}
		public static ComponentResourceKey ScrollBarThumbTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "ScrollBarThumbTemplate");
			}
		}
		public static ComponentResourceKey VerticalScrollBarKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "VerticalScrollBar");
			}
		}
		public static ComponentResourceKey HorizontalTrackRepeatButtonTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "HorizontalTrackRepeatButtonTemplate");
			}
		}
		public static ComponentResourceKey HScrollBarThumbTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "HScrollBarThumbTemplate");
			}
		}
		public static ComponentResourceKey HorizontalScrollBarKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "HorizontalScrollBar");
			}
		}
		public static ComponentResourceKey HorizontalScrollBarNoTrackKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "HorizontalScrollBarNoTrack");
			}
		}
		public static ComponentResourceKey ColorEffectsTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "ColorEffectsTemplate");
			}
		}
		public static ComponentResourceKey RadioButtonFunctionalityTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(ControlTemplates), "RadioButtonFunctionalityTemplate");
			}
		}
		public event RoutedEventHandler ScrollBarTrackClicked;
		public event MouseButtonEventHandler ScrollBarMouseDown;
		public ControlTemplates()
		{
			InitializeComponent();
		}
		public object GetResource(ComponentResourceKey key)
		{
			if (key == null)
			{
				return null;
			}
			if (ContainsResource(key))
			{
				return base[key];
			}
			return null;
		}
		public bool ContainsResource(ComponentResourceKey key)
		{
			return Contains(key);
		}
		private void ScrollBarRepeatButton_Click(object sender, RoutedEventArgs args)
		{
			if (this.ScrollBarTrackClicked != null)
			{
				this.ScrollBarTrackClicked(sender, args);
			}
		}
		private void ScrollBar_MouseDown(object sender, MouseButtonEventArgs args)
		{
			if (this.ScrollBarMouseDown != null)
			{
				this.ScrollBarMouseDown(sender, args);
			}
		}
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/Velneto.PM.WPF.ResourcesXL;component/controltemplates.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}
		[DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this._contentLoaded = true;
		}
	}
}
