/*
 * Draws a scrolling sine waveform inside the phone call window while the game is in PHONECALL
 * state. It lives on the main camera: the Instance property finds it there or adds it. Start maps
 * the window's button area into screen pixels and lays out 50 evenly spaced points. Update shifts
 * every point's height one slot left every 0.02 s and samples a new sine value into the last slot,
 * scaled by an amplitude that FadeIn and FadeOut ramp up or down. OnPostRender draws neighbouring
 * points as thin GL quads in pixel coordinates.
 */
using UnityEngine;
using System.Collections;

public class PhoneSignalRenderer : MonoBehaviour 
{
	private const int _phonePointCount = 50;
	private float _time;
	private float _timeStep;
	private float _startTime;
	private const float _speed = 0.75f;
	private const float _fadeTime = 0.5f;
	private const float _maxAmp = 0.8f;
	private Color _lineColor;
	private float _amplitude;
	private float _ampDelta;
	private Vector3[] _phonePoints;
	private Rect _signalArea;
	
	private const int _numVerts = 4;
	private Vector3[] _v;
	private float[] _x;
	private float[] _y;
	
	private static PhoneSignalRenderer _inst;
	
	void Start()
	{
		PhoneCallWindowParams pcwp = PhoneCallWindowParams.Instance;
		
		if (ScriptPhoneItem.Instance == null)
			return;
		
		// Initialize signal area
		Rect pa = ScriptPhoneItem.Instance.GetPhoneArea();
		// defaultButtonArea holds fractions of the phone area; e.g. x 0.1 on an area at x 100 with
		// width 400 gives 140.
		_signalArea.x = pa.x + pcwp.defaultButtonArea.x * pa.width;
		_signalArea.y = pa.y + pcwp.defaultButtonArea.y * pa.height;
		_signalArea.width = pcwp.defaultButtonArea.width * pa.width;
		_signalArea.height = pcwp.defaultButtonArea.height * pa.height;
		
		// Initialize points
		_phonePoints = new Vector3[_phonePointCount];
		for (int i=0; i<_phonePointCount; ++i)
		{
			_phonePoints[i].x = _signalArea.x + i*_signalArea.width / (_phonePointCount-1);
			// Rect y grows downward while GL pixel y grows upward, so y is flipped through
			// Screen.height; every point starts on the area's centre line.
			_phonePoints[i].y = Screen.height - (_signalArea.y + _signalArea.height/2.0f);
			_phonePoints[i].z = 0;
		}
		
		
		// Initialize member variables
		_timeStep = 0.02f;
		_time = 0;
		_amplitude = 0;

		_lineColor.r = 0.47f;
		_lineColor.g = 0.82f;
		_lineColor.b = 0.94f;
		_lineColor.a = 1.0f;
		
		_v = new Vector3[_numVerts];
		_x = new float[_numVerts];
		_y = new float[_numVerts];
	}
	
	/// <summary>
	/// Builds the four corners of a quad of the given width around segment start-end and emits them
	/// with GL.Vertex, so it must run between GL.Begin(GL.QUADS) and GL.End. Widths below 1 are
	/// raised to 1.
	/// </summary>
	private void DrawQuadPixelMatrix(Vector3 start, Vector3 end, float width, Color clr)
	{
		float sx = start.x, sy = start.y, ex = end.x, ey = end.y; 
		float hw = width / 2.0f;
		if ( hw < 0.5f )
			hw = 0.5f;

		for (int i=0; i<_numVerts; ++i)
			_v[i] = Vector3.zero;
			
		if ( Mathf.Approximately(sx, ex) )
		{
			_v[0].x = ex - hw;
			_v[1].x = _v[0].x;
			_v[2].x = ex + hw;
			_v[3].x = _v[2].x;
			
			if ( sy < ey )
			{
				_v[0].y = sy;
				_v[1].y = ey;
			}
			else
			{
				_v[0].y = ey;
				_v[1].y = sy;
			}
			_v[2].y = _v[1].y;
			_v[3].y = _v[0].y;
		}
		else if ( Mathf.Approximately(sy, ey) )
		{
			_v[0].y = ey - hw;
			_v[1].y = ey + hw;
			_v[2].y = _v[1].y;
			_v[3].y = _v[0].y;
			
			if ( sx < ex )
			{
				_v[0].x = sx;
				_v[2].x = ex;
			}
			else
			{
				_v[0].x = ex;
				_v[2].x = sx;
			}
			_v[1].x = _v[0].x;
			_v[3].x = _v[2].x;
		}
		else
		{
			// For a sloped segment, (ox, oy) is the unit direction times half width, and (-oy, ox)
			// is its normal; e.g. (0,0) to (3,4) with width 2 gives ox 0.6, oy 0.8 and corners
			// (-0.8,0.6), (0.8,-0.6), (3.8,3.4), (2.2,4.6).
			float el = Mathf.Sqrt((ex-sx)*(ex-sx) + (ey-sy)*(ey-sy));
			float ox = (ex-sx) / el * hw;
			float oy = (ey-sy) / el * hw;
			
			float tmp = 0;
		
			// 4 quad and 4 potential vertices
			_x[0] = sx - oy;
			_y[0]=  sy + ox;
			_x[1] = sx + oy;
			_y[1] = sy - ox;
			_x[2] = ex + oy;
			_y[2] = ey - ox;
			_x[3] = ex - oy;
			_y[3] = ey + ox;
			
			// Quad vertices must be ordered V3,V2,V0,V1
			// Sort a
			int leftmost = 0;
			for (int i=1; i<_numVerts; ++i)
				if ( _x[i] < _x[leftmost] )
					leftmost = i;
			
			// v3 <=> a[leftmost]
			tmp = _x[3]; _x[3] = _x[leftmost]; _x[leftmost] = tmp;
			tmp = _y[3]; _y[3] = _y[leftmost]; _y[leftmost] = tmp;
			
			// Sort b
			int topmost = 0;
			for (int i=1; i<3; ++i)
				if ( _y[i] > _y[topmost] )
					topmost = i;
			
			// v2 <=> b[topmost]
			tmp = _x[2]; _x[2] = _x[topmost]; _x[topmost] = tmp;
			tmp = _y[2]; _y[2] = _y[topmost]; _y[topmost] = tmp;
			
			// Sort other two points
			int lowerIndex = _y[0] < _y[1] ? 0 : 1;
			int upperIndex = 1 - lowerIndex;
			
			_v[0].x = _x[3];
			_v[0].y = _y[3];
		
			_v[1].x = _x[2];
			_v[1].y = _y[2];
		
			_v[2].x = _x[upperIndex];
			_v[2].y = _y[upperIndex];
		
			_v[3].x = _x[lowerIndex];
			_v[3].y = _y[lowerIndex];
		}
		
		// Screen clipping
		if ( _v[0].x < _signalArea.x ) _v[0].x = _signalArea.x;
		if ( _v[1].x < _signalArea.x ) _v[1].x = _signalArea.x;
		if ( _v[2].x > _signalArea.x+_signalArea.width ) _v[2].x = _signalArea.x+_signalArea.width;
		if ( _v[3].x > _signalArea.x+_signalArea.width ) _v[3].x = _signalArea.x+_signalArea.width;
		

		
		// Draw	
		Color clr0 = new Color();
		clr0.r = 0.12f;
		clr0.g = 0.55f;
		clr0.b = 0.85f;
		clr0.a = 1.0f;
		
		GL.Color(clr);
		for (int i=0; i<_numVerts; ++i)
			GL.Vertex( _v[i] );
	}
	
	void OnEnable()
	{
		_startTime = Time.time;
	}
	
	void Update()
	{
		if (ScriptPhoneItem.Instance == null)
			return;
			
		_time += Time.deltaTime;
		
		// Scrolling uses a fixed step: once 0.02 s have built up, the wave shifts one point, and
		// leftover time is dropped rather than carried over.
		if (_time >= _timeStep)
		{
			_time = 0;
			for (int i=0; i<_phonePointCount-1; ++i)
				_phonePoints[i].y = _phonePoints[i+1].y;
				
			// The sine period is _speed (0.75 s), counted from _startTime; at amplitude 0.8 the
			// peak reaches 80% of half the area height from the centre line.
			_phonePoints[_phonePointCount-1].y = 
				Screen.height - 
				(_signalArea.y + _signalArea.height / 2.0f + _amplitude * _signalArea.height / 2.0f * Mathf.Sin (Mathf.PI*2*(Time.time-_startTime)/_speed));
		}
		
		// Change amplitude when fixed
		if (!Mathf.Approximately(_ampDelta, 0.0f))
		{
			// Amplitude changes by _ampDelta per second and stops, clamped, once it reaches 0 or
			// _maxAmp.
			_amplitude += _ampDelta * Time.deltaTime;
			if (_amplitude > _maxAmp || Mathf.Approximately(_amplitude, _maxAmp))
			{
				_ampDelta = 0.0f;
				_amplitude = _maxAmp;
			}
			if (_amplitude < 0.0f || Mathf.Approximately(_amplitude, 0.0f))
			{
				_ampDelta = 0.0f;
				_amplitude = 0.0f;
			}
		}
		
	}
	
	/// <summary>
	/// Written as a coroutine that waits for the end of the frame before drawing; outside
	/// PHONECALL, or without phoneLineTexture, it draws nothing.
	/// </summary>
	private IEnumerator OnPostRender()
	{
		if (ScriptPhoneItem.Instance == null)
		{
			yield break;
		}

		if (GameState.Instance.state != GameState.State.PHONECALL)
		{
			yield break;
		}


		yield return new WaitForEndOfFrame();


		if (BottomDialogBlueDefaultParams.Instance.phoneLineTexture == null)
		{
			yield break;
		}


		GL.PushMatrix();
		
		BottomDialogBlueDefaultParams.Instance.phoneLineTexture.SetPass(0);
		GL.LoadPixelMatrix();
		GL.Begin(GL.QUADS);
		for (int i=1; i<_phonePointCount; ++i)
			DrawQuadPixelMatrix( _phonePoints[i-1], _phonePoints[i], 2.0f,_lineColor );
		GL.End();
		
		GL.PopMatrix();
		
		
	}
	
	public void FadeIn()
	{
		// Restarting _startTime makes the sine begin again at phase 0.
		_startTime = Time.time;
		// The rate aims at 1 over _fadeTime, but Update caps the amplitude at _maxAmp; e.g. from 0
		// the rate is 2 per second, and the cap is hit after 0.4 s.
		_ampDelta = (1.0f - _amplitude) / _fadeTime;
	}
	
	public void FadeOut()
	{
		// The amplitude falls at 0.8 / 0.5 = 1.6 per second, so from full amplitude it reaches 0
		// in 0.5 s.
		_ampDelta = -_maxAmp / _fadeTime;
	}
	
	
	/* Properties */
	public static PhoneSignalRenderer Instance
	{
		get
		{ 
			// Unity's bool test on objects treats a destroyed component as false, so a destroyed
			// instance is found or added again.
			if(!_inst)
			{
				GameObject mainCamera = Camera.main ? Camera.main.gameObject : null;

				if (mainCamera == null)
					return null;
					
				_inst = mainCamera.GetComponent<PhoneSignalRenderer>();

				if (_inst == null)
					_inst = mainCamera.AddComponent(typeof(PhoneSignalRenderer)) as PhoneSignalRenderer;
			}
			return _inst;
		}
	}
};
