using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Velneto.PM.WPF.Resources;
namespace Velneto.PM.WPF.Resources
{
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public class Styles : ResourceDictionary, Velneto.PM.WPF.Resources.IResourceDictionary, IComponentConnector
	{
		private bool _contentLoaded;
		public static ComponentResourceKey ScrollBarStyleKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "ScrollBarStyle");
			}
		}
		public static ComponentResourceKey VerticalScrollBarLineButtonKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "VerticalScrollBarLineButton");
			}
		}
		public static ComponentResourceKey VerticalTrackBackgroundKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "VerticalTrackBackground");
			}
		}
		public static ComponentResourceKey VerticalTrackRepeatButtonStyleKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "VerticalTrackRepeatButtonStyle");
			}
		}
		public static ComponentResourceKey VerticalScrollBarThumbStyleKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "VerticalScrollBarThumbStyle");
			}
		}
		public static ComponentResourceKey HorizontalScrollBarLineButtonKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "HorizontalScrollBarLineButton");
			}
		}
		public static ComponentResourceKey HorizontalTrackBackgroundKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "HorizontalTrackBackground");
			}
		}
		public static ComponentResourceKey HorizontalTrackRepeatButtonStyleKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "HorizontalTrackRepeatButtonStyle");
			}
		}
		public static ComponentResourceKey HorizontalScrollBarThumbStyleKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "HorizontalScrollBarThumbStyle");
			}
		}
		public static ComponentResourceKey EffectsHighlightedRadioButtonStyleKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "EffectsHighlightedRadioButtonStyle");
			}
		}
		public static ComponentResourceKey RadioButtonFunctionalityStyleKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "RadioButtonFunctionalityStyle");
			}
		}
		public static ComponentResourceKey ProductSelectorControlListBoxStyleKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Styles), "ProductSelectorControlListBoxStyle");
			}
		}
		public Styles()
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
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/Velneto.PM.WPF.ResourcesXL;component/styles.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this._contentLoaded = true;
		}
	}
}
