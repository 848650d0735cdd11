/*
 * Declares an empty MonoBehaviour and four ScriptConditionModify subclasses. Each of the four only
 * sets _hasBeenApplied, and only after ConditionsMet returns true and ShouldNotBeDone returns
 * false; they change nothing else in the game.
 */
using UnityEngine;
public class EtceteraMyEventListener: MonoBehaviour
{
	public EtceteraMyEventListener() { }
}
public class FlurryEpisodeEnd: ScriptConditionModify
{
	public int ep;
	public override void ApplyCondition()
	{
		if (!ConditionsMet()) return;
		if (ShouldNotBeDone()) return;
		_hasBeenApplied=true;
	}
}

public class FlurryFinishedStartDlg: ScriptConditionModify
{
	public override void ApplyCondition()
	{
		if (!ConditionsMet()) return;
		if (ShouldNotBeDone()) return;
		_hasBeenApplied=true;
	}
}

public class FlurryShouldKallKael: ScriptConditionModify
{
	public override void ApplyCondition()
	{
		if (!ConditionsMet()) return;
		if (ShouldNotBeDone()) return;
		_hasBeenApplied=true;
	}
}

public class FlurryStartedEp2: ScriptConditionModify
{
	public override void ApplyCondition()
	{
		if (!ConditionsMet()) return;
		if (ShouldNotBeDone()) return;
		_hasBeenApplied=true;
	}
}
