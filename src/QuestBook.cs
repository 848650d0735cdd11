using UnityEngine;

///<summary>Actual holder for all the quests.</summary>
[ExecuteInEditMode]
public sealed class QuestBook : MonoBehaviour 
{
	private static QuestBook _inst = null;
	///<summary>This will be used quite often.</summary>
	public static QuestBook Instance
	{
		get
		{
			///We're just fucking paranoid.
			if (_inst == null)
			{
				GameObject g = GameObject.Find("QuestBook");
				if (g == null)
				{
					g = new GameObject();
					g.name = "QuestBook";
				}
				_inst = g.GetComponent<QuestBook>();
				if (_inst == null)
				{
					_inst = g.AddComponent<QuestBook>();
				}
			}
			return _inst;
		}
	}
	///<summary>All of the quests.</summary>
	public Quest[] quests;
}
