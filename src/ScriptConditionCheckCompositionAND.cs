/*
 * Groups the checks on its direct children with AND. It passes only when none of them fails, so it
 * also passes with no children, and nesting another composition as a child builds a tree.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Conditions/Check Conditions AND")]
public class ScriptConditionCheckCompositionAND : ScriptConditionCheck
{
	private ScriptConditionCheck[] _checks = null;

	private void Awake()
	{	
		// The first pass counts the children with a check so that the array can be sized exactly;
		// the second pass fills it in the same order.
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
		if(_checks != null)
		{
			for(int i = 0; i < _checks.Length; ++i)
			{
				// Empty slots are skipped; evaluation stops at the first failing check.
				if(_checks[i] != null)
				{
					if(_checks[i].Check() == false)
					{
						return false;
					}
				}
			}
		}
		
		return true;
	}
}
