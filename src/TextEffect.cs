/*
 * Special effects tied to a dialog text (ScriptDialogTextBoxed.textEffects): switched on when the
 * text starts or when it ends, as startType says, and finished when its effects are. StartType also
 * tells a ScriptConditionModify when to apply.
 */
using UnityEngine;

public class TextEffect : ScriptCondtionalEntityBase
{
	public enum StartType
	{
		START,
		END
	}

	public StartType startType = StartType.START;

	private bool _running;

	public override bool EnableElement(bool bEnable)
	{
		bool res = base.EnableElement(bEnable);
		_running = res && bEnable;
		return res;
	}

	///<returns>Whether its effects have finished; true when it isn't running.</returns>
	public bool HasFinished()
	{
		return !_running || _efFinished;
	}
}
