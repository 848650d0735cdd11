/*
 * Drives one phone call window. Awake finds the owning phone item and lays out the window,
 * EnableElement starts the ring and the fade-in, and the call then waits for the player or for the
 * timeout. The _result field carries the call's state between Update, UpdateDlg and OnGUI: 0 while
 * ringing, 1 once accepted, 2 once ignored, and 4 while an onIgnore entity is running. Accepting
 * picks the first starting frame whose conditions hold and enables it after the dialog fade;
 * ignoring runs the first eligible onIgnore entity or else closes the call. A broken phone turns
 * both choices into an error noise and a close.
 */
using UnityEngine;

///<summary>Represents an incoming or outgoing phone call.</summary>
public class PhoneCall : ScriptDialogHolder 
{
///<summary>If false, outgoing.</summary>	
    public bool isIncoming = true;
    /// <summary>
    /// Every non-null check must pass for ConditionsMet to succeed; null entries are skipped.
    /// </summary>
    public ScriptConditionCheck[] conditions;
	///<summary>Run this if ignored.</summary>
	public ScriptCondtionalEntityBase[] onIgnore;
	///<summary>Time between the complete opening of the call window and cutting off.</summary>
	public float timeout = 4.0f;
	///<summary>Basically, the time of call activation.</summary>
	private float _startTime;
	///<summary>The player's decision on the call.</summary>
	private int _result;
	///<summary>Reference to a contact that this phone call belongs to. Taken care of in PhoneContact.Awake.</summary>
	[System.NonSerialized]
	public PhoneContact contact;
	///<summary>A reference to the phone used in this call. Taken care of in PhoneCall.Awake.</summary>
	private ScriptPhoneItem _phone;
	///<summary>Reference to the inventory used by a player.</summary>
	private ScriptInventory _inv;
	/// <summary>
	/// Index into startingFrame chosen by Accept, waiting to be enabled once the dialog fade ends;
	/// -1 means nothing is pending.
	/// </summary>
	private int _startingFrame = -1;
	///<summary>The reference to an actual object for onIgnore[].</summary>
	private ScriptCondtionalEntityBase _mono;
	///<summary>Interface toggler to use during openings/shuts.</summary>
	private InterfaceToggler _toggler;
	// positions/states
	private Rect _phoneArea;
	private Rect _avatarArea;
	private Rect _incTexCoords;
	private Rect _talkTexCoords;
	private Rect _acceptButton;
	private Rect _ignoreButton;

	protected override void Awake()
	{
		base.Awake();
		Transform t = transform;
		ScriptPhoneItem phone = null;
		// Walks up from this object and stops at the first ScriptPhoneItem found; a transform
		// without a parent is not checked.
		while (t != null && t.parent != null && phone == null)
		{
			phone = t.GetComponent<ScriptPhoneItem>();
			t = t.parent;
		}
		_phone = phone;
		
		_inv = Camera.main.GetComponent<ScriptInventory>();
		// _wasEnabled stays false until StartDlg runs, so the timeout in Update cannot count down
		// before the window is open.
		_started = false;
		_wasEnabled = false;
		
		CalculateAreas();
		// Fades the window in over _phoneArea; EnableElement restarts it each time the call is
		// activated.
		_toggler = new InterfaceToggler(_phoneArea, BottomDialogBlueDefaultParams.Instance.interfaceToggleTime, InterfaceToggler.Direction.STATIONARY);
	}
	///<summary>Calculates the rects used in the phone call display.</summary>
	private void CalculateAreas()
	{
		PhoneCallWindowParams pp = PhoneCallWindowParams.Instance;
		
		// Only the top half of the texture is sampled, so ar is 1 / 0.5 = 2.
		_incTexCoords.x = 0.0f; _incTexCoords.y = 0.0f; _incTexCoords.width = 1.0f; _incTexCoords.height = 0.5f;
		
		float ar = _incTexCoords.width / _incTexCoords.height;
		
		float w = Screen.width;
		float h = Screen.height;
		
		// Fits a 2:1 window inside the screen. At 1920x1080, 1080 * 2 = 2160 exceeds 1920, so the
		// window is 1920x960; at 2560x1080 it is 2160x1080.
		if (h * ar > w)
		{
			_phoneArea.width = w;
			_phoneArea.height = _phoneArea.width / ar;
		}
		else
		{
			_phoneArea.width = h * ar;
			_phoneArea.height = h;
		}
		
		// The window is right-aligned, so at 2560x1080 it starts at x = 2560 - 2160 = 400.
		_phoneArea.x = w - _phoneArea.width;
		_phoneArea.y = 0.0f;
		
		// Button and avatar areas are fractions of the window; the accept button takes the left
		// half of defaultButtonArea and the ignore button the right half.
		_acceptButton.x = _phoneArea.x + pp.defaultButtonArea.x * _phoneArea.width;
		_acceptButton.y = _phoneArea.y + pp.defaultButtonArea.y * _phoneArea.height;
		_acceptButton.width = pp.defaultButtonArea.width * 0.5f * _phoneArea.width;
		_acceptButton.height = pp.defaultButtonArea.height * _phoneArea.height;
		
		_ignoreButton.x = _phoneArea.x + (pp.defaultButtonArea.x + 0.5f * pp.defaultButtonArea.width) * _phoneArea.width;
		_ignoreButton.y = _phoneArea.y + pp.defaultButtonArea.y * _phoneArea.height;
		_ignoreButton.width = pp.defaultButtonArea.width * 0.5f * _phoneArea.width;
		_ignoreButton.height = pp.defaultButtonArea.height * _phoneArea.height;
		
		_avatarArea.x = _phoneArea.x + pp.defaultAvatarArea.x * _phoneArea.width;
		_avatarArea.y = _phoneArea.y + pp.defaultAvatarArea.y * _phoneArea.height;
		_avatarArea.width = pp.defaultAvatarArea.width * _phoneArea.width;
		_avatarArea.height = pp.defaultAvatarArea.height * _phoneArea.height;
	}
	protected override void Update()
	{
		if (PhantomActive) return;
		base.Update();
		// Ignores the call once the window has been open for timeout seconds with no decision; a
		// timeout of zero turns this off.
		if (_wasEnabled && !Mathf.Approximately(timeout, 0.0f) && Time.time - _startTime >= timeout && _result == 0)
		{
			Ignore();
		}
		// Keeps the ring tune silenced on every frame while the call is accepted.
		if (_result == 1)
		{
			SoundManager.Instance.StopAmbient();
		}
		else if (_result == 2)
		{ // on ignore
			SoundManager.Instance.StopAmbient();
			// Closes the call in the same Update that sees state 2, whether Ignore ran from the
			// timeout above or from the ignore button.
			EnableElement(false);
		}
		else if (_result == 4 && _mono.gameObject.activeInHierarchy)
		{ // on ignore true
			SoundManager.Instance.StopAmbient();
		}
		else if (_result == 4 && !_mono.gameObject.activeInHierarchy)
		{ // on ignore false
			// Once the onIgnore entity has deactivated, the call rings again: the state returns to
			// 0, the timeout restarts and the call becomes the active dialog.
			_result = 0;
			_startTime = Time.time;
			GameState.SetActiveDialog(this);
			SoundManager.Instance.PlayAmbient(SoundCfg.Instance.phoneTune);
		}

		if (_toggler != null && !_toggler.HasFinished())
		{
			_toggler.Update();
		}
	}

	protected override void UpdateDlg()
	{
		// StartDlg runs once, after the opening effect ends, so the timeout is measured from a
		// fully opened window.
		if (_efFinished && !_wasEnabled)
		{
			StartDlg();
		}
		
		if (_result == 1)
		{
			// After accepting, the chosen starting frame waits for the dialog toggler to finish;
			// resetting _startingFrame to -1 means the frame is enabled only once.
			if (_dlgToggler != null && !_dlgToggler.HasFinished())
			{
				_dlgToggler.Update();
			}
			else if (_startingFrame >= 0)
			{
				PhoneSignalRenderer.Instance.enabled = true;
				startingFrame[_startingFrame].EnableElement(true);
				_startingFrame = -1;
			}
		}
	}
	///<summary>Ignoring the phone call.</summary>
	private void Ignore()
	{
		if (!ScriptPhoneItem.broken)
		{ // if phone is not broken
			if (onIgnore != null)
			{
				// Only the first entry whose conditions hold and that agrees to enable is run;
				// state 4 keeps the call open until that entry deactivates.
				for (int i = 0; i < onIgnore.Length; ++i)
				{
					if (onIgnore[i] != null && onIgnore[i].ConditionsMet() && onIgnore[i].EnableElement(true))
					{
						_result = 4;
						_mono = onIgnore[i];
						return;
					}
				}
			}
			// No onIgnore entry ran, so the call is refused and Update closes it.
			SoundManager.Instance.PlayOneShot(SoundCfg.Instance.phoneCallRefuse);
			_result = 2;
		}
		else
		{ // if phone is broken
			BrokenIgnore();
		}
	}
	///<summary>Opening the phone call.</summary>
	public void Accept()
	{
		if (!ScriptPhoneItem.broken)
		{ // if phone is not broken
			bool cont = false; // this phone call can continue?
			// running dialog...
			if (startingFrame != null)
			{
				// The !cont check stops the loop at the first starting frame whose conditions
				// hold.
				for (int i = 0; i < startingFrame.Length && !cont; ++i)
				{
					if (startingFrame[i] != null && startingFrame[i].ConditionsMet())
					{
						_startingFrame = i;
						cont = true;
						SoundManager.Instance.StopAmbient();
						_dlgToggler.Start(true);
					}
				}
			}
			if (cont)
			{
				_result = 1;
			}
			else
			{
				// With no usable starting frame, the call closes instead of being accepted.
				EnableElement(false);
			}
		}
		else
		{ // if phone is broken
			BrokenIgnore();
		}
	}
	///<summary>Play noise, close phone call and runs onIgnore, if any such instances of class are found.</summary>
	private void BrokenIgnore()
	{
		// Unlike Ignore, this closes the call at once and leaves _result alone, so a running
		// onIgnore entity does not make the call ring again.
		SoundManager.Instance.StopAmbient();
		SoundManager.Instance.PlayOneShot(SoundCfg.Instance.phoneError);
		EnableElement(false);
		if (onIgnore != null)
		{
			for (int i = 0; i < onIgnore.Length; ++i)
			{
				if (onIgnore[i] != null && onIgnore[i].ConditionsMet() && onIgnore[i].EnableElement(true))
				{
					return;
				}
			}
		}
	}
	///<summary>Renders the call window.</summary>
	protected override void OnGUI()
	{
		if (PhantomActive) return;
		// Lower GUI.depth values draw on top, so GUI drawn with a depth below 101 covers this
		// window.
		GUI.depth = 101;
		BottomDialogBlueDefaultParams p = BottomDialogBlueDefaultParams.Instance;
		// The accepted window is only drawn during Repaint events; while the fade runs, the faded
		// rectangle is drawn instead.
		if (_wasEnabled && _result == 1 && Event.current.type == EventType.Repaint)
		{ // opened!
			if (_toggler != null && !_toggler.HasFinished())
			{
				Color guiColor = GUI.color;
				guiColor.a = _toggler.GetAlpha();
				GUI.color = guiColor;
				GUI.DrawTextureWithTexCoords(_toggler.GetCurRect(), p.phoneWindows, _incTexCoords);
				return;
			}
			GUI.DrawTextureWithTexCoords(_phoneArea, p.phoneWindows, _incTexCoords);
			if (contact != null && contact.avatar != null)
			{
				GUI.DrawTexture(_avatarArea, contact.avatar, ScaleMode.ScaleToFit);
			}
			DrawDialogBox();
		}
		else if (isIncoming && _wasEnabled)
		{ // inc call!
			// While an onIgnore entity runs (state 4), the ringing window is drawn without the
			// fade and both buttons do nothing.
			if (_result == 0 || _result == 4)
			{
				if (_toggler != null && !_toggler.HasFinished() && _result != 4)
				{
					Color guiColor = GUI.color;
					guiColor.a = _toggler.GetAlpha();
					GUI.color = guiColor;
					GUI.DrawTextureWithTexCoords(_toggler.GetCurRect(), p.phoneWindows, _incTexCoords);
					return;
				}
				GUI.DrawTextureWithTexCoords(_phoneArea, p.invPhoneCall, _incTexCoords);
				if (contact != null && contact.avatar != null)
				{
					GUI.DrawTexture(_avatarArea, contact.avatar, ScaleMode.ScaleToFit);
				}
				// A broken phone skips the accept sound and the ambient stop, because Accept then
				// plays the error noise.
				if (GUI.Button(_acceptButton, GUIContent.none, GUIStyle.none) && _result != 4)
				{
					if (!ScriptPhoneItem.broken)
					{
						SoundManager.Instance.PlayOneShot(SoundCfg.Instance.phoneCallAccept);
						SoundManager.Instance.StopAmbient();
					}
					Accept();
				}
				if (GUI.Button(_ignoreButton, GUIContent.none, GUIStyle.none) && _result != 4)
				{
					Ignore();
				}
				if (_result == 4) return;
				for (int i = 0; i < ScriptDialogFrameReply.screenCount; ++i)
				{
					if (GUI.Button(ScriptDialogFrameReply.screenButtons[i], GUIContent.none, GUIStyle.none))
					{
					}
				}
			}
		}
	}

	public override bool EnableElement(bool bEnable)
	{
		// Captured before the base call, which can change _wasEnabled, so that an outgoing call
		// that had actually opened can be told apart from one that never started.
		bool prevWasEnabled = _wasEnabled;
		bool ret = base.EnableElement(bEnable);
		if (!bEnable)
		{
			SoundManager.Instance.StopPhoneAmbient();
			PhoneSignalRenderer.Instance.enabled = false;
		}
		// A successful activation resets the state to 0, which also makes HasBeenRun false again.
		// It starts the line ambient, rings only for incoming calls and restarts the fade.
		if (bEnable && ret)
		{ // activated
			_result = 0;
			SoundManager.Instance.PlayPhoneAmbient();
			if (isIncoming)
			{
				SoundManager.Instance.PlayAmbient(SoundCfg.Instance.phoneTune);
			}
			if (_toggler != null)
			{
				_toggler.Start(true);
			}
		}
		else if (prevWasEnabled && !bEnable && !isIncoming && _phone != null)
		{ // outgoing finished
			// Ending an opened outgoing call hands control back to the phone item.
			_phone.Reactivate();
		}

		return ret;
	}
	public override void DisableElementAndParents()
	{
		// Hangs up: closes the call and the phone item, then closes the inventory if one was found
		// in Awake.
		SoundManager.Instance.PlayOneShot(SoundCfg.Instance.phoneCallEnd);
		EnableElement(false);
		ScriptPhoneItem.Instance.EnableElement(false);
		if (_inv != null)
		{
			_inv.CloseInventory(true, false);
		}
	}
	protected override void StartDlg ()
	{
		_startTime = Time.time;
		_wasEnabled = true;
	}
	///<summary>Can start only in neutral state and only if BG is valid for calls.</summary>
	protected override bool CheckState()
	{
		// Calls may start only from NEUTRAL or PHONE state, over a current background that does
		// not disable the interface.
		return (GameState.Instance.state == GameState.State.NEUTRAL || GameState.Instance.state == GameState.State.PHONE) && GameState.GetCurBG() != null && !GameState.GetCurBG().disablesInterface;
	}
	protected override void SetState()
	{
		GameState.SetState(GameState.State.PHONECALL);
	}
	protected override bool HasBeenRun()
	{
		// With singleTime set, any state other than 0 marks the call as used.
		return singleTime && _result != 0;
	}
	public override bool ConditionsMet()
	{
		if (HasBeenRun())
		{
			return false;
		}
		// A null conditions array leaves the call available.
		if (conditions != null)
		{
			for (int i = 0; i < conditions.Length; ++i)
			{
				if ((conditions[i] != null) && !conditions[i].Check())
				{
					return false;
				}
			}
		}
		return true;
	}
}
