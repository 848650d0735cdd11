/*
 * Slides a rectangle from a start just off the screen to a target rect over a set time, for
 * animating interface panels. Start derives the start rect from the direction and computes
 * per-second speeds; Update must then be called each frame to move it, and callers read GetCurRect
 * and GetAlpha to draw. Passing towards=false reverses the motion, starting at the target and
 * moving away from it.
 */
using UnityEngine;

public class InterfaceToggler
{
	public enum Direction {
		STATIONARY			= 0,
		TOP_TO_BOTTOM,
		BOTTOM_TO_TOP,
		LEFT_TO_RIGHT,
		RIGHT_TO_LEFT,
		TOPRIGHT_TO_BOTTOMLEFT
	};
	
	private Rect _cur;
	private Rect _end;
	private float _startTime;
	private float _transitionTime = 1.0f;
	private bool _finished;
	private bool _towards = true;
	private bool _started = false;
	
	private float _xspeed;
	private float _yspeed;
	private float _aspeed;
	
	private Direction _dir;
	
	public InterfaceToggler( Rect end, float time, Direction dir )
	{
		_end = end;
		_transitionTime = time;
		_dir = dir;
	}
	
	public void Reset( Rect end, float time, Direction dir )
	{
		_end = end;
		_transitionTime = time;
		_dir = dir;
	}
	
	public void Stop()
	{
		_finished = false;
		_cur.width = 0;
		_cur.height = 0;
	}
	
	public void Start(bool towards = true)
	{
		_startTime = Time.time;
		_towards = towards;
		_finished = false;
		_started = true;
		
		_cur = _end;
		switch (_dir)
		{
		case Direction.TOP_TO_BOTTOM:
			// Start positions sit just past a screen edge; e.g. TOP_TO_BOTTOM with height 100
			// starts at y = -100, while STATIONARY leaves the rect on the target with zero speed.
			_cur.y = -_cur.height;
			break;
		case Direction.BOTTOM_TO_TOP:
			_cur.y = Screen.height;
			break;
		case Direction.LEFT_TO_RIGHT:
			_cur.x = -_cur.width;
			break;
		case Direction.RIGHT_TO_LEFT:
			_cur.x = Screen.width;
			break;
		case Direction.TOPRIGHT_TO_BOTTOMLEFT:
			_cur.x = Screen.width;
			_cur.y = -_cur.height;
			break;
		default:
			break;
		}
		
		// Speeds are per second: target x 200, start x -100 and time 0.5 give an x speed of 600.
		_xspeed = (_end.x - _cur.x) / _transitionTime;
		_yspeed = (_end.y - _cur.y) / _transitionTime;
		_aspeed = 1.0f / _transitionTime;
		
		// Invert
		if (!towards)
		{
			_xspeed *= -1;
			_yspeed *= -1;
			_cur = _end;
		}
	}
	
	public void Update()
	{
		if (Time.time - _startTime < _transitionTime)
		{
			_cur.x += _xspeed * Time.deltaTime;
			_cur.y += _yspeed * Time.deltaTime;
			
			// Truncate
			if (_towards)
			{
				// Clamping at the target applies only when moving towards it; a reversed move
				// keeps going until the time is up.
				if (_xspeed > 0 && _cur.x > _end.x)
					_cur.x = _end.x;
				else if (_xspeed < 0 && _cur.x < _end.x)
					_cur.x = _end.x;
					
				if (_yspeed > 0 && _cur.y > _end.y)
					_cur.y = _end.y;
				else if (_yspeed < 0 && _cur.y < _end.y)
					_cur.y = _end.y;
			}
		} 
		else
		{
			_finished = true;
			_started = false;
		}
	}
	
	public Rect GetCurRect() { return _cur; }
	
	public bool HasFinished() { return _finished; }
	public bool HasStarted() { return _started; }
	
	public bool IsTowards() { return _towards; }
	
	public float GetAlpha() 
	{ 
		if (_finished) 
			return 1.0f; 
		
		// Alpha rises from 0 to 1 over the transition, or falls when reversed; once Update marks
		// it finished, it reads 1 in either direction.
		float t = _aspeed*(Time.time-_startTime);
		return _towards ? t : 1.0f - t;
	}
};
