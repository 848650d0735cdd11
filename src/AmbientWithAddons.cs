using UnityEngine;

///<summary>The main loop of an ambient; noFade starts and stops it at once instead of fading.</summary>
[System.Serializable]
public class AmbientContainer : SoundContainerRandom
{
	public bool noFade = false;
}

///<summary>
/// A location's ambient: its main loop, with addons played now and then over it (each after its
/// own delay), heard while condition holds (always, when there is none).
///</summary>
[System.Serializable]
public class AmbientWithAddons
{
	public AmbientContainer main;
	public SoundContainerRandom[] addons;
	public ScriptConditionCheck condition = null;
}
