/*
 * Condition modifier that, once its conditions hold, passes the configured death-timer date to the
 * ScriptDate component on the main camera.
 */
using UnityEngine;

public class SetDeathTimer : ScriptConditionModify {
	public Date deathTimer;
	private ScriptDate _d;
		
	protected override void Awake() {
		base.Awake();
		
		_d = Camera.main.gameObject.GetComponent<ScriptDate>();
	}
	
	public override void ApplyCondition() {
		if(!ConditionsMet()) {
			return;
		}
		
		// _hasBeenApplied is set only when the date component exists, so without it the modifier
		// stays unapplied.
		if(_d != null && !ShouldNotBeDone()) {
			_d.SetDeathTimer(deathTimer);
			
			_hasBeenApplied = true;
		}
	}
}
