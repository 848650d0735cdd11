/*
 * Holds serializable settings for one camera move: current and target position and rotation, the
 * flags positionIsNull and rotationIsNull, motion-blur options, a transition time, and whether
 * current values are set automatically. The constructor zeroes all vectors, sets blur 0.8 and time
 * 0.5, and turns on blur and auto-set.
 */
using UnityEngine;

[System.Serializable]
public class CameraTransforms
{
	public Vector3	currentPosition;
	public Vector3	targetPosition;
    public bool		positionIsNull;

	public Vector3	currentRotation;
    public Vector3	targetRotation;
    public bool		rotationIsNull;
	
    public bool		enableMotionBlur;
    public float	blurAmount;
    public bool		extraBlur;
    public float	transformTime;

	public bool		autoSetCurrent;
    
    public CameraTransforms()
    {
    	currentPosition = Vector3.zero;
    	targetPosition = Vector3.zero;
    	currentRotation = Vector3.zero;
    	targetRotation = Vector3.zero;
    	blurAmount = 0.8f;
    	transformTime = 0.5f;
		positionIsNull = false;
		rotationIsNull = false;
		enableMotionBlur = true;
		extraBlur = false;
		autoSetCurrent = true;
    }
}
