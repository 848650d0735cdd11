/*
 * Draws text centred on the whole screen with IMGUI, fading it in over fadeTime and out over
 * another fadeTime. It then reports itself finished. Enabling resets the alpha, builds the output
 * text and records the start time. Update moves the alpha, and OnGUI draws the label at that alpha
 * without changing the global GUI colour for other drawing.
 */
using UnityEngine;

public class CenteredFadingText : ScriptDialogBaseChildTextItem
{
	/// <summary>
	/// Length in seconds of each half of the fade; a value of zero or less is replaced with 4 in
	/// Awake.
	/// </summary>
	public float fadeTime = 4.0f;
	
	private float _alpha;
	private float _alphaDelta;
	
	private float _time;
	
	private Rect _textArea;
	private GUIStyle _style;
	
	private bool _finished;
	
	protected override void Awake()
	{
		base.Awake();
		// fade time check
		if(fadeTime < 0 || Mathf.Approximately(fadeTime, 0))
		{
			fadeTime = 4.0f;
		}
	}
	
	protected override void Start()
	{
		if (PhantomActive)
		{
			return;
		}
		
		base.Start();
		
		_textArea.x = 0;
		_textArea.y = 0;
		// The label covers the full screen size read at Start, so a later resolution change is not
		// picked up.
		_textArea.width = Screen.width;
		_textArea.height = Screen.height;
		
		_style = new GUIStyle();
		_style.font = BottomDialogBlueDefaultParams.Instance.defaultTextFont;
		_style.alignment = TextAnchor.MiddleCenter;
		_style.normal.textColor = BottomDialogBlueDefaultParams.Instance.defaultTextColor;
	}
	
	public override bool EnableElement(bool bEnable)
	{
		bool r = base.EnableElement(bEnable);
		if(r == true && bEnable == true)
		{
			_alpha = 0.0f;
			// Example: with fadeTime 4 the alpha rises by 0.25 per second and reaches about 1
			// after 4 s.
			_alphaDelta = 1.0f / fadeTime;

			outText = OutputText();
			_finished = false;

			_time = Time.time;
		}
		return r;
	}
	
	protected override void Update() 
	{
		if (PhantomActive)
		{
			return;
		}
		base.Update();

		// The whole effect lasts 2 × fadeTime from enabling; after that the alpha is held at zero
		// and the text counts as finished.
		if(Time.time - _time < 2.0f * fadeTime)
		{
			_alpha += _alphaDelta * Time.deltaTime;
			
			// if we're visible than fade it
			if(_alphaDelta > 0.0f && Time.time - _time > fadeTime)
			{
				// The rate flips sign only once, because the test requires a positive rate.
				_alphaDelta = -_alphaDelta;
			}
		}
		else
		{
			_alphaDelta = 0.0f;
			_alpha = 0.0f;
			
			_finished = true;
		}
	}
	
	void OnGUI() 
	{
		if (PhantomActive)
		{
			return;
		}
		
		// Depth 50 decides the order of this label against other OnGUI calls.
		GUI.depth = 50;

		Color c = GUI.color;
		float oldAlpha = c.a;
		
		c.a = _alpha;
		GUI.color = c;
		
		GUI.Label(_textArea, outText, _style);
		
		c.a = oldAlpha;
		GUI.color = c;
	}
	
	public override bool Finished()
	{
		return _finished;
	}
}
