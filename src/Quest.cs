using UnityEngine;

///<summary>Quest.</summary>
public class Quest : MonoBehaviour 
{
	///<summary>Quest statuses; they define the text for the quest description.</summary>
	public enum Status
	{
		UNKNOWN = 0,
		NEW,
		READ,
		DONE,
		FAILED
	}

	///<summary>Id of a quest giver, every quest giver has a unique id, they are stored in QuestBook.quest</summary>
	[HideInInspector]
	public int questGiver = 0;
	///<summary>Quest giver name.</summary>
	[HideInInspector]
	public string questGiverName = string.Empty;
	///<summary>Name of the quest.</summary>
	public string questName = string.Empty;
	[HideInInspector]
	public string outQuestName = string.Empty;
	///<summary>Quest description.</summary>
	public QuestDescription[] descriptions;
	///<summary>Quest status (see respective enum).</summary>
	public Quest.Status questStatus = Quest.Status.UNKNOWN;

	private void Awake()
	{
	}
}
///<summary>Pair of a condition check and a string that appears for the quest hint if the condition becomes true.</summary>
[System.Serializable]
public class QuestDescription
{
	///<summary>Appears only if this condition is true.</summary>
	public ScriptConditionCheck condition;
	/// <summary>The text that appears if the condition is met.</summary>
	public string text = string.Empty;
	/// <summary>Output string.</summary>
	[HideInInspector]
	public string outText = string.Empty;
}
