/*
 * Modifier whose ApplyCondition does nothing, so applying it leaves game state unchanged.
 */
using UnityEngine;

public class ModifyReputation : ScriptConditionModify
{
	public override void ApplyCondition()
	{
		
	}
}
