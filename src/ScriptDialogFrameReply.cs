/*
 * A dialog frame that waits for the player to tap the screen and then moves to the next frame or
 * to an interrupt branch. OnGUI watches full-screen invisible buttons and pending skip requests,
 * and gives each child the chance to consume a tap first. Only when no child is unfinished does it
 * set _moveNext. Update then runs MoveToNextFrame, or InterruptFrame if a child consumed the tap
 * and interrupts are configured. Both routines disable this frame, let the first qualifying entry
 * decide what happens to the active dialog, and then process every entry.
 */
using UnityEngine;

[AddComponentMenu("DialogScripts/Frame Reply Root")]
public class ScriptDialogFrameReply : ScriptDialogNextRootItem {
	/// <summary>
	/// Minimum gap in seconds between a tap a child consumed (stored in _prevTime) and the next tap
	/// that is accepted.
	/// </summary>
	private const float _dblClickTime = 0.3f;
	public ScriptNextDialogFrame[] interrupts;
	
	/// <summary>
	/// Shared by every frame: the screen is split into screenCount equal-width columns.
	/// ScriptDialogFrameSelect reuses these columns too.
	/// </summary>
	public static int screenCount = 1;
	public static Rect[] screenButtons;
	
	private float _prevTime;
	private bool _moveNext = false;
	private bool _interrupt = false;

	protected override void Awake() {
		base.Awake();
		
		// The array is static and is built only once, so changing screenCount after the first
		// Awake has no effect; with 1 column on a 1920-wide screen it is a single 1920-pixel-wide,
		// full-height rect.
		if(screenButtons == null) {
			screenButtons = new Rect[screenCount];
			float w = (float)Screen.width / screenCount;
			for(int i = 0; i < screenCount; i++) {
				screenButtons[i].x = i * w;
				screenButtons[i].y = 0;
				screenButtons[i].width = w;
				screenButtons[i].height = Screen.height;
			}
		}
		// Interrupt entries are removed from _nexts so a normal advance never follows them; they
		// run only through InterruptFrame. Only the first matching occurrence of each entry is
		// removed.
		if(interrupts != null) {
			for(int i = 0; i < interrupts.Length; i++) {
				int idx = 0;
				while(idx < _nexts.Count && _nexts[idx] != interrupts[i]) { 
					idx++; 
				}
				if(idx < _nexts.Count) {
					_nexts.RemoveAt(idx);
				}
			}
		}
	}
	
	void OnEnable() {
		if(PhantomActive) return;
		
		// Resetting _prevTime to 0 lets the first tap pass the gap check, provided more than 0.3 s
		// of game time has passed.
		_prevTime = 0;
		_moveNext = false;
		_interrupt = false;
	}
				
	void OnGUI() {
		if(PhantomActive) return;
		
		if(!CheckState()) {
			return;
		}
		
		// Taps are ignored until _efFinished is set.
		if(!_efFinished) return;
		
		bool canClick = true;
		bool clicked = false;
		GUI.depth = 100;
		for(int i = 0; i < screenCount && !clicked; i++) {
			// A pending skip request counts as a tap on the first column; it is consumed here, and
			// its wait fields are cleared.
			if(GUI.Button(screenButtons[i], GUIContent.none, GUIStyle.none) || ScriptDialogSkipParams.Instance.skipRequired) {
				if(ScriptDialogSkipParams.Instance.skipRequired) {
					ScriptDialogSkipParams.Instance.skipRequired = false;
					ScriptDialogSkipParams.Instance.needWaiting = false;
					ScriptDialogSkipParams.Instance.timeToWait = 0f;
				}
				
				clicked = true;
				
				if(Time.time - _prevTime > _dblClickTime) {
					// A child that is still running blocks the advance. A child that wants a
					// screen click gets it first, and if that child handles the click, this tap
					// ends here with _prevTime updated.
					for(int j = 0; j < _children.Count && canClick; j++) {
						if(_children[j]) {
							if(!_children[j].Finished()) {
								canClick = false;
							}
							if(_children[j].NeedScreenClick()) {
								                            	    if(_children[j].HandleScreenClick()) {
                                   	    	    	            	    	// When interrupts are configured, a click handled by
                                   	    	    	            	    	// a child arms the interrupt path that Update takes
                                   	    	    	            	    	// next.
                                   	    	    	            	    	if(interrupts != null && interrupts.Length > 0) {
	                                   	    	    	            	    	    _interrupt = true;
	                                   	    	    	            	    	}
							        	_prevTime = Time.time;
						        	    return;
								}
							}
						}
					}						
					// The tap advances the frame only when no child reported being unfinished.
					if(canClick) {
						_moveNext = true;
					}
				}
			}
		}
	}
			
	protected override void Update() {
		if(PhantomActive) return;
		
		base.Update();
		
		// ConditionsSet is called before MoveToNextFrame, so whatever it changes is already in
		// place when the next entries check their conditions.
		if(_moveNext) {
        	    ConditionsSet();
		    MoveToNextFrame();
		}
		if(_interrupt) {
		    InterruptFrame();
		}
	}
	
	/// <summary>
	/// Works like MoveToNextFrame, but chooses among interrupts instead of _nexts and skips null
	/// entries.
	/// </summary>
	private void InterruptFrame() {
	    EnableElement(false);

	    int next = 0;
	    bool go = true;
	    for(int i = 0; i < interrupts.Length && go; i++) {
	        if(interrupts[i] != null && interrupts[i].ConditionsMet()) {
	            if(interrupts[i].HasNextFrame()) {
	                next = 1;
	            } else if(interrupts[i].HasNextNotFrame()) {
	                next = 2;
	            }
	            go = false;
	        }
	    }
	    
	    // With 0 the active dialog is disabled normally, with 2 it is closed along with its
	    // parents and without the slide-out, and with 1 it stays open for the next frame.
	    _hold = GameState.GetActiveDialog();
	    if(_hold != null) {
	        if(next == 0) {
	            _hold.EnableElement(false);
	        } else if(next == 2) {
	            _hold.DisableElementAndParents();
	        }
	    }
	    
	    for(int i = 0; i < interrupts.Length; i++) {		    
	        if(interrupts[i] != null) {
	            // Every non-null interrupt gets ProcessNext, not only the one that decided next.
	            next |= interrupts[i].ProcessNext(true);
	        }
	    }
	}
	
	public override void MoveToNextFrame() {
		EnableElement(false);
		
		// next is 0 when no entry qualifies or the winning entry leads nowhere, 1 when it leads to
		// another frame, and 2 when it leads to something other than a frame.
		int next = 0;
		bool go = true;
		for(int i = 0; i < _nexts.Count && go; i++) {
			if(_nexts[i].ConditionsMet()) {
				if(_nexts[i].HasNextFrame()) {
					next = 1;
				} else if(_nexts[i].HasNextNotFrame()) {
					next = 2;
				}
				go = false;
			}
		}
		
		// _hold is taken from GameState, so this acts on whichever dialog is active now; see
		// InterruptFrame for what 0, 1 and 2 do.
		_hold = GameState.GetActiveDialog();
		if(_hold != null) {
			if(next == 0) {
				_hold.EnableElement(false);
			} else if(next == 2) {
				_hold.DisableElementAndParents();
			}
		}

		for(int i = 0; i < _nexts.Count; i++) {			
			if(_nexts[i] != null) {
				// Every non-null entry is processed, not only the first one whose conditions are
				// met.
				next |= _nexts[i].ProcessNext(true);
			}
		}
	}
}
