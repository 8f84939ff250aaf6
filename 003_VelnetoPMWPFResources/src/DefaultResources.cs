using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Markup;
using Velneto.PM.WPF.Resources;
namespace Velneto.PM.WPF.Resources
{
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public class DefaultResources : ResourceDictionary, IComponentConnector
	{
		private bool _contentLoaded;
		public DefaultResources()
		{
			InitializeComponent();
		}
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/Velneto.PM.WPF.ResourcesXL;component/defaultresources.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}
		[EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this._contentLoaded = true;
		}
	}
}
