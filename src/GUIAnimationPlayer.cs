/*
 * Draws the current frame with immediate-mode GUI in a rectangle worked out once in Awake from the
 * first animation's first frame, scaled by screen height against 1536 pixels. Fading is done by an
 * InterfaceToggler started from EnableElement; while it runs, the frame is drawn at the toggler's
 * rectangle and alpha. With fadeOut set, nothing is drawn after the toggler finishes.
 */
using UnityEngine;

public class GUIAnimationPlayer : AnimationPlayer
{

	public float x = 0.2f;
	public float y = 0;
	public float scaleCoef = 1;
	public bool fadeIn;
	public bool fadeOut;
	public InterfaceToggler.Direction dir = InterfaceToggler.Direction.LEFT_TO_RIGHT;
	public int drawOrder = 1;
	private InterfaceToggler _toggler;
	private Rect _rc;

	void OnGUI()
	{
		if (PhantomActive)
			return;
		// For values of 0 and up this keeps drawOrder in 0..9, so GUI.depth stays in 201..210.
		drawOrder = (byte)(drawOrder % 10);
		GUI.depth = 200 + drawOrder+1;
		// Depth is set before this check so it applies to every event, but only Repaint draws.
		if (Event.current.type != EventType.Repaint)
		{
			return;
		}
		if (_curTex != null)
		{
			if (fadeIn || fadeOut)
			{
				if (_toggler != null)
				{
					if (!_toggler.HasFinished())
					{
						Color col = GUI.color;
						col.a = _toggler.GetAlpha();
						GUI.color = col;
						GUI.DrawTexture(_toggler.GetCurRect(), _curTex, ScaleMode.ScaleToFit);
						return;
					}
				}
			}
			if (!fadeOut)
			{
				GUI.DrawTexture(_rc, _curTex, ScaleMode.ScaleToFit);
			}
		}
	}

	protected override void UpdateFrame()
	{
		base.UpdateFrame();
	}

	protected override void Awake()
	{
		base.Awake();
		// Uses the first animation, since base.Awake has set _curAnim to 0; its frames must hold
		// at least one texture.
		if (animations[_curAnim].animation != null)
		{
			x = animations[_curAnim].animation.x;
			y = animations[_curAnim].animation.y;
			scaleCoef = animations[_curAnim].animation.scale;
			float height = animations[_curAnim].animation.frames [0].height;
			float width = animations[_curAnim].animation.frames [0].width;
			// On a screen 768 pixels high coef is 0.5, so a 400x300 frame at scale 1 becomes
			// 200x150; with y = 0 the rectangle's top is at 768 - 150 = 618, which puts its bottom
			// on the screen's bottom edge.
			float goodScreenHeight = 1536.0f;
			float coef = Screen.height / goodScreenHeight;

			_rc.width = width*coef*scaleCoef;

			// New size of animation rect
			_rc.height = height*coef*scaleCoef;
			_rc.x = x * Screen.width;
			_rc.y = (1-y) * Screen.height - _rc.height;
		} else {

			x = 0.2f;
			y = 0;
			scaleCoef = 1;
			_rc.width = Screen.width;

			// New size of animation rect
			_rc.height = Screen.height;
			_rc.x = 0;
			_rc.y = 0;
		}
		_toggler = new InterfaceToggler(_rc,BottomDialogBlueDefaultParams.Instance.interfaceToggleTime,dir);
		// Starts hidden; EnableElement(true) shows it.
		ObjectActivationUtils.SetActive(gameObject, false);
	}

	public override bool EnableElement(bool bEnable)
	{
		bool ans=base.EnableElement(bEnable);
		// When both fadeIn and fadeOut are set, only the fade-in is started.
		if (ans && bEnable && fadeIn && _toggler != null)
		{
			_toggler.Start(true);
		} else if (ans && bEnable && fadeOut && _toggler != null)
			{
				_toggler.Start(false);
			} 
		return ans;
	}

	protected override void Update()
	{
		if (PhantomActive)
			return;
		base.Update();
		if (fadeIn || fadeOut)
		{
			if (_toggler != null)
			{
				if (!_toggler.HasFinished())
				{
					_toggler.Update();
				}
			}
		}
	}
}
