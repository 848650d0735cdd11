using System.Security.Policy;
using UnityEngine;

// this class joins a Script_Dialog_Base_ChildText and a Condition

public class ScriptDialogBaseChildItem : ScriptCondtionalEntityBase 
{
	public virtual bool NeedScreenClick()
	{
		return false;
	}
	
	public virtual bool HandleScreenClick()
	// returns if click is handled or not
	{
		return false;
	}
	
	public virtual bool Finished()
	{
		return true;
	}
}
