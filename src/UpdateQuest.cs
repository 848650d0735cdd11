using UnityEngine;

///<summary>Does what the fucking name implies.</summary>
public class UpdateQuest : ScriptConditionModify 
{
	
}
