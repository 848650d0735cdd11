/*
 * Holds the cursor animations and lazily finds the shared instance on the object tagged
 * MainCamera.
 */
using UnityEngine;

public class CursorFramesHolder : MonoBehaviour {
	
	public FramedAnimation cursorDoor;
	public FramedAnimation cursorDialog;
	public FramedAnimation cursorHand;
    public FramedAnimation cursorInspect;
    public FramedAnimation cursorDefault;
	
	private static CursorFramesHolder _inst;
	
	public static CursorFramesHolder Instance
	{
		get
		{	
			// Unity's null check also catches a destroyed holder, so it is looked up again. The
			// getter can still return null.
			if(!_inst)
			{
				GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
				if (camera)
				{
					_inst = camera.GetComponent<CursorFramesHolder>();
				}
			}
			
			if(_inst == null)
			{
				Debug.Log("Cursor frames have been fucked up...");
			}
			
			return _inst;
		}
	}
}
