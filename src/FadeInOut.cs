/*
 * Runs a full-screen fade as a scripted condition. ApplyCondition activates the object and sets
 * CUTSCENE, OnEnable records the start time and the prior game state, Update ramps the overlay
 * alpha over time seconds, and OnGUI draws blackTex with that alpha. With zatemnenie true, the
 * overlay goes from clear to opaque and stays; otherwise it goes from opaque to clear, deactivates
 * itself and restores the saved state. The static _activeFade remembers the current fade-to-opaque
 * so that a later reverse fade can hide it.
 */
using UnityEngine;

public class FadeInOut : ScriptConditionModify
{
	public Texture2D blackTex;
	public bool zatemnenie = true;
	public float time = 5.0f;
	
	private float 		_transp = 0.0f;
	private float 		_startTime = 0.0f;
	
	public ScriptNextDialogFrame[] actions;
	
	private AnimationPlayer _anim = null;
	
	private bool 				_hasFinished = false;
	
	private GameState.State 	_prevState;
	
	private Rect _rc;
	private Color _clr;
	
	public static FadeInOut _activeFade = null;
	
	protected override void Awake()
	{
		base.Awake();
	    _hasBeenApplied = false;
		_anim = GetComponentInChildren<AnimationPlayer>();
		_rc.x = 0;
		_rc.y = 0;
		_rc.width = Screen.width;
		_rc.height = Screen.height;
		_clr.r = 1;
		_clr.g = 1;
		_clr.b = 1;
		_clr.a = 1;
	}
	
	private void OnEnable()
	{
		_startTime = Time.time;
		_transp = zatemnenie ? 0.0f : 1.0f;
		if (_anim != null)
			_anim.EnableElement(true);
		_prevState = GameState.Instance.state;
	}
	
	private void Update()
	{
		// Example: with time 5, two seconds in gives alpha 0.4 when fading to opaque, or 0.6 when
		// fading out.
		if (Time.time - _startTime < time)
		{
			_transp = (Time.time - _startTime) / time;
			if (!zatemnenie)
				_transp = 1.0f - _transp;
		}
		else
		{
			_hasFinished = true;
			if (!zatemnenie)
			{
				ObjectActivationUtils.SetActive(gameObject, false);		
				if (_anim != null)
					_anim.EnableElement(false);
				GameState.SetState(_prevState);
			}
			else
			{
				if (_anim != null)
					_anim.EnableElement(false);
			}

			// Actions run in order until one ProcessNext returns nonzero, and only on the first
			// finished frame, since _hasBeenApplied is set right after.
			if (actions != null && !_hasBeenApplied)
			{
				int res = 0;
				for (int i=0; i<actions.Length && res==0; ++i)
					if (actions[i] != null)
						res = actions[i].ProcessNext(true);
			}
			_hasBeenApplied = true;
		}
	}
	
	private void OnGUI()
	{
	    GUI.depth = 50;
	    _clr.a = _transp;
	    GUI.color = _clr;
		GUI.DrawTexture(_rc, blackTex);
		_clr.a = 1;
		GUI.color = _clr;
	}
	
	// Public interface
	public bool HasFinished() { return _hasFinished; }

	public override void ApplyCondition()
	{
	    if (!ConditionsMet()) return;
	    if (ShouldNotBeDone()) return;
		// Only one fade-to-opaque can be registered; another is refused while _activeFade is set.
		if ( zatemnenie && _activeFade != null )
		{
		    print("An active ZATEMNENIE already exists.");
		    return;
		}
		
		if (zatemnenie)
			_activeFade = this;
		else if (_activeFade != null)
		{
			ObjectActivationUtils.SetActive(_activeFade.gameObject, false);
			_activeFade = null;
		}
		_hasFinished = false;
		ObjectActivationUtils.SetActive(gameObject, true);
		enabled = true;
		GameState.SetState(GameState.State.CUTSCENE);
	}
};
