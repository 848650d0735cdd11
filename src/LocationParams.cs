using UnityEngine;

///<summary>Defines a location, such as the bar in Greenpoint or the inquiry.</summary>
///
///<example>
///---CONTROLLERS---
///StarterEnvironment
/// \--- GameController
///</example>
///<remarks>For the locationTextName's structure, look here => TextManager.PopulateTextDictionary.</remarks>

public class LocationParams : MonoBehaviour 
{
	///<summary>Name of the text file to search for in Resources/Txt.</summary>
	public string locationTextName = string.Empty;
	private ScriptSceneController _sc;
	private System.Collections.Generic.Dictionary<string, string> _locText;

	private void Awake()
	{
		TextManager.PopulateTextDictionary(ref _locText, locationTextName, true, false);
		_sc = GetComponentInChildren<ScriptSceneController>();
		GameState.SetLastLoadedLoc(_sc);
		GameState.SetLastLoadedLocName(name);
	}
	private void Start()
	{
		ObjectActivationUtils.SetActiveRecursively(gameObject, false);
	}
	/// <returns>Returns the script scene controller attached to this instance.</returns>
	public ScriptSceneController GetBG()
	{
		return _sc;
	}
	/// <summary>
	/// Gets the loc text.
	/// </summary>
	/// <returns>The loc text.</returns>
	/// <param name="id">Identifier.</param>
	public string GetLocText(string id)
	{
		TextManager.PopulateTextDictionary(ref _locText, locationTextName, false, false);
		return _locText.ContainsKey(id) ? _locText[id]:id;
	}
}
