using UnityEngine;

///<summary>Represents a location to preload.</summary>
[System.Serializable]
public class LocationToPreload
{
	///<summary>From Resources, actually.</summary>
	public string locationName;
	/// <summary>
	/// Condition that MUST BE TRUE during preloading. Not to be confused with check-time.
	/// </summary>
	public ScriptConditionCheck condition = null;
}
///<summary>Represents a simple list.</summary>
[System.Serializable]
public class PreloadList
{
	public LocationToPreload[] locs;
}
