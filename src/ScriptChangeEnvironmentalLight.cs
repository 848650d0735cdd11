/*
 * Special effect that sets the intensity and colour of the scene object named "Main Light" when
 * applied, and puts the previous values back when disabled.
 */
using UnityEngine;

public class ScriptChangeEnvironmentalLight : SpecialEffect
{
	public float intensity = 0.5f;
	
	public Color color;
	
	private float _oldIntensity = 0.5f;
	private Light _ml;
	private Color _oldColor;

	// Public interface
	protected override void Awake()
	{
		base.Awake();
		
		GameObject mlGO = GameObject.Find("Main Light");
		if (mlGO == null)
			return;
			
		Light ml = mlGO.GetComponent<Light>();
		if (ml == null)
			return;
		
		_ml = ml;
	}
	
	public override void OnDisable()
	{
	    if (_onDisableWasAlreadyCalled)
	        return;
	    
		base.OnDisable();
		
		// If no "Main Light" object with a Light was found, both apply and restore do nothing.
		if (!_ml) 
			return;
		
		_ml.intensity = _oldIntensity;
		_ml.color = _oldColor;
	}
	
	public override void Apply()
	{
		base.Apply();
		
		if (!_ml) 
			return;

		// Old values are captured just before they are overwritten, so disabling restores what the
		// light had at Apply time.
		_oldIntensity = _ml.intensity;
		_ml.intensity = intensity;	
		_oldColor = _ml.color;
		_ml.color = color;
	}
	
	public override bool HasFinished() { return true; }
};
