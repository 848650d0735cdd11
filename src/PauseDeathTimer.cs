/*
 * Pauses the death timer on the ScriptDate from the main camera. Its child checks are not
 * consulted.
 */
using UnityEngine;

public class PauseDeathTimer : ScriptConditionModify
{
	private ScriptDate _d;
	
	protected override void Awake()
	{
		base.Awake();
		_d = Camera.main.gameObject.GetComponent<ScriptDate>();
	}
	
	public override void ApplyCondition()
	{	
		if (ShouldNotBeDone())
        {
            return;
        }
		// Without a ScriptDate nothing is marked applied, so a single-time modifier can still run
		// later.
		if(_d != null)
		{
			_d.PauseDeathTimer();
			_hasBeenApplied = true;
		}		
	}	
}
