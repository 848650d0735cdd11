/*
 * Shows an item's description panel in the DESC state. The panel slides in through an
 * InterfaceToggler and draws an atlas background, a name, body text and an exit button. Depending
 * on the parent ScriptObjectDescription, it also draws an Inspect button that opens the close-up,
 * an inventory icon and a Pickup button. Leaving plays the slide in reverse, and when that
 * finishes Update asks the parent to move to its next frame. Layout rectangles are computed once
 * in Awake from the screen size and fractions held in BottomDialogBlueDefaultParams.
 */
using UnityEngine;

public class ScriptDescriptionTextBox : ScriptDialogBaseChildTextItem
{
	public string objectName = string.Empty;
	/// <summary>
	/// Null when there is no parent or the parent has no ScriptObjectDescription; the buttons and
	/// icon need it.
	/// </summary>
	ScriptObjectDescription _desc = null;


	string outName = string.Empty;
	
	Rect _descArea;

	InterfaceToggler _toggler;
	/// <summary>
	/// Set by Leave; while it is true only the closing slide is drawn, and its end advances the
	/// dialog.
	/// </summary>
	bool _leaving = false;
	/// <summary>
	/// Set whenever the state leaves DESC, so the slide-in plays again when DESC returns.
	/// </summary>
	bool _shouldRedraw = false;
	
	Rect _descTexCoords;
	Rect _descExitArea;
	Rect _descTextArea;
	Rect _descNameArea;
	Rect _descIconArea;
	
	Rect _inspectTexCoords;
	Rect _inspectArea;
	Rect _inspectTextArea;
	
	Rect _takeTexCoords;
	Rect _takeArea;
	Rect _takeTextArea;
	
	GUIStyle _descStyle;
	GUIStyle _nameStyle;
	GUIStyle _buttonStyle;

	/// <summary>
	/// Static, so all instances share them; they are loaded from interface texts by the first Awake
	/// that finds them empty.
	/// </summary>
	static string _inspectText = string.Empty;
	static string _pickupText = string.Empty;

	// Use this for initialization
	override protected void Awake()
	{
		base.Awake();

		if(transform.parent)
			_desc = transform.parent.GetComponent<ScriptObjectDescription>();
		outName = TextByID(objectName);
		CalculateAreas();



		BottomDialogBlueDefaultParams bdBlue = BottomDialogBlueDefaultParams.Instance;
		_descStyle = new GUIStyle();
		_descStyle.alignment = TextAnchor.UpperLeft;
		_descStyle.normal.textColor = bdBlue.defaultTextColor;
		_descStyle.font = bdBlue.defaultTextFont;
		_descStyle.wordWrap = true;

		_nameStyle = new GUIStyle();
		_nameStyle.alignment = TextAnchor.MiddleCenter;
		_nameStyle.normal.textColor = bdBlue.defaultNameColor;
		_nameStyle.font = bdBlue.defaultHeaderFont;

		_buttonStyle = new GUIStyle();
		_buttonStyle.alignment = TextAnchor.MiddleCenter;
		_buttonStyle.normal.textColor = bdBlue.defaultTextColor;
		_buttonStyle.font = bdBlue.defaultTextFont;

		_toggler = new InterfaceToggler(_descArea, BottomDialogBlueDefaultParams.Instance.interfaceToggleTime, InterfaceToggler.Direction.TOP_TO_BOTTOM);

		if(_inspectText.Length == 0)
		{
			_inspectText = TextManager.Instance.GetInterfaceText("Inspect");
		}
		if(_pickupText.Length == 0)
		{
			_pickupText = TextManager.Instance.GetInterfaceText("Pickup");
		}

	}

	void CalculateAreas()
	{
		BottomDialogBlueDefaultParams bdBlue = BottomDialogBlueDefaultParams.Instance;
		float screenW = Screen.width;
		float screenH = Screen.height;

		_descTexCoords.x = 0.0f;
		_descTexCoords.y = 0.136f;
		_descTexCoords.width = 1.0f;
		_descTexCoords.height = 0.5f;
		// The atlas region has aspect 1.0/0.5 = 2. On 1920x1080, 1080*2 = 2160 > 1920, so the
		// panel fits by width at 1920x960 in the top-left corner.
		float aspect = _descTexCoords.width / _descTexCoords.height;
		
		if(screenH * aspect > screenW)
		{//by width
			_descArea.width = screenW;
			_descArea.height = screenW / aspect;
		}
		else
		{//by height
			_descArea.width = screenH * aspect;
			_descArea.height = screenH;
		}
		
		_descArea.x = 0.0f;
		_descArea.y = 0.0f;


		// Sub-areas are fractions of the panel; a fraction of 0.9 on a 1920-wide panel puts x at
		// 1728.
		_descExitArea.x = _descArea.x + bdBlue.descExitArea.x*_descArea.width;
		_descExitArea.y = _descArea.y + bdBlue.descExitArea.y*_descArea.height;
		_descExitArea.width = bdBlue.descExitArea.width*_descArea.width;
		_descExitArea.height = bdBlue.descExitArea.height*_descArea.height;
		
		_descNameArea.x = _descArea.x + bdBlue.descNameArea.x*_descArea.width;
		_descNameArea.y = _descArea.y + bdBlue.descNameArea.y*_descArea.height;
		_descNameArea.width = bdBlue.descNameArea.width*_descArea.width;
		_descNameArea.height = bdBlue.descNameArea.height*_descArea.height;
		
		_descTextArea.x = _descArea.x + bdBlue.descTextArea.x*_descArea.width;
		_descTextArea.y = _descArea.y + bdBlue.descTextArea.y*_descArea.height;
		_descTextArea.width = bdBlue.descTextArea.width*_descArea.width;
		_descTextArea.height = bdBlue.descTextArea.height*_descArea.height;
		
		_descIconArea.x = _descArea.x + bdBlue.descIconArea.x*_descArea.width;
		_descIconArea.y = _descArea.y + bdBlue.descIconArea.y*_descArea.height;
		_descIconArea.width = bdBlue.descIconArea.width*_descArea.width;
		_descIconArea.height = bdBlue.descIconArea.height*_descArea.height;
		

		
		_inspectTexCoords.x = 0.0f;
		_inspectTexCoords.y = 0.3945f;
		_inspectTexCoords.width = 0.8027f;
		_inspectTexCoords.height = 0.3027f;
		// Buttons keep the aspect of their atlas region: height comes from the params and width is
		// height times about 2.65 here.
		aspect = _inspectTexCoords.width / _inspectTexCoords.height;
		
		_inspectArea.x = _descArea.x + bdBlue.descInspectArea.x*_descArea.width;
		_inspectArea.y = _descArea.y + bdBlue.descInspectArea.y*_descArea.height;
		_inspectArea.height = bdBlue.descInspectArea.height*_descArea.height;
		_inspectArea.width = _inspectArea.height * aspect;
		
		
		_takeTexCoords.x = 0.0f;
		_takeTexCoords.y = 0.0f;
		_takeTexCoords.width = 0.9179f;
		_takeTexCoords.height = 0.3925f;
		aspect = _takeTexCoords.width / _takeTexCoords.height;
		
		_takeArea.x = _descArea.x + bdBlue.descTakeArea.x*_descArea.width;
		_takeArea.y = _descArea.y + bdBlue.descTakeArea.y*_descArea.height;
		_takeArea.height = bdBlue.descTakeArea.height*_descArea.height;
		_takeArea.width = _takeArea.height * aspect;
		
		
		// Text areas are fractions of their own button rectangle, not of the panel.
		_inspectTextArea.x = _inspectArea.x + bdBlue.descInspectTextArea.x*_inspectArea.width;
		_inspectTextArea.y = _inspectArea.y + bdBlue.descInspectTextArea.y*_inspectArea.height;
		_inspectTextArea.width = bdBlue.descInspectTextArea.width*_inspectArea.width;
		_inspectTextArea.height = bdBlue.descInspectTextArea.height*_inspectArea.height;
		
		_takeTextArea.x = _takeArea.x + bdBlue.descTakeTextArea.x*_takeArea.width;
		_takeTextArea.y = _takeArea.y + bdBlue.descTakeTextArea.y*_takeArea.height;
		_takeTextArea.width = bdBlue.descTakeTextArea.width*_takeArea.width;
		_takeTextArea.height = bdBlue.descTakeTextArea.height*_takeArea.height;

	}
	
	protected override void Start ()
	{
		base.Start();
	}

	protected override void Update()
	{
		if( PhantomActive )
			return;
		
		base.Update ();


		if(GameState.Instance.state != GameState.State.DESC && !_shouldRedraw)
		{
			_shouldRedraw = true;
			
		}
		else if(GameState.Instance.state == GameState.State.DESC && _shouldRedraw && _toggler != null)
		{
			_toggler.Start(true);
			_shouldRedraw = false;
		}

		// The toggler runs until it finishes; a finished closing slide then hands control to the
		// parent description.
		if(_toggler != null)
		{
			if(!_toggler.HasFinished())
			{
				_toggler.Update();
			}
			else if(_leaving)
			{
				MoveToNextFrame();
			}
		}


	}
	
	override protected string TextByID(string ID)
	{
		return TextManager.Instance.GetItemText(ID);
	}

	void DrawBox(Rect rc, Color clr)
	{
		GUIStyle style = new GUIStyle();
		
		// A 1x1 texture of the given colour becomes the style background, so GUI.Box fills rc with
		// that solid colour.
		Texture2D tex = new Texture2D(1,1);
		tex.SetPixel(0,0,clr);
		tex.Apply();
		style.normal.background = tex;
		
		GUI.Box(rc, GUIContent.none, style);
	}

	protected void OnGUI()
	{
		if( PhantomActive )
			return;
		
		if(!enabled) return;
		if(GameState.Instance.state != GameState.State.DESC) return;

		// GUI elements with a higher depth draw behind those with a lower one.
		GUI.depth = 50;
		
		BottomDialogBlueDefaultParams bdBlue = BottomDialogBlueDefaultParams.Instance;

		
		// While sliding, only the background is drawn, at the toggler's current rectangle, so no
		// buttons can be clicked mid-animation.
		if(_toggler != null && !_toggler.HasFinished())
		{
			if(bdBlue.interfaceAtlas != null)
				GUI.DrawTextureWithTexCoords( _toggler.GetCurRect(), bdBlue.interfaceAtlas, _descTexCoords );
			return;
		}
		if(_leaving) return;
		if(bdBlue.interfaceAtlas != null)
			GUI.DrawTextureWithTexCoords(_descArea, bdBlue.interfaceAtlas, _descTexCoords);
		
		if(GUI.Button(_descExitArea, GUIContent.none, GUIStyle.none))
		{
			Leave ();
		}
		
		GUI.Label(_descNameArea, outName, _nameStyle);
		
		GUI.Label(_descTextArea, outText, _descStyle);
		
		// Without the button texture, the name and text still appear, but the icon and buttons do
		// not.
		if(bdBlue.descButtons == null)
		{
			print ("DESC : buttons texture not set!");
			return;
		}
		
		if( _desc != null)
		{
			if(_desc.closeup != null)
			{
				GUI.DrawTextureWithTexCoords(_inspectArea, bdBlue.descButtons, _inspectTexCoords);
				GUI.Label(_inspectTextArea, _inspectText, _buttonStyle);
				if(GUI.Button(_inspectArea, GUIContent.none, GUIStyle.none))
				{
					if(_desc != null)
					{
						_desc.CloseUp();
					}
				}
			}
			if(_desc.inventoryIcon != null)
			{
				GUI.DrawTexture(_descIconArea, _desc.inventoryIcon);
			}
			// Pickup appears only if the action exists, should be done and has its conditions met;
			// clicking it applies the condition, then closes the panel.
			if(_desc.actionOnPickup != null && !_desc.actionOnPickup.ShouldNotBeDone() && _desc.actionOnPickup.ConditionsMet())
			{
				GUI.DrawTextureWithTexCoords(_takeArea, bdBlue.descButtons, _takeTexCoords);
				GUI.Label(_takeTextArea, _pickupText, _buttonStyle);
				if(GUI.Button(_takeArea, GUIContent.none, GUIStyle.none))
				{
					_desc.actionOnPickup.ApplyCondition();
					Leave();
				}
			}
		}
	}
	
	void Leave()
	{
		_leaving = true;
		if(_toggler != null)
		{
			_toggler.Start(false);
		}
	}
	
	void MoveToNextFrame()
	{
		_leaving = false;
		if(_desc)
		{
			_desc.MoveToNextFrame();
		}
	}

	public override bool EnableElement(bool bEnable)
	{
		// Sounds and the slide-in run only when the base class accepts the change; the close sound
		// plays only if the game is still in DESC.
		bool shouldDo = base.EnableElement(bEnable);
		if( shouldDo )
		{
			if(bEnable)
			{
				_toggler.Start(true);
				SoundManager.Instance.PlayOneShot(SoundCfg.Instance.inventoryOpen);
			}
			else if(GameState.Instance.state == GameState.State.DESC)
			{
				SoundManager.Instance.PlayOneShot(SoundCfg.Instance.inventoryClose);
			}
		}
		return shouldDo;
	}
}
