/*
 * Condition modifier that stops the death timer on the main camera's ScriptDate; unlike
 * SetDeathTimer, it doesn't check ConditionsMet.
 */
using UnityEngine;

public class StopDeathTimer : ScriptConditionModify {
	private ScriptDate _d;
	
	protected override void Awake() {
		base.Awake();
		
		_d = Camera.main.gameObject.GetComponent<ScriptDate>();
	}
	
	public override void ApplyCondition() {
		if(ShouldNotBeDone()) {
			return ;
		}
		
		if(_d != null) {
			_d.StopDeathTimer();
			_hasBeenApplied = true;
		}
	}
}
