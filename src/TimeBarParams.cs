using UnityEngine;

public class TimeBarParams : MonoBehaviour {

	public Texture2D liveTexture;
	public Texture2D deadTexture;
	
	public Rect barPosition;
	public Rect textPosition;
	
	public Font textFont;
	public Color textColor = Color.black;
	
	private static TimeBarParams _inst;
	
	public static TimeBarParams Instance 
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
				_inst = inst.GetComponent<TimeBarParams>();
				// if the GameObject has no Manager script, add one
				if(!_inst) 
				{
					_inst = inst.AddComponent(typeof(TimeBarParams)) as TimeBarParams;
				}
			}
			return _inst;
		}
	}
}
