using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using Velneto.PM.WPF.Resources;
namespace Velneto.PM.WPF.Resources
{
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public class DataTemplates : ResourceDictionary, Velneto.PM.WPF.Resources.IResourceDictionary, IComponentConnector
	{
		private bool _contentLoaded;
		public static ComponentResourceKey MoreEditsDataTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(DataTemplates), "MoreEditsDataTemplate");
			}
		}
		public static ComponentResourceKey ColorEffectsDataTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(DataTemplates), "ColorEffectsDataTemplate");
			}
		}
		public static ComponentResourceKey MoreSizesDataTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(DataTemplates), "MoreSizesDataTemplate");
			}
		}
		public static ComponentResourceKey DefaultSizesItemsDataTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(DataTemplates), "DefaultSizesItemsDataTemplate");
			}
		}
		public static ComponentResourceKey DefaultSizesSelectionBoxItemDataTemplateKey
		{
			get
			{
				return new ComponentResourceKey(typeof(DataTemplates), "DefaultSizesSelectionBoxItemDataTemplate");
			}
		}
		public DataTemplates()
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
			Uri resourceLocator = new Uri("/Velneto.PM.WPF.ResourcesXL;component/datatemplates.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}
		[DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this._contentLoaded = true;
		}
	}
}
