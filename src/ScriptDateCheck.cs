/*
 * Passes when the current date of the ScriptDate from the main camera is at or after a set date
 * (GREATEROREQUAL), or before it (LESS). Without a ScriptDate it passes.
 */
using UnityEngine;

public class ScriptDateCheck : ScriptConditionCheck
{
	public enum CheckType
	{
		GREATEROREQUAL,
		LESS,
	}
	
	public CheckType type;
	public Date date;
	
	private ScriptDate _d;
	
	void Awake()
	{
		_d = Camera.main.gameObject.GetComponent<ScriptDate>();
	}
	
	public override bool Check()
	{
		if(_d == null)
		{
			return true;
		}
		
		// date is the configured date the current one is compared against.
		Date current = _d.date;
		return type == CheckType.GREATEROREQUAL ? current.IsGreaterOrEqual(date) : !current.IsGreaterOrEqual(date);
	}
}
