/*
 * Starts the death timer on the ScriptDate from the main camera. Its child checks are not
 * consulted.
 */
using UnityEngine;

public class RunDeathTimer : ScriptConditionModify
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
		// Applied is set only after the timer call, so a missing ScriptDate leaves it able to run
		// again.
		if(_d != null)
		{
			_d.RunDeathTimer();
			_hasBeenApplied = true;
		}		
	}	
}
