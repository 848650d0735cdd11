/*
 * Sets a named GameVariables integer to a value, or adds the value to it when Relative is set. It
 * plays a sound unless silent, and honours its checks and single-use rule.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Conditions/Set Variable Value")]
public class ScriptConditionSet : ScriptConditionModify {
	
	public string Variable;
	public bool Relative;
	public int Value;

    public SoundContainerRandom soundEffect;
	
	public override void ApplyCondition()
	{

		if(!ConditionsMet())
			return;
        if (singleTime && _hasBeenApplied)
            return;
		// Marked as applied before the lookup, so an unknown variable name still uses up a
		// single-time setter.
		_hasBeenApplied = true;
		GameVariables gameVariables = GameVariables.Instance;
		for (int i = 0; i < gameVariables.count; ++i)
		{
			// Only the first variable with this name is changed; the loop stops after it.
			if(gameVariables.variables[i] == Variable)
			{
				if (!Relative)
                {
                    gameVariables.values[i] = Value;
				}
				else 
				{
					// With Relative set, a negative Value lowers the variable.
					gameVariables.values[i] += Value;
				}
				
			print("Set " + Variable + " to "+gameVariables.values[i]);

                if (!silent)
                {
                    SoundManager.Instance.PlayOneShot(soundEffect);
                }
				break;
			}
		}
	}
}
