/*
 * Sets the current date on the ScriptDate from the main camera to a set date. Its child checks are
 * not consulted.
 */
using UnityEngine;

public class SetDate : ScriptConditionModify
{
	public Date date;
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
		// Applied is marked only after a ScriptDate was found and the date set.
		if(_d != null)
		{
			_d.SetDate(date);
			_hasBeenApplied = true;
		}		
	}	
}
