using UnityEngine;

public class Milestones : MonoBehaviour {

	[System.Serializable]
	public class Milestone
	{
		public int mValue;
		public string mName = string.Empty;
	}
	
	[System.Serializable]
	public class MilestoneList
	{
		public int character;
		public Milestone[] milestones;
	}
	
	public MilestoneList[] milestones;
	
	private static Milestones _inst;
	
	public static Milestones Instance 
	{
		get {
			if(!_inst) 
			{
				// check if there is one object defined in the editor...
				GameObject inst = GameObject.FindGameObjectWithTag("GameConfig");
				// if not, set one up
				if(!inst) 
				{
					inst = new GameObject();
					inst.tag = "GameConfig";
				}
				// local reference
				_inst = inst.GetComponent<Milestones>();
				// if the GameObject has no Manager script, add one
				if(!_inst) 
				{
					_inst = inst.AddComponent(typeof(Milestones)) as Milestones;
				}
			}
			return _inst;
		}
	}
}
