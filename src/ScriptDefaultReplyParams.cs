using UnityEngine;

public class ScriptDefaultReplyParams : MonoBehaviour {

	public Texture2D defaultSelectionBasePlate;
	public Texture2D defaultChoosePlate;
	
	public float defaultReplyX = 0.7f;
	public float defaultReplyY = 0.05f;
	public float defaultReplyWidth = 0.25f;
	public float defaultReplyHeight = 0.2f;
	public float defaultElementHeight = 0.3f;
	public float defaultElementSpace = 0.05f;
	
	private static ScriptDefaultReplyParams _inst;
	
	public static ScriptDefaultReplyParams Instance 
	{
		get {
			if(!_inst) 
			{
				// check if there is one object defined in the editor...
				GameObject inst = GameObject.FindGameObjectWithTag("GameConfig_stuff");
				// if not, set one up
				if(!inst) 
				{
					inst = new GameObject();
					inst.tag = "GameConfig_stuff";
				}
				// local reference
				_inst = inst.GetComponent<ScriptDefaultReplyParams>();
				// if the GameObject has no Manager script, add one
				if(!_inst) 
				{
					_inst = inst.AddComponent(typeof(ScriptDefaultReplyParams)) as ScriptDefaultReplyParams;
				}
			}
			return _inst;
		}
	}
}
