/*
 * Base condition check; used as is, it always passes.
 */
using UnityEngine;

public class ScriptConditionCheck : MonoBehaviour
{
	public virtual bool Check()
	{
		return true;
	}
}
