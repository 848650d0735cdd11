using UnityEngine;

public class PhoneSocialParams : MonoBehaviour {

	public Texture2D reputationBar;
	public Texture2D reputationMarker;
	public Texture2D milestone;
	
	private static PhoneSocialParams _inst;
	
	public static PhoneSocialParams Instance 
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
				_inst = inst.GetComponent<PhoneSocialParams>();
				// if the GameObject has no Manager script, add one
				if(!_inst) 
				{
					_inst = inst.AddComponent(typeof(PhoneSocialParams)) as PhoneSocialParams;
				}
			}
			return _inst;
		}
	}
}
