/*
 * When its checks pass and single use allows it, saves the game through SaveManager with the
 * arguments shown.
 */
using UnityEngine;

public class Checkpoint : ScriptConditionModify
{
	public override void ApplyCondition()
	{
		if (!ConditionsMet())
			return;
        if (ShouldNotBeDone())
        {
            return;
        }
        _hasBeenApplied = true;
        SaveManager.Save(1, false);
	}	
}
