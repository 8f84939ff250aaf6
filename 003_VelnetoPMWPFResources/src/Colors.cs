using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Velneto.PM.WPF.Resources;
namespace Velneto.PM.WPF.Resources
{
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public class Colors : ResourceDictionary, Velneto.PM.WPF.Resources.IResourceDictionary, IComponentConnector
	{
		private bool _contentLoaded;
		public static ComponentResourceKey ThumbPageStartColorKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "ThumbPageStartColor");
			}
		}
		public static ComponentResourceKey ThumbPageEndColorKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "ThumbPageEndColor");
			}
		}
		public static ComponentResourceKey ThumbStartColorKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "ThumbStartColor");
			}
		}
		public static ComponentResourceKey ThumbEndColorKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "ThumbEndColor");
			}
		}
		public static ComponentResourceKey TabGradientStartColorKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "TabGradientStartColor");
			}
		}
		public static ComponentResourceKey TabGradientEndColorKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "TabGradientEndColor");
			}
		}
		public static ComponentResourceKey ScrollArrowBrushKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "ScrollArrowBrush");
			}
		}
		public static ComponentResourceKey QuantitySelectorTextBrushKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "QuantitySelectorTextBrush");
			}
		}
		public static ComponentResourceKey ThumbGradientBrushKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "ThumbGradientBrush");
			}
		}
		public static ComponentResourceKey ThumbPageGradientBrushKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "ThumbPageGradientBrush");
			}
		}
		public static ComponentResourceKey HThumbPageGradientBrushKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "HThumbPageGradientBrush");
			}
		}
		public static ComponentResourceKey HThumbGradientBrushKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "HThumbGradientBrush");
			}
		}
		public static ComponentResourceKey ControlOuterBorderPressedKey
		{
			get
			{
				return new ComponentResourceKey(typeof(Colors), "ControlOuterBorderPressed");
			}
		}
		public Colors()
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
			Uri resourceLocator = new Uri("/Velneto.PM.WPF.ResourcesXL;component/colors.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}
		[DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this._contentLoaded = true;
		}
	}
}
