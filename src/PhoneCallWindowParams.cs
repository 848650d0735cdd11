using UnityEngine;

public class PhoneCallWindowParams : MonoBehaviour {

	public Rect defaultAvatarArea;
	public Rect defaultNameArea;
	public Rect defaultButtonArea;
	
	public Texture2D defaultBackground;
	public Texture2D defaultAvatar;
	public Texture2D defaultCallButton;
	public Texture2D defaultIgnoreButton;
	
	public string defaultName = "Unknown Caller";
	
	private static PhoneCallWindowParams _inst;
	
	public static PhoneCallWindowParams Instance 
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
				_inst = inst.GetComponent<PhoneCallWindowParams>();
				// if the GameObject has no Manager script, add one
				if(!_inst) 
				{
					_inst = inst.AddComponent(typeof(PhoneCallWindowParams)) as PhoneCallWindowParams;
				}
			}
			return _inst;
		}
	}
}
