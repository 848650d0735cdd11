/*
 * Plays a list of frame animations one after another, each repeated a set number of times, and
 * keeps the current frame texture in _curTex for subclasses to show. Awake loads any unset
 * animation by name from the content bundles. EnableElement(true) resets playback to the first
 * frame and shows the object, while EnableElement(false) only starts a delayed hide that Update
 * carries out two calls later. Update moves forward one frame per 1/fps seconds until the last
 * frame of the last replay of the last animation.
 */
using UnityEngine;

[System.Serializable]
public class AnimationToPlay
{
	public FramedAnimation animation;
	/// <summary>
	/// Name looked up in BundleManager's content bundles when animation is left unset in the
	/// inspector.
	/// </summary>
	public string animName = string.Empty;
	public bool fullscreen;
	/// <summary>
	/// Number of full passes before moving on; 0 means one pass and then the next animation, or an
	/// endless loop when it is the last one.
	/// </summary>
	public int numberOfReplays = 1;
}
public class AnimationPlayer : ScriptDialogBaseChildItem
{
	public AnimationToPlay[] animations;

	protected int _curAnim;
	protected int _curNumPlays;
	protected int _curFrame;
	protected Texture2D _curTex;
	protected float _timeForOneFrame;
	protected float _passedTime;
	private int _disableStep;

	protected override void Awake()
	{
		base.Awake();
		_curAnim = 0;
		_curNumPlays = 0;
		_curFrame = 0;
		_timeForOneFrame = 0;
		_passedTime = 0;

		bool allOk=true;
		// Stops at the first unset entry; the load pass below then tries every unset entry that
		// has a name.
		for (int i=0;i<animations.Length && allOk;i++)
		{
			if (animations[i].animation==null)
			{
				allOk=false;
			}
		}
		if (!allOk)
		{
			for (int i=0;i<animations.Length;i++)
			{
				if (animations[i].animation==null &&
					animations[i].animName.Length>0)
				{
					FramedAnimation anim = BundleManager.LoadContent(animations[i].animName, typeof(FramedAnimation)) as FramedAnimation;
					if (anim != null)
					{
						animations[i].animation = anim;
					}
				}
			}
		}
		// Reports entries still unset after loading, so gaps show up in the log at startup.
		for (int i = 0; i < animations.Length; i++)
		{
			if (animations[i]==null || animations[i].animation == null)
			{
				print(gameObject.name+" : animation number "+i+" is null");
			}
		}
		_disableStep = 0;
	}

	public override bool EnableElement(bool bEnable)
	{
		if (bEnable)
		{
			// Enabling needs the first animation to have at least one frame, because UpdateFrame
			// reads frames[0] right away.
			if (animations==null ||
				animations.Length==0  ||
				animations[0].animation==null ||
				animations[0].animation.frames == null ||
				animations[0].animation.frames.Length == 0)
			{
				print(gameObject.name+" : animations are empty!");
				return false;
			}
		}
		// A single unset entry hides the object and fails, even when the call only asked to
		// disable it.
		for (int i=0;i<animations.Length;i++)
		{
			if (animations[i]==null || animations[i].animation==null)
			{
				print(gameObject.name+" : null animations detected!");
				ObjectActivationUtils.SetActive(gameObject, false);
				return false;
			}
		}
		if (bEnable)
		{
			ObjectActivationUtils.SetActive(gameObject, bEnable);
			_disableStep = 0;
			_curAnim = 0;
			_curNumPlays = 0;
			_curFrame = 0;
			_passedTime = 0;
			UpdateFrame();
			// An fps of 0 falls back to 0.5 seconds per frame; fps 12 gives about 0.083 seconds.
			if (!Mathf.Approximately(animations[_curAnim].animation.fps, 0))
			{
				_timeForOneFrame = 1f/animations[_curAnim].animation.fps;
			} else {
				_timeForOneFrame = 0.5f;
			}
		}
		else
		{
			// Step 1 is only set once, so repeated disable calls while waiting do not restart the
			// delay.
			if (_disableStep == 0)
				_disableStep = 1;
		}
		return true;
	}

	protected override void Update()
	{
		if (!ConditionsMet())
		{
			EnableElement(false);
		}
		if (animations.Length == 0 || animations[_curAnim] == null || animations[_curAnim].animation == null)
		{
			EnableElement(false);
			print(gameObject.name + " : Animation can't be played.");
			return;
		}
		// Keeps advancing unless already at the final frame of the final replay of the last
		// animation; a last animation with 0 replays never meets that stop, so it loops.
		if (_curAnim!=animations.Length-1 ||
			_curFrame!=animations[_curAnim].animation.frames.Length-1 ||
			_curNumPlays != animations[_curAnim].numberOfReplays - 1 || animations[_curAnim].numberOfReplays == 0)
		{
			_passedTime+=Time.deltaTime;
			if (_passedTime > _timeForOneFrame)
			{
				// The timer resets to 0 instead of subtracting one frame time, so leftover time is
				// dropped and at most one frame is advanced per Update.
				_passedTime = 0;
				_curFrame++;
					if (_curFrame == animations[_curAnim].animation.frames.Length)
					{
						_curFrame = 0;
						if (animations[_curAnim].numberOfReplays != 0) _curNumPlays++;
						if (animations[_curAnim].numberOfReplays == 0 || _curNumPlays == animations[_curAnim].numberOfReplays )
						{
							if (_curAnim!=animations.Length-1)
							{
								_curNumPlays = 0;
								_curAnim ++;
								if (_curAnim == animations.Length) _curAnim--;
								if (!Mathf.Approximately(animations[_curAnim].animation.fps,0))
								{
									_timeForOneFrame = 1f/animations[_curAnim].animation.fps;
								} else {
									_timeForOneFrame = 0.5f;
								}
							}
						}
					}
					UpdateFrame();
				}
			}
			// Step 1 becomes 2 on this call and the object is hidden on the next one, so the hide
			// happens on the second Update after EnableElement(false).
			switch (_disableStep)
			{
				case 1:
					_disableStep++;
					break;
				case 2:
					ObjectActivationUtils.SetActive(gameObject, false);
					break;
			}
	}

	/// <summary>
	/// Jumps to the first frame of the last animation with its replay count reset; does nothing if
	/// already on the last animation.
	/// </summary>
	public void SetLastAnimation()
	{
		if (_curAnim!=animations.Length-1)
		{
			_curAnim = animations.Length-1;
			_curFrame = 0;
			_curNumPlays = 0;
			UpdateFrame();
			if (animations[_curAnim] != null && animations[_curAnim].animation != null && !Mathf.Approximately(animations[_curAnim].animation.fps,0))
			{
				_timeForOneFrame = 1f/animations[_curAnim].animation.fps;
			} else {
				_timeForOneFrame = 0.5f;
			}
		}
	}

	public bool IsAtLastAnimation()
	{
		return _curAnim == animations.Length-1 && animations[_curAnim].animation != null && _curFrame == animations[_curAnim].animation.frames.Length-1 && _curNumPlays == animations[_curAnim].numberOfReplays - 1;
	}

	/// <summary>
	/// Subclasses override this to push _curTex to their own renderer after the base picks the
	/// texture.
	/// </summary>
	protected virtual void UpdateFrame()
	{
		if (animations[_curAnim].animation != null)
		{
			_curTex = animations[_curAnim].animation.frames[_curFrame];
		} else {
			_curTex = null;
		}
	}

	public bool HasFinished()
	{
		return _curAnim==animations.Length-1 &&
			_curFrame==animations[_curAnim].animation.frames.Length-1 &&
			_curNumPlays==animations[_curAnim].numberOfReplays-1 &&
			animations[_curAnim].numberOfReplays!=0;
	}
}
