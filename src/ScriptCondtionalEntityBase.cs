/*
 * Collects condition checks and modifiers from direct children and special effects from its own
 * object, and lets the object be enabled only when every check passes. On enable, START modifiers
 * run first. Then non-concurrent effects play one after another, with Update starting each one
 * when the previous has finished, and the concurrent effects start together at the end. END
 * modifiers run only when ConditionsSet is called.
 */
using System.Security.Policy;
using UnityEngine;
using System.Collections.Generic;

public class ScriptCondtionalEntityBase : Switchable
{
	protected List<ScriptConditionCheck> _checks;
	protected List<ScriptConditionModify> _sets;
	
	protected SpecialEffect[] _effects;
	protected int _effectIndex;
	
	protected bool _efFinished;
	
	protected virtual void Awake()
	{
		_checks = new List<ScriptConditionCheck>();
		_sets = new List<ScriptConditionModify>();
		
		
		// Only direct children are searched, and one child can add both a check and a modifier.
		for(int i = 0; i < gameObject.transform.childCount; ++i)
		{
			Transform t = gameObject.transform.GetChild(i);
			ScriptConditionCheck check;
			check = t.gameObject.GetComponent<ScriptConditionCheck>();
			if(check != null)
			{
				_checks.Add(check);
			}
			ScriptConditionModify modifier;
			modifier = t.gameObject.GetComponent<ScriptConditionModify>();
			if(modifier != null)
			{
				_sets.Add(modifier);
			}
		}
		
		_effects = GetComponents<SpecialEffect>();

	}
	
	public virtual bool ConditionsMet()
	{
		if(_checks != null)
		{
			for(int i = 0 ; i < _checks.Count; ++i)
			{
				// Null or destroyed checks are skipped rather than failing, so an empty list
				// passes.
				if(_checks[i])
				{
					if(!_checks[i].Check())
					{
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	public virtual void ConditionsSet()
	{
		if(_sets != null)
		{
			for(int i = 0 ; i < _sets.Count; ++i)
			{
				if(_sets[i] != null && _sets[i].startType == TextEffect.StartType.END)
				{
					_sets[i].ApplyCondition();
				}
			}
		}
	}
	
	protected virtual void EnableObject(bool bEnable)
	{
		ObjectActivationUtils.SetActive(gameObject, bEnable);
		if(!bEnable)
		{
			for(int i = 0; i < _effects.Length ; ++i)
			{
				_effects[i].OnDisable();
			}
		}
	}
	
	public override bool EnableElement(bool bEnable)
	{
		// Disabling is never gated; only enabling requires every check to pass.
		if(bEnable && !ConditionsMet())
			return false;
		
		EnableObject(bEnable);
		
		_efFinished = true;
		if(bEnable)
		{
			if(_sets != null)
			{
				for(int i = 0 ; i < _sets.Count; ++i)
				{
					if(_sets[i].startType == TextEffect.StartType.START)
					{
						_sets[i].ApplyCondition();
					}
				}
			}
			_efFinished = true;
			if(_effects != null && _effects.Length > 0)
			{
				_effectIndex = _effects.Length;
				// The loop stops at the first non-concurrent effect, which heads the sequence; if
				// there is none, _effectIndex stays at Length.
				for(int i = 0; i < _effects.Length && _effectIndex == _effects.Length; ++i)
				{
					if(_effects[i] != null)
					{
						if(!_effects[i].isConcurrent)
						{
							_efFinished = false;
							_effects[i].Apply();
							_effectIndex = i;
						}
					}
				}
				// With no non-concurrent effect, every effect starts at once and Update has
				// nothing left to track.
				if(_effectIndex == _effects.Length)
				{
					for(int i = 0; i < _effects.Length; ++i)
					{
						_effects[i].Apply();
					}
					_efFinished = true;
				}
			}
		}
		
		
		return true;
	}
	
	protected virtual void Update()
	{
		if(PhantomActive)
			return;
		if(!_efFinished)
		{
			if(_effects == null || _effects.Length == 0)
			{
				_efFinished = true;
			}
		}
		if(!_efFinished)
		{
			if(_effects[_effectIndex].HasFinished())
			{
				bool found = false;
				// Example with effects [A, B concurrent, C]: A starts on enable, C starts when A
				// finishes, and B starts once C finishes.
				for(int i = _effectIndex + 1; i < _effects.Length && !found; ++i)
				{
					if(!_effects[i].isConcurrent)
					{
						found = true;
						_effects[i].Apply();
						_effectIndex = i;
					}
				}
				if(!found)
				{
					for(int i = 0; i < _effects.Length; ++i)
					{
						if(_effects[i].isConcurrent)
						{
							_effects[i].Apply();
						}
					}
					_efFinished = true;
				}
			}
		}
	}
}
