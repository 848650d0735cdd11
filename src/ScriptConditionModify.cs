/*
 * Base for components that change game state. They gather the condition checks on their direct
 * children, treat them as an AND in ConditionsMet, and offer ApplyCondition as the hook that
 * subclasses fill in. singleTime together with _hasBeenApplied lets a subclass refuse to apply
 * twice. Subclasses must call this Awake, or _checks stays null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptConditionModify : MonoBehaviour
{
	public bool silent = false;
	public TextEffect.StartType startType = TextEffect.StartType.END;
	public bool singleTime = true;

	protected bool _hasBeenApplied = false;
	protected List<ScriptConditionCheck> _checks;
	
	protected virtual void Awake()
	{
		_checks = new List<ScriptConditionCheck>();
		for(int i = 0; i < gameObject.transform.childCount; ++i)
		{
			Transform item = gameObject.transform.GetChild(i);
			ScriptConditionCheck elem = item.gameObject.GetComponent<ScriptConditionCheck>();
			if(elem)
			{
				_checks.Add(elem);
			}
		}
	}	
	
	/// <summary>
	/// With no checks this returns true; a destroyed check is skipped rather than failing.
	/// </summary>
	public virtual bool ConditionsMet()
	{
		for(int i = 0; i < _checks.Count; ++i)
		{
			if(_checks[i] && (_checks[i].Check() == false))
			{
				return false;
			}
		}
		
		return true;
	}

    public virtual void ApplyCondition()
    { }

	/// <summary>
	/// Only subclasses that set _hasBeenApplied and call this get single-use behaviour.
	/// </summary>
	public virtual bool ShouldNotBeDone()
	{
		return singleTime && _hasBeenApplied;
	}
}
