/*
 * Shows its object only when its conditions are met, returning false when showing is refused;
 * hiding always succeeds and returns true.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

public class ItemImage : ScriptCondtionalEntityBase
{
	public override bool EnableElement(bool bEnable)
	{
		if(bEnable)
		{
			if(ConditionsMet())
			{
				ObjectActivationUtils.SetActive( gameObject, true );
				return true;//enabled
			}
			return false;
		}
		
		ObjectActivationUtils.SetActive( gameObject, false );
		
		return true;
	}
}
