/*
 * Base for follow-up steps of a dialogue frame. When waitsForConditions is set, a step that cannot
 * be enabled yet is kept active anyway. Update then polls its conditions and enables it the first
 * time they pass. The virtual hooks report by default that a next frame exists and that no action
 * is taken.
 */
using UnityEngine;

public class ScriptNextBase : ScriptCondtionalEntityBase {
	public bool waitsForConditions;
	
	/// <summary>
	/// Latches after the first successful poll, so the delayed enable happens only once.
	/// </summary>
	private bool _conditionsReached;
	
	protected override void Awake() {
		base.Awake();
		_conditionsReached = false;
	}

	public override bool EnableElement(bool bEnable)
	{
		bool result = base.EnableElement(bEnable);
		if(result == false && waitsForConditions == true) {
			// A failed enable is reported as success and the object stays active so that Update
			// keeps running the poll.
			result = true;
			ObjectActivationUtils.SetActive(gameObject, true);
		}
		return result;
	}
	
	protected override void Update() {
		if(PhantomActive) {
			return;
		}
		if(_conditionsReached == false && waitsForConditions) {
			if(ConditionsMet()) {
				_conditionsReached = true;
				EnableElement(true);
			}
		}
		base.Update();
	}
	
	public virtual int ProcessNext(bool bEnable)
	{
		return 0;
	}
	
	/// <summary>
	/// By default both queries return true, so a frame with base steps takes the keep-dialogue-open
	/// branch.
	/// </summary>
	public virtual bool HasNextFrame()
	{
		return true;
	}

	public virtual bool HasNextNotFrame()
	{
		return true;
	}
}
