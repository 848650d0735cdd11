/*
 * Passes when a character's reputation compares to a set value in the chosen way. The character is
 * looked up by name in GameVariables.
 */
using UnityEngine;

public class CheckReputation : ScriptConditionCheck
{
	public enum CheckType
	{
		ValueEqual,
		ValueNotEqual,
		ValueGreater,
		ValueLesser,
		ValueGreaterOrEqual,
		ValueLesserOrEqual,
	}
	
	public string characterName;
	public int valueToCheck;
	public CheckType VariableCompareType;
	
	public override bool Check()
	{
		int value = 0;
		GameVariables gameVariables = GameVariables.Instance;

		int index = 0;
		// Linear search by exact name; the first match wins.
		while(index < gameVariables.characterCount && characterName != gameVariables.characterNames[index])
		{
			++index;
		}
		// When the name is not found, value stays 0, so an unknown character behaves as one with
		// zero reputation (for example, ValueEqual 0 passes).
		if(index < gameVariables.characterCount)
		{
			value = gameVariables.reputation[index];
		}
		
		switch(VariableCompareType)
		{
		case CheckType.ValueEqual:
			return value == valueToCheck;
		case CheckType.ValueNotEqual:
			return value != valueToCheck;
		case CheckType.ValueGreater:
			return value > valueToCheck;
		case CheckType.ValueLesser:
			return value < valueToCheck;
		case CheckType.ValueGreaterOrEqual:
			return value >= valueToCheck;
		case CheckType.ValueLesserOrEqual:
			return value <= valueToCheck;
		default:
			return false;
		}
	}
}
