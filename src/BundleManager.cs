/*
 * Keeps loaded AssetBundles by name in two tables: plain bundles, and content bundles that
 * LoadContent searches for an asset by name. Init creates both tables together and runs on first
 * use. Adding a name that is already present is ignored, so the first bundle added under a name
 * stays. GetBundle looks in plain bundles before content bundles, and Unload(false) releases a
 * bundle but leaves assets already loaded from it.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BundleManager
{
	static Dictionary<string, AssetBundle> _contentBundles;

		private static Dictionary<string,AssetBundle> _bundles=null;

	private static void Init()
	{
		_bundles = new Dictionary<string,AssetBundle>();
		_contentBundles = new Dictionary<string, AssetBundle>();
	}

	public static void AddBundle(string name, AssetBundle bnd)
	{
		if (_bundles == null) Init();
		if (!_bundles.ContainsKey(name))
		{
			_bundles.Add(name,bnd);
		}
	}
	public static void AddContentBundle(string name, AssetBundle bnd)
	{
		if (_contentBundles == null) Init();
		if (!_contentBundles.ContainsKey(name))
		{
			_contentBundles.Add(name,bnd);
		}
	}

	public static AssetBundle GetBundle(string name)
	{
		if (_bundles == null || _contentBundles == null) Init();
		if (_bundles.ContainsKey(name))
		{
			return _bundles[name];
		}
		if (_contentBundles.ContainsKey(name))
		{
			return _contentBundles[name];
		}
		return null;
	}

		public static Object LoadContent(string name, System.Type type)
	{
		if (_contentBundles == null) Init();
		// The first content bundle in key order that contains the name supplies the asset; if none
		// does, the result is null.
		var names = new List<string> (_contentBundles.Keys);
		for (int i=0;i<names.Count;i++)
		{
			if (_contentBundles[names[i]].Contains(name))
			{
				return _contentBundles[names[i]].LoadAsset(name,type);
			}
		}
		return null;
	}

	/// <summary>
	/// Only plain bundles can be unloaded singly; a content bundle name is ignored here.
	/// </summary>
	public static void UnloadBundle(string name)
	{
		if (_bundles == null || _contentBundles == null) Init();
		if (_bundles.ContainsKey(name))
		{
			Debug.Log("BM : Unloading "+name);
			_bundles[name].Unload(false);
			_bundles.Remove(name);
		}
	}

	public static void UnloadAll()
	{
		if (_bundles == null || _contentBundles == null) return;
		// Keys are copied first because removing entries while enumerating the dictionary's own
		// key collection would throw.
		var names = new List<string>(_bundles.Keys);
		for (int i=0;i<names.Count;i++)
		{
			string bundleName = names[i];
			if (_bundles[bundleName] != null)
			_bundles[bundleName].Unload(false);
			_bundles.Remove(bundleName);
		}

		names = new List<string>(_contentBundles.Keys);
		for (int i=0;i<names.Count;i++)
		{
			string bundleName = names[i];
			if (_contentBundles[bundleName] != null)
				_contentBundles[bundleName].Unload(false);
			_contentBundles.Remove(bundleName);
		}
	}

}
