using UnityEngine;

public class ScriptVibrate : SpecialEffect
{
	private float _startTime = 0.0f;
	public float strength = 1.0f;
	public float time = 1.0f;
	private bool _flag = true;
	
	// Public interface
	public override void Apply()
	{
		base.Apply();
		_startTime = Time.time;
	}
	
	private void Update()
	{
		if ((Time.time - _startTime) < time || !_flag)
		{
			if (_flag)
			{
				Camera.main.transform.Translate(0.1f*strength, 0, 0);
				_flag = false;
			}
			else
			{
				Camera.main.transform.Translate(-0.1f*strength, 0, 0);
				_flag = true;
			}
		}
		else
			{ this.enabled = false; }
	}
	
	public override bool HasFinished() { return Time.time - _startTime > time; } 
};
