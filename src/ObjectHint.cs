/*
 * Draws an eye button on the right screen edge, just below the inventory exit area, that toggles
 * marksAreOn in the CLOSEUP and NEUTRAL states. DrawMark draws a custom or default mark texture.
 * Awake disables the component, so its own OnGUI runs only if something re-enables it; DrawEye and
 * DrawMark are public for other code to call.
 */
using UnityEngine;

public class ObjectHint : MonoBehaviour
{
	public Texture2D eyeButtonOpen;
	public Texture2D eyeButtonClosed;
	public Texture2D mark;
	public float	 markSize = 0.1f;

	public bool marksAreOn = false;
	
	Rect _rc;

	void Awake()
	{
		float screenW = Screen.width;
		float screenH = Screen.height;
		const float aspectRatio = 2.0f;
		float eyeSize = 0.0f;

		float inventoryExitY = 0.0f;
		float inventoryExitH = 0.0f;

		// The base size is half the screen width on screens narrower than 2:1, and the screen
		// height otherwise. For 1920x1080, 2160 > 1920, so eyeSize is 960.
		if(screenH * aspectRatio > screenW)
		{//by width
			eyeSize = screenW / aspectRatio;//inventory icon size
		}
		else
		{//by height
			eyeSize = screenH;
		}
		ScriptInventory si = Camera.main.GetComponent<ScriptInventory>();
		if(si != null)
		{
			inventoryExitY = si.inventoryExitArea.y*eyeSize;
			inventoryExitH = si.inventoryExitArea.height*eyeSize;
		}

		// The button is a square as tall as the inventory exit area, placed a quarter of its
		// height below that area and flush right. Without a ScriptInventory its size is zero.
		_rc.height = inventoryExitH;
		_rc.width = _rc.height;//it's a square
		_rc.y = inventoryExitY + inventoryExitH + 0.25f*_rc.height;
		_rc.x = screenW - _rc.width;

		enabled = false;
	}

	public void DrawEye()
	{
		if(eyeButtonOpen != null && eyeButtonClosed != null)
		{
			GUI.DrawTexture(_rc, marksAreOn ? eyeButtonOpen : eyeButtonClosed);
			if(GUI.Button(_rc, GUIContent.none, GUIStyle.none))
			{
				marksAreOn = !marksAreOn;
				Debug.Log("OH : marksAreOn is "+marksAreOn);
			}
		}
	}

	public void DrawMark(Rect rc, Texture2D customMark)
	{
		if(customMark != null)
		{
			GUI.DrawTexture(rc, customMark);
		}
		else if(mark != null)
		{
			GUI.DrawTexture(rc, mark);
		}
	}

	void OnGUI()
	{
		if(GameState.Instance.state == GameState.State.CLOSEUP ||
		   GameState.Instance.state == GameState.State.NEUTRAL)
		{
			DrawEye();
		}
	}

	static ObjectHint _inst;

	public static ObjectHint Instance
	{ 
		get
		{
			// The instance is found or added on the main camera the first time it is needed; with
			// no main camera it returns null.
			if(!_inst)
			{
				if(Camera.main == null) return null;
				_inst = (ObjectHint)Camera.main.GetComponent(typeof(ObjectHint));    
				if (!_inst)
					_inst = (ObjectHint)Camera.main.gameObject.AddComponent(typeof(ObjectHint));
			}
			return _inst; 
		}  
	}
}
