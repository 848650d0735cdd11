/*
 * Special effect that aims the scene object named "Spot Light" at a target box collider, tints it,
 * turns the light on when applied and turns it off when disabled.
 */
using UnityEngine;

public class ScriptHighlight : SpecialEffect
{
	public BoxCollider target;
	public Color color;
	
	private Light _sl;
	
	// Public interface
	protected override void Awake()
	{
		base.Awake();
		
		GameObject spotLightGO = GameObject.Find("Spot Light");
		if (spotLightGO != null)
			_sl = spotLightGO.GetComponent<Light>();
		
		if (_sl != null)
		{
			_sl.intensity = 4;
			_sl.range = 40;
		}
	}
	
	public override void Apply()
	{
		base.Apply();
		
		if (_sl == null || target == null)
			return;
		
		_sl.transform.position = target.transform.position;
		// The light sits 20 units back along its own local z axis, and the cone angle below is
		// computed for that distance.
		_sl.transform.Translate(0,0,-20);
		_sl.color = color;
		
		Vector3 hwh = 0.5f * target.size; // Half of local box width and height
		float halfExtent = hwh.x * target.transform.localScale.x;
		if ( hwh.y * target.transform.localScale.y > halfExtent )
			halfExtent = hwh.y * target.transform.localScale.y;
		
		// The full cone angle in degrees is 2*atan(halfExtent/20)*180/PI, written as 360/PI; e.g.
		// a half extent of 20 gives atan 1 = PI/4 and 90 degrees.
		_sl.spotAngle = 360 / Mathf.PI * Mathf.Atan(halfExtent / 20.0f);
		
		_sl.gameObject.active = true;
		
	}
	
	public override void OnDisable()
	{
	    if (_onDisableWasAlreadyCalled)
	        return;
	    
		base.OnDisable();
		if( _sl != null)
			_sl.gameObject.active = false;
	}
	
	public override bool HasFinished() { return true; }
};
