/*
 * Advances the ScriptDate on the main camera by advanceValue, but only when this modifier's
 * conditions hold and ShouldNotBeDone returns false.
 */
using UnityEngine;

public class AdvanceTime : ScriptConditionModify {

	public Date advanceValue; 
	private ScriptDate _d;
	
	protected override void Awake()
	{
		base.Awake();
		
		_d = Camera.main.gameObject.GetComponent<ScriptDate>();
	}
	
	public override void ApplyCondition()
	{				
		if(!ConditionsMet()) 
			return;
		
		if(_d != null && !ShouldNotBeDone())
		{
			_d.AdvanceTime(advanceValue);
			_hasBeenApplied = true;
		}
	}
}
