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
		
		// The local copy hides the field; this.date is the configured date it is compared against.
		Date date = _d.date;
		return type == CheckType.GREATEROREQUAL ? date.IsGreaterOrEqual(this.date) : !date.IsGreaterOrEqual(this.date);
	}
}
