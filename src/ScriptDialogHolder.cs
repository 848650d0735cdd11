/*
 * The root of a dialog: it opens the first eligible starting frame, moves the game into a dialog
 * state and restores the earlier state when disabled. EnableElement refuses a single-time dialog
 * that has already run, and any state CheckState rejects. It then saves the old state, calls
 * SetState and registers itself as the active dialog. Update lets the bottom panel slide in
 * through an InterfaceToggler before StartDlg runs. On close the panel slides out before the
 * object is really disabled, unless an instant close was asked for. Texts come from customXMLName
 * through TextManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptDialogHolder : ScriptCondtionalEntityBase {
	/// <summary>
	/// Name of the text source passed to TextManager.
	/// </summary>
	public string customXMLName = string.Empty;
	public ScriptDialogBaseRootItem[] startingFrame;
	/// <summary>
	/// With singleTime set, the dialog can't be enabled again once a starting frame has opened.
	/// </summary>
	public bool singleTime;
    	public bool noDlgTexture = false;
	public bool silent = false;
	public bool subtitles = false;
	public Texture2D SubtitlesTexture;
	/// <summary>
	/// Full-screen rect, set only when subtitles is on.
	/// </summary>
	private Rect subTexureArea;
	
	private Rect _area;
	/// <summary>
	/// Atlas region of the panel in normalized coordinates: full width, and the lowest 0.136 of the
	/// texture height.
	/// </summary>
	private Rect _dlgTexCoords;	
	protected InterfaceToggler _dlgToggler;
	
	private Dictionary<string, string> _texts;
	private ScriptSceneController _bg; 
	
	private List<ScriptDialogBaseRootItem> _children;
	
	/// <summary>
	/// _started means a starting frame has opened at least once; _wasEnabled means the current run
	/// has got past StartDlg, and OnDisable needs it before restoring the state.
	/// </summary>
	protected bool _started;
	protected bool _wasEnabled;
	/// <summary>
	/// _closing is set while the panel slides out; _instaClose makes the next disable skip the
	/// slide.
	/// </summary>
	protected bool _closing = false;
	protected bool _instaClose = false;
	
	protected GameState.State _prevState;
	
	protected override void Awake() {
		base.Awake();
		
		_children = new List<ScriptDialogBaseRootItem>();
		// Only direct children are collected.
		for(int i = 0; i < gameObject.transform.childCount; i++) {
			Transform ch = gameObject.transform.GetChild(i);
			ScriptDialogBaseRootItem child = ch.gameObject.GetComponent<ScriptDialogBaseRootItem>();
			if(child != null) {
				_children.Add(child);
			}
		}
		
		// Walks up to the nearest ancestor tagged Background, or to the root if none has that tag,
		// and takes its ScriptSceneController.
		Transform par = transform;
		while(par != null && par.parent != null && !par.CompareTag("Background")) {
			par = par.parent;
		}
		if(par != null) {
			_bg = par.gameObject.GetComponent<ScriptSceneController>();
		}
		
		_wasEnabled = false;
		
		TextManager.PopulateTextDictionary(ref _texts, customXMLName, true, false);
		
		if(!noDlgTexture) {
			float screenW = Screen.width;
			float screenH = Screen.height;
		
			_dlgTexCoords.x = 0;
			_dlgTexCoords.y = 0;
			_dlgTexCoords.width = 1f;
			_dlgTexCoords.height = 0.136f;
		
			// The panel width keeps the aspect ratio of the atlas region, which is 1/0.136 ≈ 7.35;
			// e.g. a panel 108 pixels tall is about 794 pixels wide.
			float dlgProp = _dlgTexCoords.width / _dlgTexCoords.height;
			_area.height = BottomDialogBlueDefaultParams.Instance.defaultTextureHeight * screenH;
			_area.y = BottomDialogBlueDefaultParams.Instance.defaultTextureY * screenH;
			_area.x = BottomDialogBlueDefaultParams.Instance.defaultTextureX * screenW;
			_area.width = _area.height * dlgProp;		
			
			_dlgToggler = new InterfaceToggler(_area, BottomDialogBlueDefaultParams.Instance.interfaceToggleTime, InterfaceToggler.Direction.LEFT_TO_RIGHT);		
		}
		
		if(subtitles) {
			subTexureArea = new Rect(0, 0, Screen.width, Screen.height);
		}
	}		
	
	public override bool EnableElement(bool bEnable) {
		if(bEnable) {
			// Both checks happen before anything changes, so a refused start leaves the state and
			// the active dialog untouched.
			if(HasBeenRun()) {
				print(name + " : couldn't start because it's a single time dlg.");
				return false;
			}
			if(!CheckState()) {
				print(name + " : couldn't start because the state was " + GameState.Instance.state);
				return false;
			}
			
			if(base.EnableElement(bEnable)) {
				// _wasEnabled stays false until StartDlg runs, so UpdateDlg plays the opening
				// slide and then starts the frames.
				_wasEnabled = false;
				// The old state is saved before SetState so OnDisable can restore it.
				_prevState = GameState.Instance.state;
				SetState();
				GameState.SetActiveDialog(this);
				
				if(!noDlgTexture) {
					_closing = false;
					// A close still in progress from an earlier run is cancelled before this run
					// opens.
					if(_dlgToggler != null) {
						_dlgToggler.Stop();
					}
				}
				
				return true;
			} else {
				return false;
			}
		}
		return base.EnableElement(bEnable);			
	}
	
	/// <summary>
	/// Disabling with a panel is deferred: the slide-out starts, and UpdateDlg performs the real
	/// disable when it ends. The slide is skipped on an instant close, or when the dialog never
	/// started.
	/// </summary>
	protected override void EnableObject(bool bEnable) {
		if(bEnable) {
			base.EnableObject(true);
		} else {
			if(!noDlgTexture) {
				if(_instaClose) {
					base.EnableObject(false);
					_instaClose = false;
				} else {
					_closing = true;
					if((_dlgToggler != null) && _started) {
						_dlgToggler.Start(false);
					} else {
						base.EnableObject(false);
					}
				}
			} else {
				base.EnableObject(false);
			}
		}
	}
	
	/// <summary>
	/// Restores the saved state only if the dialog got past StartDlg, and only once; the active
	/// dialog is cleared only if it is still this one.
	/// </summary>
	public override void OnDisable() {
		if(_wasEnabled && GameState.Instance != null && !_onDisableWasAlreadyCalled) {
			_wasEnabled = false;
			GameState.SetState(_prevState);
			if(GameState.GetActiveDialog() == this) {
				GameState.SetActiveDialog(null);
			}
		}
		
		base.OnDisable(); 
	}
	
	/// <summary>
	/// Reply frames call this when the next step isn't a frame: it plays the end sound unless
	/// silent and closes without the slide-out.
	/// </summary>
	public virtual void DisableElementAndParents() {
		if(!silent) {
			SoundManager.Instance.PlayOneShot(SoundCfg.Instance.dialogEndSound);
		}
	    
	    if(!noDlgTexture) {
	        _instaClose = true;
	    }	
	    EnableElement(false);
	}
	
	/// <summary>
	/// A dialog may start from NEUTRAL, CLOSEUP or CUTSCENE; subclasses narrow this.
	/// </summary>
	protected virtual bool CheckState() {
		return GameState.Instance.state == GameState.State.NEUTRAL || GameState.Instance.state == GameState.State.CLOSEUP || GameState.Instance.state == GameState.State.CUTSCENE;
	}
	
	protected virtual void SetState() {
		GameState.SetState(GameState.State.DIALOG);
	}
	
	/// <summary>
	/// True only for a single-time dialog after a starting frame has opened.
	/// </summary>
	protected virtual bool HasBeenRun() {
		return _started && singleTime;
	}
	
	/// <summary>
	/// Lets subclasses run the base Update without UpdateDlg.
	/// </summary>
	protected void baseUpdate() {
		base.Update();
	}
	
	protected override void Update () {
		if(PhantomActive) return;
		
		base.Update ();
		
		UpdateDlg();		
	}
	
	protected virtual void UpdateDlg() {
		// Opening phase, which lasts until StartDlg sets _wasEnabled: the first call starts the
		// slide-in, later calls advance it, and StartDlg runs once the slide has finished.
		if(_efFinished && !_wasEnabled && !_closing) {
			if(!noDlgTexture && (_dlgToggler != null)) {			
				if(!_dlgToggler.HasStarted()) {
					_dlgToggler.Start(true);
				} else {
					_dlgToggler.Update();
				}
			
				if(_dlgToggler.HasFinished()) {
					StartDlg();
				}
			} else {
				StartDlg();
			}
		}

		// Closing phase: advances the outward slide and, once it finishes, calls base.EnableObject
		// directly, bypassing this class's deferring override.
		if(!noDlgTexture && _closing && (_dlgToggler != null) && !_dlgToggler.IsTowards()) {
			if(!_dlgToggler.HasFinished()) {
				_dlgToggler.Update();
			} else {
				_closing = false;
				base.EnableObject(false);
			}		
		}		
	}

	protected virtual void DrawDialogBox() {
		// While the toggler is moving, the panel is drawn at its current rect; once it has
		// finished, the panel is drawn in place, except while closing.
		if(_dlgToggler != null && !_dlgToggler.HasFinished()) {
			if(BottomDialogBlueDefaultParams.Instance.interfaceAtlas != null) {
				GUI.DrawTextureWithTexCoords(_dlgToggler.GetCurRect(), BottomDialogBlueDefaultParams.Instance.interfaceAtlas, _dlgTexCoords);
			}
		} else if(BottomDialogBlueDefaultParams.Instance.interfaceAtlas != null && !_closing){
			GUI.DrawTextureWithTexCoords(_area, BottomDialogBlueDefaultParams.Instance.interfaceAtlas, _dlgTexCoords);
		}
	}
	
	protected virtual void OnGUI() {	
		if(PhantomActive) return;
		
		// A lower GUI.depth draws on top, so while a fade is active the panel moves up to depth
		// 40.
		if(FadeInOut._activeFade == null) {
			GUI.depth = 100;
		} else {
			GUI.depth = 40;
		}
		
		if(!noDlgTexture) {
			DrawDialogBox();		    
		} else {
			if(subtitles) {
				if(SubtitlesTexture != null && !_closing) {
					GUI.DrawTexture(subTexureArea, SubtitlesTexture);
				}
			}
		}
	}
	
	protected virtual void StartDlg() {
		if(startingFrame != null) {
			// Opens the first starting frame whose conditions pass and whose EnableElement
			// succeeds; later frames are tried only while earlier ones refuse.
			for(int i = 0; i < startingFrame.Length && !_wasEnabled; i++) {
				if(startingFrame[i] != null && startingFrame[i].ConditionsMet()) {
					if(startingFrame[i].EnableElement(true)) {
						_started = true;
						_wasEnabled = true;
					}
				}
			}
		}
		
		// When no starting frame opened, the dialog closes at once.
		if(!_wasEnabled) {
			_wasEnabled = true; // so that OnDisable restores the state EnableElement set
			EnableElement(false);
		}
	}
	
	public string GetText(string id) {
		// The dictionary is populated again before each lookup; a missing ID returns the ID
		// itself, e.g. GetText("x") returns "x".
		TextManager.PopulateTextDictionary(ref _texts, customXMLName, false, false);
		return _texts.ContainsKey(id) ? _texts[id] : id;
	}
	
	public ScriptSceneController GetBG() {
		return _bg;
	}
	
	public bool WasEnabled() {
		return _wasEnabled;
	}
}
