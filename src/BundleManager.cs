using UnityEngine;
using System.Collections.Generic;

public static class BundleManager
{
	static Dictionary<string, AssetBundle> _cb;

		private static Dictionary<string,AssetBundle> _bundles=null;

	private static void Init()
	{
		_bundles = new Dictionary<string,AssetBundle>();
		_cb = new Dictionary<string, AssetBundle>();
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
		if (_cb == null) Init();
		if (!_cb.ContainsKey(name))
		{
			_cb.Add(name,bnd);
		}
	}

	public static AssetBundle GetBundle(string name)
	{
		if (_bundles == null || _cb == null) Init();
		if (_bundles.ContainsKey(name))
		{
			return _bundles[name];
		}
		if (_cb.ContainsKey(name))
		{
			return _cb[name];
		}
		return null;
	}

		public static Object LoadContent(string name, System.Type type)
	{
		if (_cb == null) Init();
		var _bnd = new List<string> (_cb.Keys);
		for (int i=0;i<_bnd.Count;i++)
		{
			if (_cb[_bnd[i]].Contains(name))
			{
				return _cb[_bnd[i]].LoadAsset(name,type);
			}
		}
		return null;
	}

	public static void UnloadBundle(string name)
	{
		if (_bundles == null || _cb == null) Init();
		if (_bundles.ContainsKey(name))
		{
			Debug.Log("BM : Unloading "+name);
			_bundles[name].Unload(false);
			_bundles.Remove(name);
		}
	}

	public static void UnloadAll()
	{
		if (_bundles == null || _cb == null) return;
		var _bnd = new List<string>(_bundles.Keys);
		for (int i=0;i<_bnd.Count;i++)
		{
			string curbndname = _bnd[i];
			if (_bundles[curbndname] != null)
			_bundles[curbndname].Unload(false);
			_bundles.Remove(curbndname);
		}

		_bnd = new List<string>(_cb.Keys);
		for (int i=0;i<_bnd.Count;i++)
		{
			string curbndname = _bnd[i];
			if (_cb[curbndname] != null)
				_cb[curbndname].Unload(false);
			_cb.Remove(curbndname);
		}
	}

}
