/*
 * Marks fast-forward unlocked for episodes 1 to 5 by storing an encrypted, device-bound flag in
 * PlayerPrefs.
 */
using UnityEngine;

public class UnlockFastForward : ScriptConditionModify {
	
	public int episode;
	
	override public void ApplyCondition()
	{
		if (episode >= 1 && episode <= 5)
			PlayerPrefs.SetString ("ff_unlocked_" + episode, Cryptoshield.EncodeString ("1", false));
	}
}
