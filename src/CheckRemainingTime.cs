/*
 * Compares the time left on the ScriptDate from the main camera with a set time. LESS passes when
 * less time is left, and the other type when at least that much is left. Without a ScriptDate the
 * check fails.
 */
using UnityEngine;

public class CheckRemainingTime : ScriptConditionCheck
{
	public Date time;
	public ScriptDateCheck.CheckType type = ScriptDateCheck.CheckType.LESS;

	private ScriptDate _d;
	
	void Awake()
	{
		_d = Camera.main.gameObject.GetComponent<ScriptDate>();
	}
	
	public override bool Check()
	{
		if(_d == null)
		{
			return false;
		}
		
		return type == ScriptDateCheck.CheckType.LESS ? (_d.GetRemainingTime().IsGreaterOrEqual(time) == false) : _d.GetRemainingTime().IsGreaterOrEqual(time);
	}
}
