/*
 * Turns off multi-touch when the component starts, so only one touch is reported.
 */
using UnityEngine;

public class CameraClicker : MonoBehaviour
{
	
	void Start ()
	{	
    	Input.multiTouchEnabled = false;
	}	
}
