/*
 * Caches resources per ComponentResourceKey behind weak references, so a cached value can still be
 * garbage-collected. On a miss, FindSharedResource creates an instance of the key's
 * TypeInTargetAssembly, asks it for the key through IResourceDictionary, and caches any non-null
 * result. Every cache access locks the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace Velneto.PM.WPF.Resources
{
	public static class SharedResourceManager
	{
		/// <summary>
		/// Entries can go stale once their target is collected, so readers check IsAlive first.
		/// </summary>
		private static Dictionary<ComponentResourceKey, WeakReference> _sharedResources = new Dictionary<ComponentResourceKey, WeakReference>();
		public static object FindSharedResource(ComponentResourceKey key)
		{
			lock (SharedResourceManager._sharedResources)
			{
				// A missing or dead entry falls through to building a fresh dictionary.
				if (SharedResourceManager._sharedResources.ContainsKey(key) && SharedResourceManager._sharedResources[key].IsAlive)
				{
					object target = SharedResourceManager._sharedResources[key].Target;
					return target;
				}
			}
			object obj = null;
			try
			{
				// Each miss creates a new instance; a throwing constructor yields null.
				obj = Activator.CreateInstance(key.TypeInTargetAssembly);
				if (obj == null)
				{
					return null;
				}
			}
			catch
			{
				return null;
			}
			IResourceDictionary resourceDictionary = obj as IResourceDictionary;
			if (resourceDictionary == null)
			{
				return null;
			}
			object resource = resourceDictionary.GetResource(key);
			if (resource != null)
			{
				SharedResourceManager.StoreSharedResource(key, resource);
			}
			return resource;
		}
		public static void StoreSharedResource(ComponentResourceKey key, object resource)
		{
			if (resource != null)
			{
				lock (SharedResourceManager._sharedResources)
				{
					// A stale entry for the same key is replaced, since Add would throw on a
					// duplicate.
					if (!SharedResourceManager._sharedResources.ContainsKey(key))
					{
						SharedResourceManager._sharedResources.Add(key, new WeakReference(resource));
					}
					else
					{
						SharedResourceManager._sharedResources[key] = new WeakReference(resource);
					}
				}
			}
		}
		public static void ClearResource(ComponentResourceKey key)
		{
			if (key != null)
			{
				lock (SharedResourceManager._sharedResources)
				{
					if (SharedResourceManager._sharedResources.ContainsKey(key))
					{
						SharedResourceManager._sharedResources.Remove(key);
					}
				}
			}
		}
		public static void ClearAllSharedResources()
		{
			lock (SharedResourceManager._sharedResources)
			{
				SharedResourceManager._sharedResources.Clear();
			}
		}
	}
}
