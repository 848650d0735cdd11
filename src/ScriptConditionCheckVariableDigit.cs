/*
 * Compares an integer from GameVariables, or just one decimal digit of it, with a set value. The
 * variable is looked up by exact name, and a name that is not found counts as 0.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Conditions/Check Variable Digit Value")]
public class ScriptConditionCheckVariableDigit : ScriptConditionCheck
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
	
	public string VariableToCheck;
	public int VariableComparedTo;
	public CheckType VariableCompareType;
	public int CheckDigit;
	
	public override bool Check()
	{
		if (this.gameObject.name == "ConditionCheck_bad") Debug.Log("Bad boys");
		int value = 0;
		// во избежание глюков. Здесь сравниваем значения переменной. Такие цифры, потому что другого способа сравнения значений другой переменной нет.
		GameVariables gameVariables = GameVariables.Instance;

		int count = 0;
		while(count < gameVariables.count && VariableToCheck != gameVariables.variables[count])
		{
			++count;
		}
		if(count < gameVariables.count)
		{
			value = gameVariables.values[count];
		}

		// CheckDigit counts from the right, with 1 as the units digit; zero or less compares the
		// whole value. Example: value 1234 with CheckDigit 2 gives mf 100, then 34, then mf 10,
		// then 3.
		if (CheckDigit > 0)
		{
			int mf = 1;
			for (count = 0; count < CheckDigit; ++count)
			{
				mf = mf * 10;
			}
			// C# remainder keeps the sign, so a negative value gives a negative digit (-1234,
			// digit 1, gives -4).
			value = value % mf;
			mf = mf / 10;
			value = value / mf;
		}

		switch(VariableCompareType)
		{
		case CheckType.ValueEqual:
			return value == VariableComparedTo;
		case CheckType.ValueNotEqual:
			return value != VariableComparedTo;
		case CheckType.ValueGreater:
			return value > VariableComparedTo;
		case CheckType.ValueLesser:
			return value < VariableComparedTo;
		case CheckType.ValueGreaterOrEqual:
			return value >= VariableComparedTo;
		case CheckType.ValueLesserOrEqual:
			return value <= VariableComparedTo;
		default:
			return false;
		}
	}
}
