/*
 * Draws and drives an animated in-game menu with Unity's immediate-mode GUI, offering save, load
 * and quit over numbered save slots. Update advances a state machine held in _menuAnimState: a
 * frame-by-frame texture expansion, a quarter-turn rotation, the spinning-wheel maximized view,
 * then the same steps in reverse. OnGUI draws whatever that state shows and turns clicks into
 * state changes. A second state, _menuState, picks which buttons the maximized view shows and
 * which MessageBox answer Update waits for. Opening stores the current GameState and switches to
 * CUTSCENE, and fully minimizing restores it; slot indices start at 0, SaveManager gets index+1,
 * and index 0 is shown as the auto save.
 */
using UnityEngine;
using System.Collections;

public class InGameMenu : MonoBehaviour {

	/// <summary>
	/// Normal opening order is MINIMIZED, MAXIMIZING_STAGE1, MAXIMIZING_STAGE2, MAXIMIZED, and
	/// closing is MINIMIZING_STAGE1, MINIMIZING_STAGE2, MINIMIZED; HIDDEN is entered from MINIMIZED
	/// when the game leaves NEUTRAL.
	/// </summary>
	public enum InGameMenuAnimState:int {MINIMIZED=0, MAXIMIZED, MAXIMIZING_STAGE1, MAXIMIZING_STAGE2, MINIMIZING_STAGE1, MINIMIZING_STAGE2, HIDDEN};
	private InGameMenuAnimState _menuAnimState = InGameMenuAnimState.MINIMIZED;

	/// <summary>
	/// NEUTRAL and QUIT show the main buttons, SAVE and LOAD show slot lists; each value also
	/// selects what Update does with a MessageBox answer.
	/// </summary>
	public enum InGameMenuState:int {SAVE=0, LOAD, QUIT, NEUTRAL};
	private InGameMenuState _menuState;

	/// <summary>
	/// Expansion frames: index 0 is what the minimized menu shows, and the last index is where
	/// expansion stops before the rotation starts.
	/// </summary>
	public Texture2D[] animationMenuMinMax;
	public Texture2D menuMax;
	public Texture2D menuRotatable;
	public Texture2D menuGround;
	public Texture2D menuLargeWheel;
	public Texture2D menuAverageWheel;
	public Texture2D menuSmallWheel;
	public Texture2D menuLargeWheelFlare;
	public Texture2D menuAverageWheelFlare;
	public Texture2D menuSmallWheelFlare;
	public Texture2D menuFade;

	private int currentAnimationIndex = 0;
	/// <summary>
	/// Seconds per expansion frame, so the flip-book advances about 33 frames per second.
	/// </summary>
	private const float timeDelayFrame = 0.03f;

	/// <summary>
	/// Time gathered since the last frame step; it is reset to 0 on every step, so any remainder is
	/// dropped.
	/// </summary>
	private float t;
	/// <summary>
	/// Runs between -90 (folded) and 0 (open) degrees; at 180 degrees per second each rotation
	/// stage takes half a second.
	/// </summary>
	private float menuRotationAngle;
	private const float anglePerSecMenu = 180f;

	private float largeWheelRA;
	private float averageWheelRA;
	private float smallWheelRA;
	/// <summary>
	/// Fade-in alpha for the buttons and fade overlay, raised from 0 to 1 over 1.5 seconds while
	/// maximized.
	/// </summary>
	private float curAlpha;
	private const float aPSSmallWheel = 180f;
	private const float aPSAverageWheel = 135f;
	private const float aPSLargeWheel = 90f;
	private Vector2 menuPivotPoint;
	private Vector2 largeWheelPP;
	private Vector2 averageWheelPP;
	private Vector2 smallWheelPP;

	private Rect _inGameMenuArea;
	private Rect _groundArea;
	private Rect _maxButtonArea;
	private Rect _minButtonArea;
	private Rect _largeWheelArea;
	private Rect _averageWheelArea;
	private Rect _smallWheelArea;
	private Rect _horizontalScrollbarArea;
	/// <summary>
	/// Sized SLOT_COUNT+1 but filled and indexed up to BUTTON_COUNT-1, so the two constants must
	/// keep SLOT_COUNT+1 equal to BUTTON_COUNT.
	/// </summary>
	private Rect[] _menuLabelArea;
	private Rect[] _menuLabelShadowArea;

	const int SLOT_COUNT = 3;
	const int BUTTON_COUNT = 4;
	/// <summary>
	/// Written by Update from the mouse and read by displayButton in OnGUI to draw a pressed label.
	/// </summary>
	private bool[] _buttonDown;
	private bool[] _buttonHover;
	/// <summary>
	/// Indexed by slot index, so _hasSave[i] describes SaveManager slot i+1.
	/// </summary>
	private bool[] _hasSave;
	private Color _clr = new Color(1,1,1,1);

	private GUIStyle _labelStyle;
	private GUIStyle _labelShadowStyle;
	private GUIStyle _horizontalScrollbarStyle;

	/// <summary>
	/// Fallback labels until Start replaces them with the TextManager strings for the same keys.
	/// </summary>
	private string 
		_saveText = "SaveGame",
		_loadText = "LoadGame",
		_quitGameText = "QuitGame",
		_slotText = "Slot",
		_episodeText = "Episode",
		_backText = "Back",
		_warningText = "Warning",
		_attentionText = "Attention",
		_overwriteText = "Overwrite",
		_quitText = "QuitFromMenu",
		_emptySlotText = "EmptySlot",
		_autoText = "Auto",
		_invalidSlotText = "InvalidSlot";

	void Awake () {
		_buttonDown = new bool[BUTTON_COUNT];
		_buttonHover = new bool[BUTTON_COUNT];
		_hasSave = new bool[SLOT_COUNT];
		for (int i=0; i < BUTTON_COUNT; i++)
		{
			_buttonDown[i] = false;
			_buttonHover[i] = false;
		}
		for (int j=0; j < SLOT_COUNT; j++)
		{
			// Slot numbers passed to SaveManager start at 1, hence j+1.
			_hasSave[j] = SaveManager.PlayerHasSave(j+1);
		}

		// The label arrays must exist before CalculateAreas fills them.
		_menuLabelArea = new Rect[SLOT_COUNT + 1];
		_menuLabelShadowArea = new Rect[SLOT_COUNT + 1];

		curAlpha = 0;

		CalculateAreas();
		
		#region Initialize and update the GUI style

		SetGUIStyles();

		#endregion
	}

	private void CalculateAreas()
	{
		#region initial calculations for menu's positions and sizes
		// The menu square is the smaller of 1.8618182 times the screen height and 1.5003663 times
		// the width; at 1920x1080 that is min(2010.8, 2880.7), so about 2010.8 pixels, larger than
		// the screen, with y = 1080 - 0.75*2010.8, about -428, leaving only its lower part on
		// screen.
		_inGameMenuArea.width = 
			(1.8618182f * Screen.height) > (1.5003663f * Screen.width) ?
			(1.5003663f * Screen.width) : (1.8618182f * Screen.height);

		_inGameMenuArea.height = _inGameMenuArea.width; // square
		_inGameMenuArea.x = -0.041503906f*_inGameMenuArea.width; // x1 of the inGameMenu for padding
		_inGameMenuArea.y = Screen.height-0.75f*_inGameMenuArea.width; // x1 of the inGameMenu for padding


		_maxButtonArea.width = 0.12695312f * _inGameMenuArea.width;
		_maxButtonArea.height = 0.043945312f * _inGameMenuArea.height; // aspect ratio should be maintained
		_maxButtonArea.x = (0.041503906f*_inGameMenuArea.width) + _inGameMenuArea.x;
		_maxButtonArea.y = (Screen.height) - _maxButtonArea.height; // y1 for padding from bottom of the screen
		
		_minButtonArea.width = 0.09765625f * _inGameMenuArea.width; // aspect ratio should be maintained
		_minButtonArea.height = 0.09765625f * _inGameMenuArea.height;
		_minButtonArea.x = 0.6542969f*_inGameMenuArea.width + _inGameMenuArea.x;
		_minButtonArea.y = 0.23925781f*_inGameMenuArea.height+_inGameMenuArea.y;

		_groundArea.width = 0.25f * _inGameMenuArea.width; // aspect ratio should be maintained
		_groundArea.height = _groundArea.width; // square aspect ratio
		_groundArea.x = 0.37695312f*_inGameMenuArea.width + _inGameMenuArea.x;
		_groundArea.y = 0.63134766f*_inGameMenuArea.height + _inGameMenuArea.y;
		
		_largeWheelArea.width = 0.095214844f * _inGameMenuArea.width; // aspect ratio should be maintained
		_largeWheelArea.height = _largeWheelArea.width; // square aspect ratio
		_largeWheelArea.x = 0.46875f*_inGameMenuArea.width+_inGameMenuArea.x - .5f*_largeWheelArea.width; // x1 of the inGameMenu for padding
		_largeWheelArea.y = 0.66308594f*_inGameMenuArea.height+_inGameMenuArea.y - .5f*_largeWheelArea.height; // x1 of the inGameMenu for padding

		_averageWheelArea.width = 0.0703125f * _inGameMenuArea.width; // aspect ratio should be maintained
		_averageWheelArea.height = _averageWheelArea.width; // square aspect ratio
		_averageWheelArea.x = 0.46875f*_inGameMenuArea.width+_inGameMenuArea.x - .5f*_averageWheelArea.width; // x1 of the inGameMenu for padding
		_averageWheelArea.y = 0.5932617f*_inGameMenuArea.height+_inGameMenuArea.y - .5f*_averageWheelArea.height; // x1 of the inGameMenu for padding

		_smallWheelArea.width = 0.04296875f * _inGameMenuArea.width; // aspect ratio should be maintained
		_smallWheelArea.height = _smallWheelArea.width; // square aspect ratio
		_smallWheelArea.x = 0.46875f*_inGameMenuArea.width+_inGameMenuArea.x - .5f*_smallWheelArea.width; // x1 of the inGameMenu for padding
		_smallWheelArea.y = 0.71777344f*_inGameMenuArea.height+_inGameMenuArea.y - .5f*_smallWheelArea.height; // x1 of the inGameMenu for padding

		// Pivot for the quarter-turn of menuRotatable; the wheel pivots below are each wheel
		// rect's centre, so they turn in place.
		menuPivotPoint = new Vector2 (0.4883f*_inGameMenuArea.width+_inGameMenuArea.x, 0.7324f*_inGameMenuArea.height+_inGameMenuArea.y);
		largeWheelPP = new Vector2 (_largeWheelArea.x+0.5f*_largeWheelArea.width, _largeWheelArea.y+0.5f*_largeWheelArea.height);
		averageWheelPP = new Vector2 (_averageWheelArea.x+0.5f*_averageWheelArea.width, _averageWheelArea.y+0.5f*_averageWheelArea.height);
		smallWheelPP = new Vector2 (_smallWheelArea.x+0.5f*_smallWheelArea.width, _smallWheelArea.y+0.5f*_smallWheelArea.height);

		// Each label rect is one fifth of the 0.34179688-high column, leaving one fifth for the
		// spacing terms below.
		float menuLabelAreDividedBy = 5.0f; // Rect height will be one fif of specified proportions

		for (int i=0; i<BUTTON_COUNT; i++)
		{
			_menuLabelArea[i].width = (.15136719f)*_inGameMenuArea.width;
			_menuLabelArea[i].height = (.34179688f)*_inGameMenuArea.height/menuLabelAreDividedBy;
			_menuLabelArea[i].x = (.5078125f)*_inGameMenuArea.width+_inGameMenuArea.x;
			
			// With 5 parts and 4 buttons the spacing term reduces to 0.125h + 1.25h*i, and the
			// first two buttons get another 0.5h, so the tops sit 0.625h, 1.875h, 2.625h and
			// 3.875h below the column top, where h is a label height.
			if (i<(BUTTON_COUNT/2))
			{
				_menuLabelArea[i].y = 0.5f*_menuLabelArea[i].height + (.32714844f)*_inGameMenuArea.height+_inGameMenuArea.y
					+ ( 0.5f*((menuLabelAreDividedBy-BUTTON_COUNT)*_menuLabelArea[i].height/BUTTON_COUNT + (menuLabelAreDividedBy-BUTTON_COUNT)*_menuLabelArea[i].height*i/2 + 2*_menuLabelArea[i].height*i) ); // x1 of the inGameMenu for padding
			}
			else
			{
				_menuLabelArea[i].y = (.32714844f)*_inGameMenuArea.height+_inGameMenuArea.y + (0.5f*((menuLabelAreDividedBy-BUTTON_COUNT)*_menuLabelArea[i].height/BUTTON_COUNT + (menuLabelAreDividedBy-BUTTON_COUNT)*_menuLabelArea[i].height*i/2 + 2*_menuLabelArea[i].height*i) ); // x1 of the inGameMenu for padding
			}
			
			_menuLabelShadowArea[i].width = (.15136719f)*_inGameMenuArea.width;
			_menuLabelShadowArea[i].height = (.34179688f)*_inGameMenuArea.height/menuLabelAreDividedBy;
			_menuLabelShadowArea[i].x = (.5078125f)*_inGameMenuArea.width+_inGameMenuArea.x;
			// The shadow rect is the label rect moved down by a tenth of its height; displayButton
			// also uses it as the pressed position.
			_menuLabelShadowArea[i].y = _menuLabelArea[i].y+0.1f*_menuLabelArea[i].height; // x1 of the inGameMenu for padding
		}

		// Slot selection storage
		_horizontalScrollbarArea.width = (.15136719f)*_inGameMenuArea.width;
		_horizontalScrollbarArea.height = 0.2f*(.34179688f)*_inGameMenuArea.height/menuLabelAreDividedBy;
		_horizontalScrollbarArea.x = (.5078125f)*_inGameMenuArea.width+_inGameMenuArea.x;
		// Its bottom lines up with the bottom of label SLOT_COUNT-1, because its height (one fifth
		// of a label) is taken off a full label height.
		_horizontalScrollbarArea.y = _menuLabelArea[SLOT_COUNT-1].y + ((.34179688f)*_inGameMenuArea.height/menuLabelAreDividedBy - _horizontalScrollbarArea.height); // x1 of the inGameMenu for padding

		#endregion
	}

	private void SetGUIStyles()
	{
		// Copies the shared dialog skin's label style so the changes below stay on this menu's
		// copy.
		_labelStyle = new GUIStyle(BottomDialogBlueDefaultParams.Instance.skin.label);
		_labelStyle.alignment = TextAnchor.MiddleCenter;
		_labelStyle.font = BottomDialogBlueDefaultParams.Instance.defaultHeaderFont;
		
		_labelStyle.normal.textColor = new Color(0.27450982f, 0.50980395f, 0.6666667f);

		// The shadow style is a copy of the label style with only the text colour changed to
		// black.
		_labelShadowStyle = new GUIStyle(_labelStyle);
		_labelShadowStyle.normal.textColor = new Color(0,0,0);
	}

	void Start()
	{
		// Localized texts are fetched in Start, after Awake has run.
		GetLocaleLabelTexts();
	}

	void GetLocaleLabelTexts()
	{
		_saveText = TextManager.Instance.GetInterfaceText("SaveGame");
		_loadText = TextManager.Instance.GetInterfaceText("LoadGame");
		_quitGameText = TextManager.Instance.GetInterfaceText("QuitGame");
		_backText = TextManager.Instance.GetInterfaceText("Back");
		_slotText = TextManager.Instance.GetInterfaceText("Slot");
		_autoText = TextManager.Instance.GetInterfaceText("Auto");
		_episodeText = TextManager.Instance.GetInterfaceText("Episode");
		_warningText = TextManager.Instance.GetInterfaceText("Warning");
		_attentionText = TextManager.Instance.GetInterfaceText("Attention");
		_overwriteText = TextManager.Instance.GetInterfaceText("Overwrite");
		_quitText = TextManager.Instance.GetInterfaceText("QuitFromMenu");
		_emptySlotText = TextManager.Instance.GetInterfaceText("EmptySlot");
		_invalidSlotText = TextManager.Instance.GetInterfaceText("InvalidSlot");
	}

	/// <summary>
	/// Reloads which slots hold a save; called when the save or load list is opened so its labels
	/// match current saves.
	/// </summary>
	private void CheckSaves()
	{
		for (int i=0; i < SLOT_COUNT; i++)
		{
			_hasSave[i] = SaveManager.PlayerHasSave(i+1);
		}
	}

	/// <summary>
	/// Set only by the maximize button in OnGUI.
	/// </summary>
	private GameState.State currentGameState; //whichever the game state was when the menu was initiated, we'll be switching back after restoring the minimized menu

	void Update () 
	{
		// Brings a hidden menu back once play is NEUTRAL again and the current background exists
		// and allows the interface; styles are rebuilt on the way.
		if (GameState.Instance.state == GameState.State.NEUTRAL 
		    && _menuAnimState == InGameMenuAnimState.HIDDEN 
		    && GameState.GetCurBG() != null 
		    && GameState.GetCurBG().disablesInterface == false)
		{
			SetGUIStyles();
			_menuAnimState = InGameMenuAnimState.MINIMIZED;
		}
		else if (_menuAnimState != InGameMenuAnimState.HIDDEN)
		{
			switch (_menuAnimState)
			{
				case InGameMenuAnimState.MAXIMIZING_STAGE1:
					t += Time.deltaTime;
			
					// Update the current animation texture for the menu expansion animation
					if (t >= timeDelayFrame)
					{
						// Several frames may pass in one slow update; with t = 0.07 the index
						// moves round(2.33) = 2 frames.
						currentAnimationIndex += Mathf.RoundToInt(t/timeDelayFrame); // Deal with multiple frames at a time issue
						t = 0;
				
						// The index is clamped to the last frame so OnGUI never indexes past the
						// array, and the rotation stage starts folded at -90.
						if (currentAnimationIndex >= animationMenuMinMax.Length)
						{
							// We've reached the end of the animation
							currentAnimationIndex = animationMenuMinMax.Length-1; // zero-based
							menuRotationAngle = -90;
							_menuAnimState = InGameMenuAnimState.MAXIMIZING_STAGE2;
						}
					}
					break;
				case InGameMenuAnimState.MAXIMIZING_STAGE2:
					// now the square part
					menuRotationAngle += anglePerSecMenu * Time.deltaTime;
					if (menuRotationAngle >= 0)
					{
						// Wheels and fade restart from zero and the button state returns to
						// NEUTRAL each time the menu opens.
						menuRotationAngle = 0;
						largeWheelRA = 0;
						averageWheelRA = 0;
						smallWheelRA = 0;
						curAlpha = 0;
						_menuAnimState = InGameMenuAnimState.MAXIMIZED;
						_menuState = InGameMenuState.NEUTRAL;
					}
					break;
				case InGameMenuAnimState.MINIMIZING_STAGE1:
					menuRotationAngle -= anglePerSecMenu * Time.deltaTime;
					if (menuRotationAngle <= -90)
					{
						menuRotationAngle = -90;
						_menuAnimState = InGameMenuAnimState.MINIMIZING_STAGE2;
					}
					break;
				case InGameMenuAnimState.MINIMIZING_STAGE2:
					t += Time.deltaTime;
				
					// Update the current animation texture for the menu expansion animation
					if (t >= timeDelayFrame)
					{
						// Plays the expansion frames backwards from the last index left by
						// opening.
						currentAnimationIndex -= Mathf.RoundToInt(t/timeDelayFrame); // Deal with multiple frames at a time issue
						t = 0;

						if (currentAnimationIndex <= 0)
						{
							// We've reached the end of the animation
							currentAnimationIndex = 0; // zero-based
							menuRotationAngle = -90;
							_menuAnimState = InGameMenuAnimState.MINIMIZED;

							// Gives back the state saved when the menu opened, which had been
							// CUTSCENE while the menu was open.
							GameState.SetState(currentGameState);
						}
					}
					break;
				case InGameMenuAnimState.MAXIMIZED:
					if((curAlpha <= 1f || curAlpha >= 0f))
					{
						curAlpha = Mathf.Min(1f, curAlpha + Time.deltaTime/1.5f);
					}
					
					// Wheels turn once per frame here and once more for each pressed button and in
					// SAVE or LOAD, so they spin faster while a button is held or a slot list is
					// open.
					spinTheWheel();

					
					
					// While a dialog is active, hover and press flags keep their last values.
					if(MessageBox.Instance.DialogResult != MessageBox.DialogResults.Active)
					{
						mousePos.x = Input.mousePosition.x;
						// Input.mousePosition counts y from the bottom, GUI rects from the top, so
						// y is flipped before Contains.
						mousePos.y = Screen.height - Input.mousePosition.y;
						for (int i=0; i < BUTTON_COUNT; i++)
						{
							_buttonHover[i] = _menuLabelArea[i].Contains(mousePos);
							if ( Input.GetButton("Fire1") && _buttonHover[i] )
							{
								spinTheWheel();
								_buttonDown[i] = true;
							}
							else
							{
								_buttonDown[i] = false;
							}
						}
					}
					
					switch (_menuState)
					{
						case InGameMenuState.QUIT:
							// Yes to the quit prompt switches to LOADING and loads the "core"
							// scene; No returns to the main buttons.
							if (MessageBox.Instance.DialogResult == MessageBox.DialogResults.Yes)
							{
								MessageBox.Instance.DialogResult = MessageBox.DialogResults.None;
								GameState.SetState(GameState.State.LOADING);

								Application.LoadLevel("core");
							}
							else if (MessageBox.Instance.DialogResult == MessageBox.DialogResults.No)
							{
								MessageBox.Instance.DialogResult = MessageBox.DialogResults.None;
								_menuState = InGameMenuState.NEUTRAL;
							}
							break;
						case InGameMenuState.SAVE:
							spinTheWheel();
							if (MessageBox.Instance.DialogResult == MessageBox.DialogResults.Yes)
							{
								MessageBox.Instance.DialogResult = MessageBox.DialogResults.None;
								// parameters[0] holds the slot index stored by chooseSaveSlot, so
								// +1 gives the SaveManager slot; a No answer leaves the slot list
								// open.
								SaveManager.Save(System.Convert.ToInt32(MessageBox.Instance.parameters[0])+1, false);
								_menuState = InGameMenuState.NEUTRAL;
							}
							break;
						case InGameMenuState.LOAD:
							spinTheWheel();
							break;
					}
					break;
				case InGameMenuAnimState.MINIMIZED:
					if (GameState.Instance.state != GameState.State.NEUTRAL)
					{
						_menuAnimState = InGameMenuAnimState.HIDDEN;
					}
					break;
			}
		}
		// Runs after the switch above, so any answer is seen by its handler first; unhandled
		// answers such as OK are cleared here so they cannot act later.
		if (MessageBox.Instance != null && MessageBox.Instance.DialogResult != MessageBox.DialogResults.None && MessageBox.Instance.DialogResult != MessageBox.DialogResults.Active)		{
			MessageBox.Instance.DialogResult = MessageBox.DialogResults.None;
		}
	}

	void OnGUI ()
	{
		switch (_menuAnimState)
		{
			case InGameMenuAnimState.MINIMIZED:
				// The maximize button has empty text and GUIStyle.none, so only the frame-0
				// texture shows where to click.
				GUI.DrawTexture(_inGameMenuArea,animationMenuMinMax[0],ScaleMode.ScaleToFit);
				if(GUI.Button(_maxButtonArea,"",GUIStyle.none))
				{
					// Storing the state before switching lets MINIMIZING_STAGE2 restore it; the
					// anim state moves on in the same step, so the MINIMIZED check in Update does
					// not hide the menu.
					currentGameState = GameState.Instance.state;
					GameState.SetState(GameState.State.CUTSCENE);
					// Start expansion animation after Time.deltaTime
					_menuAnimState = InGameMenuAnimState.MAXIMIZING_STAGE1;
				}
				break;
			case InGameMenuAnimState.MAXIMIZED:
				menuMaximized();
				break;
			case InGameMenuAnimState.MAXIMIZING_STAGE1:
			case InGameMenuAnimState.MINIMIZING_STAGE2:
				GUI.DrawTexture(_inGameMenuArea,animationMenuMinMax[currentAnimationIndex],ScaleMode.ScaleToFit);
				break;
			case InGameMenuAnimState.MAXIMIZING_STAGE2:
			case InGameMenuAnimState.MINIMIZING_STAGE1:
				// The ground is drawn before the rotation so it stays still while menuRotatable
				// turns around menuPivotPoint.
				GUI.DrawTexture(_groundArea,menuGround,ScaleMode.ScaleToFit);
				GUIUtility.RotateAroundPivot(menuRotationAngle, menuPivotPoint);
				GUI.DrawTexture(_inGameMenuArea,menuRotatable,ScaleMode.ScaleToFit);
				break;
		}
	}

	private void menuMaximized()
	{
		// Each wheel is rotated, drawn, then rotated back by the same angle so its flare and
		// everything after draw unrotated.
		GUIUtility.RotateAroundPivot(smallWheelRA, smallWheelPP);
		GUI.DrawTexture(_smallWheelArea,menuSmallWheel,ScaleMode.ScaleToFit);
		GUIUtility.RotateAroundPivot(-smallWheelRA, smallWheelPP);
		GUI.DrawTexture(_smallWheelArea,menuSmallWheelFlare,ScaleMode.ScaleToFit);
		
		GUIUtility.RotateAroundPivot(averageWheelRA, averageWheelPP);
		GUI.DrawTexture(_averageWheelArea,menuAverageWheel,ScaleMode.ScaleToFit);
		GUIUtility.RotateAroundPivot(-averageWheelRA, averageWheelPP);
		GUI.DrawTexture(_averageWheelArea,menuAverageWheelFlare,ScaleMode.ScaleToFit);
		
		// Draw order sets layering: small and average wheels sit under menuMax, the large wheel
		// above it.
		GUI.DrawTexture(_inGameMenuArea,menuMax,ScaleMode.ScaleToFit);
		
		GUIUtility.RotateAroundPivot(largeWheelRA, largeWheelPP);
		GUI.DrawTexture(_largeWheelArea,menuLargeWheel,ScaleMode.ScaleToFit);
		GUIUtility.RotateAroundPivot(-largeWheelRA, largeWheelPP);
		GUI.DrawTexture(_largeWheelArea,menuLargeWheelFlare,ScaleMode.ScaleToFit);
		
		// Alpha is applied after the wheels, so it affects the buttons, the fade overlay and the
		// minimize button drawn after it.
		if((curAlpha <= 1f && curAlpha >= 0f))
		{
			_clr.a = curAlpha;
			GUI.color = _clr;
		}

		menuButtons();
		
		
		GUI.DrawTexture(_inGameMenuArea,menuFade,ScaleMode.ScaleToFit);
		
		if(GUI.Button(_minButtonArea,"",GUIStyle.none))
		{
			_menuAnimState = InGameMenuAnimState.MINIMIZING_STAGE1;
		}
	}

	private void menuButtons()
	{
		switch (_menuState)
		{
			// QUIT keeps the main buttons drawn behind the confirmation box.
			case InGameMenuState.QUIT:
			case InGameMenuState.NEUTRAL:
				saveGame(0);
				loadGame(1);				
				volume(2);				
				quit(3);
				break;
			case InGameMenuState.SAVE:
				chooseSaveSlot();
				break;
			case InGameMenuState.LOAD:
				chooseLoadSlot();
				break;
		}
	}

	private void saveGame(byte buttonNumber)
	{
		displayButton(buttonNumber, _saveText, _labelStyle, _labelShadowStyle);				
		// The invisible button covers the same rect as the label, so clicking the text triggers
		// it.
		if(GUI.Button(_menuLabelArea[buttonNumber],GUIContent.none,GUIStyle.none))
		{
			CheckSaves();
			// Initiate the saving routine
			_menuState = InGameMenuState.SAVE;
		}
	}

	private void loadGame(byte buttonNumber)
	{
		displayButton(buttonNumber, _loadText, _labelStyle, _labelShadowStyle);				
		if(GUI.Button(_menuLabelArea[buttonNumber],GUIContent.none,GUIStyle.none))
		{
			CheckSaves();
			// Initiate the loading routine
			_menuState = InGameMenuState.LOAD;
		}
	}

	private void volume(byte buttonNumber)
	{
	}

	private void quit(byte buttonNumber)
	{
		displayButton(buttonNumber, _quitGameText, _labelStyle, _labelShadowStyle);				
		if(GUI.Button(_menuLabelArea[buttonNumber],GUIContent.none,GUIStyle.none))
		{
			// Update's QUIT case handles the answer to this box.
			MessageBox.Show(_attentionText, _quitText, MessageBox.MessageBoxButons.YesNo);
			_menuState = InGameMenuState.QUIT;
		}
	}

	private void chooseSaveSlot()
	{
		// Starts at 1, so slot index 0 (the auto save) is never offered for saving; slots 1 and 2
		// appear on buttons 0 and 1 and button 2 stays empty.
		for (byte i=1; i < SLOT_COUNT; i++ )
		{
			displayButton((byte)(i-1), getSlotText(i), _labelStyle, _labelShadowStyle);
			if(GUI.Button(_menuLabelArea[i-1],GUIContent.none,GUIStyle.none))
			{
				if (_hasSave[i])
				{
					// An occupied slot asks first and stores its index for Update, which saves on
					// Yes; an empty slot saves at once, e.g. index 2 saves to slot 3.
					MessageBox.Show(_attentionText, _overwriteText, MessageBox.MessageBoxButons.YesNo);
					MessageBox.Instance.parameters = new object[1];
					MessageBox.Instance.parameters[0] = i;
				}
				else
				{
					SaveManager.Save(i+1, false);
					_menuState = InGameMenuState.NEUTRAL;
				}
			}
		}
		
		displayButton(3, _backText, _labelStyle, _labelShadowStyle);			
		if(GUI.Button(_menuLabelArea[3],GUIContent.none,GUIStyle.none))
		{
			_menuState = InGameMenuState.NEUTRAL;
		}
	}

	private void chooseLoadSlot()
	{
		// Every slot is listed here, the auto save included, on buttons 0 to 2, with Back on
		// button 3.
		for (byte i=0; i < SLOT_COUNT; i++ )
		{
			displayButton(i, getSlotText(i), _labelStyle, _labelShadowStyle);				
			if(GUI.Button(_menuLabelArea[i],GUIContent.none,GUIStyle.none))
			{
				if (_hasSave[i])
				{
					// Loading goes through ContinueGame, which checks the episode first; the list
					// stays open meanwhile.
					StartCoroutine(ContinueGame(i+1));
				}
				else
				{
					MessageBox.Show(_warningText, _emptySlotText, MessageBox.MessageBoxButons.OK);
				}
			}
		}
		
		displayButton(3, _backText, _labelStyle, _labelShadowStyle);			
		if(GUI.Button(_menuLabelArea[3],GUIContent.none,GUIStyle.none))
		{
			_menuState = InGameMenuState.NEUTRAL;
		}
		
	}

	/// <summary>
	/// Occupied manual slots read "Episode N" plus the save time, the auto slot "Auto. " plus the
	/// first two characters of the episode text, and empty slots "Slot 1", "Slot 2", "Slot 3"; the
	/// auto form needs an episode text at least two characters long.
	/// </summary>
	private string getSlotText(byte slotNumber)
	{
		string outputString = string.Empty;

		if (_hasSave[slotNumber])
		{
			if (slotNumber != 0) // manual save
			{
				outputString = _episodeText+" "+SaveManager.GetEpisodeNumber(slotNumber+1)+"\n";
				outputString += SaveManager.GetSaveTime(slotNumber+1);
			}
			else // auto save
			{
				outputString = _autoText+". "+_episodeText.Substring(0, 2)+". "+SaveManager.GetEpisodeNumber(slotNumber+1)+"\n";
				outputString += SaveManager.GetSaveTime(slotNumber+1);
			}
		}
		else
		{
			outputString = _slotText+" "+(slotNumber+1).ToString();
		}

		return outputString;
	}

	private void displayButton(byte buttonNumber, string text, GUIStyle labelStyle, GUIStyle shadowStyle)
	{
		// The black shadow is always drawn first; when pressed the coloured text is drawn right on
		// the shadow rect, covering it and looking pushed down.
		GUI.Label(_menuLabelShadowArea[buttonNumber], text, shadowStyle);
		if(_buttonDown[buttonNumber])
		{
			GUI.Label(_menuLabelShadowArea[buttonNumber], text, labelStyle);
		}
		else
		{
			GUI.Label(_menuLabelArea[buttonNumber], text, labelStyle);
		}
	}

	private Vector2 mousePos;
	private void spinTheWheel()
	{
		// An angle at or past 360 is reduced by 360 instead of advancing, so it stays small; e.g.
		// 359 + 180*0.02 = 362.6 becomes 2.6 next call, with no advance that frame.
		if (smallWheelRA >= 360f)
		{smallWheelRA -= 360f;}
		else
		{	smallWheelRA+= aPSSmallWheel*Time.deltaTime;}
		
		if (averageWheelRA >= 360f)
		{averageWheelRA -= 360f;}
		else
		{	averageWheelRA+= aPSAverageWheel*Time.deltaTime;}
		
		if (largeWheelRA >= 360f)
		{largeWheelRA -= 360f;}
		else
		{	largeWheelRA+= aPSLargeWheel*Time.deltaTime;}
	}

	/// <summary>
	/// Has no yield that returns a value, so StartCoroutine runs it to the end straight away.
	/// </summary>
	private IEnumerator ContinueGame(int player)
	{
		int ep = SaveManager.GetEpisodeNumber(player);
		// Episodes beyond EpisodeLocker.LAST_EPISODE get a warning and nothing is loaded.
		if(ep > EpisodeLocker.LAST_EPISODE){
			MessageBox.Show(_warningText, _invalidSlotText, MessageBox.MessageBoxButons.OK);
			yield break;
		}

		// LOADING is set before the scene lookup so other state changes are held off during the
		// load.
		GameState.SetState(GameState.State.LOADING); // Disallow changing states

		try
		{
			SaveManager.SetCore(EpisodeLocker.bundles[EpisodeLocker.EpisodeNumber2BundleId(ep)].coreSceneName);
		}
		catch (System.Exception e)
		{
			Debug.Log(e);
			// If the lookup throws, the error is logged and the state returns to CUTSCENE, the
			// state held while the menu is open.
			GameState.SetState(GameState.State.CUTSCENE);
			yield break;
		}
		
		SaveManager.Load(player);
	}
	
	private static InGameMenu _inst;
	public static InGameMenu Instance
	{
		get
		{
			// The Unity object test also treats a destroyed component as missing and looks again;
			// it returns null when no MainCamera-tagged object or no InGameMenu on it is found.
			if(!_inst)
			{

				GameObject mainCam = GameObject.FindGameObjectWithTag("MainCamera");
				if(mainCam)
				{
					_inst = mainCam.GetComponent<InGameMenu>();
				}
			}
			
			return _inst;
		}
	}

}
