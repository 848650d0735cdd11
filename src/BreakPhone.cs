/*
 * Sets the shared broken flag of the phone, if its checks pass and it has not already been applied
 * as a single-time modifier.
 */
using UnityEngine;

public class BreakPhone : ScriptConditionModify
{
	public override void ApplyCondition()
	{
		if(!ConditionsMet())
			return;
        if (ShouldNotBeDone())
        {
            return;
        }
        _hasBeenApplied = true;
		ScriptPhoneItem.broken = true;
	}
}
