/*
 * Base of the effects that a dialog element runs (ScriptCondtionalEntityBase applies the ones on its
 * object, one non-concurrent effect after another, then the concurrent ones). An effect stays
 * disabled until Apply, so that its Update does not act from the first frame; OnDisable is where
 * an effect undoes itself, once per Apply.
 */
using UnityEngine;

public class SpecialEffect : MonoBehaviour
{
	///<summary>Applied together with the others once the sequential effects have finished.</summary>
	public bool isConcurrent = false;

	protected bool _onDisableWasAlreadyCalled;

	protected virtual void Awake()
	{
		// Nothing to undo before the first Apply
		_onDisableWasAlreadyCalled = true;
		enabled = false;
	}

	public virtual void Apply()
	{
		_onDisableWasAlreadyCalled = false;
		enabled = true;
	}

	public virtual bool HasFinished()
	{
		return true;
	}

	public virtual void OnDisable()
	{
		_onDisableWasAlreadyCalled = true;
	}
}
