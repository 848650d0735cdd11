/*
 * Lights the screen: once applied (or enabled) it raises a white full-screen layer and fades it out
 * over time. GetCurAlpha gives the alpha of the flash now running, by which ScriptDialogTextBoxed
 * fades the name plate.
 */
using UnityEngine;

public class Flash : SpecialEffect
{
	///<summary>Seconds the flash takes to fade out.</summary>
	public float time = 0.5f;

	private static float _curAlpha = 0.0f;
	private float _alpha = 0.0f;
	private float _startTime;
	private Texture2D _whiteTex;
	private Color _clr = Color.white;

	///<returns>Alpha of the screen flash now running, 0 when none runs.</returns>
	public static float GetCurAlpha()
	{
		return _curAlpha;
	}

	protected override void Awake()
	{
		base.Awake();
		_whiteTex = new Texture2D(1, 1);
		_whiteTex.SetPixel(0, 0, Color.white);
		_whiteTex.Apply();
	}

	private void OnEnable()
	{
		Begin();
	}

	public override void Apply()
	{
		base.Apply();
		Begin();
	}

	public override bool HasFinished()
	{
		return _alpha <= 0.0f;
	}

	public override void OnDisable()
	{
		if (_onDisableWasAlreadyCalled)
			return;

		base.OnDisable();
		_alpha = 0.0f;
		_curAlpha = 0.0f;
	}

	private void Begin()
	{
		_startTime = Time.time;
		_alpha = 1.0f;
		_curAlpha = _alpha;
	}

	private void Update()
	{
		_alpha = time > 0.0f ? 1.0f - (Time.time - _startTime) / time : 0.0f;
		if (_alpha <= 0.0f)
		{
			_alpha = 0.0f;
			enabled = false;
		}
		_curAlpha = _alpha;
	}

	private void OnGUI()
	{
		if (_alpha <= 0.0f)
			return;

		GUI.depth = 50;
		_clr.a = _alpha;
		GUI.color = _clr;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _whiteTex);
		_clr.a = 1;
		GUI.color = _clr;
	}
}
