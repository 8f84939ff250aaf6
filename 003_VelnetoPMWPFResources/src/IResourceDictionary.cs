/*
 * Looks up and tests for resources held under a ComponentResourceKey.
 */
using System.Windows;
namespace Velneto.PM.WPF.Resources
{
	public interface IResourceDictionary
	{
		object GetResource(ComponentResourceKey key);
		bool ContainsResource(ComponentResourceKey key);
	}
}
