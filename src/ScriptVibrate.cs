/*
 * Shakes the main camera for time seconds by moving it 0.1*strength sideways and back on alternate
 * frames. After the time runs out it still takes one more step if the camera is off centre, then
 * disables itself.
 */
using UnityEngine;

public class ScriptVibrate : SpecialEffect
{
	private float _startTime = 0.0f;
	public float strength = 1.0f;
	public float time = 1.0f;
	private bool _centered = true;
	
	// Public interface
	public override void Apply()
	{
		base.Apply();
		_startTime = Time.time;
	}
	
	private void Update()
	{
		if ((Time.time - _startTime) < time || !_centered)
		{
			if (_centered)
			{
				Camera.main.transform.Translate(0.1f*strength, 0, 0);
				_centered = false;
			}
			else
			{
				Camera.main.transform.Translate(-0.1f*strength, 0, 0);
				_centered = true;
			}
		}
		else
			{ this.enabled = false; }
	}
	
	public override bool HasFinished() { return Time.time - _startTime > time; } 
};
