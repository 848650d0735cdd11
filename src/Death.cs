/*
 * Calls Die on the ScriptDate from the main camera. Its child checks are not consulted.
 */
using UnityEngine;

public class Death : ScriptConditionModify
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
		// The modifier is marked as applied only when a ScriptDate was found, so it can still
		// apply later if one was missing.
		if(_d != null)
		{
			_d.Die();
			_hasBeenApplied = true;
		}		
	}	
}
