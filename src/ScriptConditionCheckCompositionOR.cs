/*
 * Groups the checks on its direct children with OR. It passes as soon as one of them passes, and
 * fails when there are no children or all of them fail.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Conditions/Compositions/Check Conditions OR")]
public class ScriptConditionCheckCompositionOR : ScriptConditionCheck
{
	private ScriptConditionCheck[] _checks = null;

	private void Awake()
	{	
		// The direct children are counted first so that the array holds exactly the components
		// found in the second pass.
		int childCount = 0;
		for(int i = 0; i < gameObject.transform.childCount; ++i)
		{
			Transform item = gameObject.transform.GetChild(i);
			if(item != null && item.gameObject.GetComponent<ScriptConditionCheck>() != null) ++childCount;
		}
		_checks = new ScriptConditionCheck[childCount];
		
		childCount = 0;
		for(int i = 0; i < gameObject.transform.childCount; ++i)
		{
			Transform item = gameObject.transform.GetChild(i);
			if(item != null)
			{
				ScriptConditionCheck elem = item.gameObject.GetComponent<ScriptConditionCheck>();
				if(elem != null)
				{
					_checks[childCount++] = elem;
				}
			}
		}
	}
	public override bool Check()
	{
		for(int i = 0; _checks != null && i < _checks.Length; ++i)
		{
			if(_checks[i] != null)
			{
				// Evaluation stops at the first check that passes, so later checks are not run.
				if(_checks[i].Check() == true)
				{
					return true;
				}
			}
		}
		
		return false;
	}
}
