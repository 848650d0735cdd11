/*
 * Runs the phone screen, an inventory object that switches the game to PHONE state when enabled
 * and shows a scrollable list of known contacts. Pressing a contact looks for the first outgoing
 * call whose conditions are met; if there is one, it closes the phone and the inventory and starts
 * that call. The exit button closes the phone and restores the earlier game state. Update turns
 * touch drags into the contact scroll offset that ShowPhone sizes and reads. A static Instance and
 * the static broken flag let the inventory reach the phone and choose between opening it and
 * running its broken-phone excuses.
 */
using UnityEngine;

public class ScriptPhoneItem : ScriptInventoryObject
{
    public Rect exitArea;
    public Texture2D exitPic;
    public Rect contactsArea;
    public float contactSpace;
    public float contactHeight = 0.3f;
    public PhoneContact[] contacts;
    /// <summary>
    /// Dialogs the inventory tries, in order, when the phone is pressed while broken.
    /// </summary>
    public ScriptDialogHolder[] brokenPhoneExcuses;

    private ScriptInventory _inv;
    /// <summary>
    /// Only ALL and SUSPEND change what OnGUI draws. _state starts at ALL, the enum's zero value.
    /// </summary>
    private enum State
    {
        ALL, CALL, SUSPEND, SMS, SMS_CONV, SMS_REPLY, CALLREG, SOCIAL, QUESTS, QUEST
    }
    private Vector2 _contactScroll = Vector2.zero;
    private Vector2 _oldContactScroll = Vector2.zero;
    private int _soundPlayer = -1;
    float _contactScrollMax = 1.0f;
    private Vector2 _touchStart = Vector2.zero;
    private float _touchTime = 0.0f;

	/// <summary>
	/// Shared by all phones. The inventory reads it to pick the glow texture and to run excuses
	/// instead of opening the phone.
	/// </summary>
	public static bool broken = false;

    State _state;
    private Rect _phoneArea;
    private Rect _phoneTexCoords;
    private Rect _exitArea;
    private GUIStyle _exitStyle;
    private Rect _contactArea;
    private Rect _contactArea_act;
    private Rect _contactRect;
    private Rect _avatar;
    private Rect _contactBarTexCoords;
    private GUIStyle _style;

    protected override void Awake()
    {
        CalculateAreas();
        
        _exitStyle = new GUIStyle();
        _exitStyle.normal.background = exitPic;
        _style = new GUIStyle();
        _style.alignment = TextAnchor.MiddleCenter;
        _style.font = BottomDialogBlueDefaultParams.Instance.defaultHeaderFont;
        _style.normal.textColor = Color.white;

        // Caches the inventory found on the main camera, so the phone can close it when a call
        // starts.
        _inv = Camera.main.GetComponent<ScriptInventory>();

        _contactScroll = Vector2.zero;

        // The first phone to wake becomes the shared instance, unless Instance has already found
        // or created one.
        if (_inst == null)
            _inst = this;

        _contactScrollMax = 1.0f;
        _touchStart = Vector2.zero;
        _touchTime = 0.0f;
    }

    /// <summary>
    /// Enabling records the current game state and switches to PHONE; disabling restores the
    /// recorded state. The method always reports success.
    /// </summary>
    public override bool EnableElement(bool bEnable)
    {
        _enabled = bEnable;
        if (bEnable)
        {
            SoundManager.Instance.PlayOneShot(SoundCfg.Instance.phoneActivation);
            _prevState = GameState.Instance.state;
            GameState.SetState(GameState.State.PHONE);
            SoundManager.Instance.PlayPhoneAmbient();
        }
        else
        {
            GameState.SetState(this._prevState);
            SoundManager.Instance.StopPhoneAmbient();
        }

        ObjectActivationUtils.SetActive(gameObject, bEnable);
        return true;
    }

    public void ActivateCall(int contact = -1, int index = -1)
    {
        // Ignores any out-of-range contact or call index. A valid call also marks its contact as
        // known, so the contact appears in the list.
        if (contact >= 0 && contact < contacts.Length && index >= 0 && contacts[contact].calls != null && index < contacts[contact].calls.Length)
        {
            if (!contacts[contact].isKnown)
                contacts[contact].isKnown = true;
            contacts[contact].calls[index].EnableElement(true);
        }
    }

    void OnGUI()
    {
        if (PhantomActive)
            return;
        if (!_enabled) return;
        GUI.depth = 100;

        // SUSPEND draws nothing at all. States other than ALL and SUSPEND skip the phone but still
        // get the screen buttons below.
        switch (_state)
        {
            case State.SUSPEND:
                return;
            case State.ALL:
                ShowPhone();
                break;
        }

        // Invisible buttons cover the shared screen button areas. Pressing one takes no action.
        for (int c = 0; c < ScriptDialogFrameReply.screenCount; c++)
        {
            if (GUI.Button(ScriptDialogFrameReply.screenButtons[c], GUIContent.none, GUIStyle.none))
            {
                continue;
            }
        }
    }

    /// <summary>
    /// Uses the same 2:1 right-aligned fit as the inventory panel, so the phone covers the same
    /// screen area. The exit button is square, and the contact list takes fixed fractions of the
    /// phone.
    /// </summary>
    void CalculateAreas()
    {
        _phoneTexCoords.x = 0.0f;
        _phoneTexCoords.y = 0.5f;
        _phoneTexCoords.width = 1.0f;
        _phoneTexCoords.height = 0.5f;

        float invAR = _phoneTexCoords.width / _phoneTexCoords.height;

        float sw = UnityEngine.Screen.width;
        float sh = UnityEngine.Screen.height;

        if ((sh * invAR) > sw)
        {
            _phoneArea.width = sw;
            _phoneArea.height = sw / invAR;
        }
        else
        {
            _phoneArea.width = sh * invAR;
            _phoneArea.height = sh;
        }
        
        _phoneArea.x = sw - _phoneArea.width;
        _phoneArea.y = 0.0f;

        _exitArea.x = _phoneArea.x + exitArea.x * _phoneArea.width;
        _exitArea.y = _phoneArea.y + exitArea.y * _phoneArea.height;
        _exitArea.width = exitArea.width * _phoneArea.width;
        _exitArea.height = _exitArea.width;

        _contactArea.x = _phoneArea.x + 0.425f * _phoneArea.width;
        _contactArea.y = _phoneArea.y + 0.13f * _phoneArea.height;
        _contactArea.width = 0.54f * _phoneArea.width;
        _contactArea.height = 0.75f * _phoneArea.height;
        // Texture coordinates of the contact bar image within the interface atlas.
        _contactBarTexCoords.x = 0.275f;
        _contactBarTexCoords.y = 0.734f;
        _contactBarTexCoords.width = 0.725f;
        _contactBarTexCoords.height = 0.122f;
    }

    protected override void Update()
    {
        if (PhantomActive)
            return;
        // A background that disables the interface closes the phone while it is active.
        if (GameState.GetCurBG()!=null && GameState.GetCurBG().disablesInterface && gameObject.activeInHierarchy)
        {
            EnableElement(false);
        }

        if (Input.touchCount > 0)
        {
            Touch t = Input.touches[0];
			if(t.phase == TouchPhase.Began)
			{
				_touchStart = t.position;
				_touchTime = Time.time;
			}
            if (t.phase == TouchPhase.Moved && GameState.Instance.state == GameState.State.PHONE)
            {
                // Drags scroll the contacts only in PHONE state, and the offset is kept between 0
                // and _contactScrollMax.
                _contactScroll.y = Mathf.Clamp(_contactScroll.y + t.deltaPosition.y, 0.0f, _contactScrollMax);
            }
        }

        // Plays a scroll sound only when the offset changed since the last frame and the previous
        // sound has finished.
        if (!Mathf.Approximately(_contactScroll.y, _oldContactScroll.y) && SoundManager.Instance.OneshotFinished(_soundPlayer))
        {
            _soundPlayer = SoundManager.Instance.PlayOneShot(SoundCfg.Instance.phoneScroll, _soundPlayer);
        }
        _oldContactScroll = _contactScroll;
    }

    void ShowPhone()
    {
        if (BottomDialogBlueDefaultParams.Instance.phoneWindows != null)
        {
            GUI.DrawTextureWithTexCoords(_phoneArea, BottomDialogBlueDefaultParams.Instance.phoneWindows, _phoneTexCoords);
        }
        
        // Only known contacts are listed, so their count sizes the scroll content. Four known
        // contacts at height 0.3 and spacing 0.05 in a 500 px area give 4 × 0.35 × 500 = 700 px,
        // for a maximum scroll of 200.
        int known = 0;
        for (int i = 0; i < contacts.Length; ++i)
            if (contacts[i].isKnown)
                known++;

        if (BottomDialogBlueDefaultParams.Instance.skin != null)
        {
            GUI.skin = BottomDialogBlueDefaultParams.Instance.skin;
        }

        _contactArea_act.x = 0;
        _contactArea_act.y = 0;
        // The content width leaves out the skin's vertical scrollbar width, adjusted by its
        // padding.
        _contactArea_act.width = _contactArea.width - GUI.skin.verticalScrollbar.fixedWidth + GUI.skin.verticalScrollbar.padding.left - GUI.skin.verticalScrollbar.padding.right;
        _contactArea_act.height = known * (contactHeight + contactSpace) * _contactArea.height;

        _contactScrollMax = Mathf.Max(0.0f, _contactArea_act.height - _contactArea.height);

        _contactScroll = GUI.BeginScrollView(_contactArea, _contactScroll, _contactArea_act);
        known = 0;
        for (int p = 0; p < contacts.Length; ++p)
        {
            if ( contacts[ p ].isKnown )
            {
                // Rows are placed by their position among known contacts, not by their index in
                // the full array. The avatar is a square at the left end of the row.
                _contactRect.x = 0;
                _contactRect.y = known * (contactHeight + contactSpace) * _contactArea.height;
                _contactRect.width = _contactArea_act.width;
                _contactRect.height = contactHeight * _contactArea.height;
                _avatar.x = _contactRect.x;
                _avatar.y = _contactRect.y;
                _avatar.height = _contactRect.height;
                _avatar.width = _avatar.height;

                if (BottomDialogBlueDefaultParams.Instance.interfaceAtlas != null)
                {

                    GUI.DrawTextureWithTexCoords( _contactRect, BottomDialogBlueDefaultParams.Instance.interfaceAtlas, _contactBarTexCoords );
                }
                
                if (contacts[p].avatar != null)
                    GUI.DrawTexture(_avatar, contacts[p].avatar, ScaleMode.ScaleToFit);
                
                if (GUI.Button(_contactRect, contacts[ p ].GetName(), _style))
                {
                    if (TouchIsNotADrag())
                    {
                        // Only the first outgoing call whose conditions are met is used. Incoming
                        // calls are skipped, and a contact with no such call does nothing.
                        PhoneCall call = null;
                        for (int i = 0; i < contacts[p].calls.Length && call == null; ++i)
                        {
                            if (contacts[p].calls[i] != null 
                                && !contacts[p].calls[i].isIncoming 
                                && contacts[p].calls[i].ConditionsMet())
                            { 
                                call = contacts[p].calls[i];					
                            }
                        }
                        if (call != null)
                        {
                            SoundManager.Instance.PlayOneShot(SoundCfg.Instance.phoneSelectContact);
                            // The phone is disabled first, which restores the earlier state. Then
                            // the inventory is closed instantly, and only after that is the call
                            // enabled. Accept runs only if enabling reported success.
                            EnableElement(false);
                            if (_inv != null)
                            {
                                _inv.CloseInventory();
                            }
                            if (call.EnableElement(true))
                                call.Accept();
                        }
                    }
                }
                known++;
            }
        }
   
        GUI.EndScrollView();

        if (GUI.Button(_exitArea, GUIContent.none, _exitStyle))
        {
            // Exit ignores a release that ended a scroll drag.
            if(TouchIsNotADrag())
            {
                SoundManager.Instance.PlayOneShot(SoundCfg.Instance.phoneActivation);
                EnableElement(false);
            }
        }
    }
	
	/// <summary>
	/// Same tap test as the inventory: less than 500 squared pixels of movement within half a
	/// second, or no touch at all.
	/// </summary>
	bool TouchIsNotADrag()
	{
		if(Input.touches.Length > 0)
			return (((Input.touches[0].position - _touchStart).sqrMagnitude) < 500) && (Time.time - _touchTime < 0.5f);
		else
			return true;
	}

    public void Reactivate()
    {
        EnableElement(true);
    }

    public Rect GetPhoneArea()
    {
        return _phoneArea;
    }
    
    static ScriptPhoneItem _inst;
    /// <summary>
    /// Lazily found under the object tagged GameConfig_stuff. If that object is missing it is
    /// created, and if it has no phone, a child phone with an empty contact list is added.
    /// </summary>
    public static ScriptPhoneItem Instance
    {
        get
        {
            if (!_inst)
            {
                GameObject go = GameObject.FindGameObjectWithTag("GameConfig_stuff");
                if (!go)
                {
                    go = new GameObject();
                    go.tag = "GameConfig_stuff";
                }
                
                _inst = go.GetComponentInChildren<ScriptPhoneItem>();
                if (null == _inst)
                {
                    var holder = new GameObject();
                    holder.transform.parent = go.transform;
                    _inst = holder.AddComponent<ScriptPhoneItem>();
                    _inst.contacts = new PhoneContact[0];                       
                }
            }
            return _inst;
        }
    }
}
