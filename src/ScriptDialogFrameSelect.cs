/*
 * A dialog frame that shows the player's reply options once its text has finished. Awake collects
 * the ScriptDialogPlayerChoose children into _options, sorted with PlayerOptionComparer. On
 * enabling, CountAreas stacks the buttons of the options that are available at that moment, and
 * every option is hidden. Update later shows and numbers the qualifying options when there is more
 * than one. A tap on the shared screen columns, or a skip request, either advances the text or
 * picks the option directly when exactly one qualifies.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("DialogScripts/Frame Selection Root")]
public class ScriptDialogFrameSelect : ScriptDialogBaseRootItem {			
	/// <summary>
	/// When true, the area and element sizes come from ScriptDefaultReplyParams instead of the
	/// fields below; all of them are fractions of the screen size.
	/// </summary>
	public bool useDefaultReplyArea = true;
	public float Width = 0.25f;
	public float Height = 0.2f;
	public float X = 0.7f;
	public float Y = 0.05f;
	public float ElementHeight = 0.3f;
	public float ElementSpace = 0.05f;
	public Texture2D PlayerSelectionBasePlate;
	/// <summary>
	/// Pixel area computed by CountAreas each time the frame is enabled.
	/// </summary>
	private Rect PlayerSelectionArea;
	
	private ScriptDialogPlayerChoose[] _options;
	private List<int> _active;

	protected override void Awake() {
		base.Awake();
		
		_active = new List<int>();
		
		// Two passes over the children: the first counts them to size the array, the second fills
		// it.
		int j = 0;
		for(int i = 0; i < _children.Count; i++) {
			if(_children[i] != null && _children[i].GetComponent<ScriptDialogPlayerChoose>() != null) {
				j++;
			}
		}
		_options = new ScriptDialogPlayerChoose[j];
		j = 0;
		for(int i = 0; i < _children.Count; i++) {
			if(_children[i] != null && _children[i].GetComponent<ScriptDialogPlayerChoose>() != null) {
				_options[j++] = _children[i].GetComponent<ScriptDialogPlayerChoose>();
			}
		}
		PlayerOptionComparer comparer = new PlayerOptionComparer();
		// The sort order sets both the vertical layout order and the numbers given by SetNumber.
		System.Array.Sort(_options, comparer);
	}
	
	public override bool EnableElement(bool bEnable) {
		// This local hides the enabled property and holds the result from the base class.
		bool enabled = base.EnableElement(bEnable);
		if(enabled && bEnable) {
			_active.Clear();
			CountAreas();
			
			// Every option starts hidden; Update shows them once the text has finished.
			for(int i = 0; i < _options.Length; i++) {
		            _options[i].enabled = false;
			}
		}
		
		return enabled;
	}

	protected override void Update() {
		if(PhantomActive) return;
		
		base.Update();
		
		if(_text != null && _text.Finished()) {
			_active.Clear();
			
			// Options that are already enabled are skipped, so once options have been shown,
			// _active holds only the ones still hidden.
			for(int i = 0; i < _options.Length; i++) {
			    if(!_options[i].enabled && _options[i].ConditionsMet()) {
					_active.Add(i);
				}
			}
			
			// A single qualifying option is never shown; it stays hidden and is picked by the next
			// tap or skip. E.g. with three options of which two meet their conditions, both are
			// shown and numbered 1 and 2.
			if(_active.Count > 1) {
				for(int i = 0; i < _active.Count; i++) {
					_options[_active[i]].enabled = true;
					_options[_active[i]].SetNumber(i + 1);
				}
			}
		}
		
		// A skip request acts like a tap: it either advances text that wants a click or picks the
		// lone qualifying option.
		if(ScriptDialogSkipParams.Instance.skipRequired) {
		    if(_text != null && _text.NeedScreenClick()) {
			_text.HandleScreenClick();
		    } else if(_text != null && !_text.NeedScreenClick() && _active.Count == 1) {
			_options[_active[0]].GoOn();	    	
		    }
		}
	}
	
	void OnGUI() {
		if(PhantomActive) return;
		
		// Uses the columns built in ScriptDialogFrameReply.Awake, so a reply frame must have run
		// its Awake before this draws.
		GUI.depth = 100;
		for(int i = 0; i < ScriptDialogFrameReply.screenCount; i++) {
			if(GUI.Button(ScriptDialogFrameReply.screenButtons[i], GUIContent.none, GUIStyle.none)) {
				if(_text != null && _text.NeedScreenClick()) {
					_text.HandleScreenClick();
				} else if(_text != null && !_text.NeedScreenClick() && _active.Count == 1) {
					_options[_active[0]].GoOn();
				}
			}
		}
	}
	
	/// <summary>
	/// The element height and gap are fractions of the area height, and button k sits at y +
	/// k*h*(elH+elSp); e.g. an area 144 pixels tall with 0.3 and 0.05 gives 43.2-pixel buttons
	/// placed every 50.4 pixels.
	/// </summary>
	private void CountAreas() {
		if(useDefaultReplyArea) {
			PlayerSelectionArea.x = Screen.width * ScriptDefaultReplyParams.Instance.defaultReplyX;
			PlayerSelectionArea.y = Screen.height * ScriptDefaultReplyParams.Instance.defaultReplyY;
			PlayerSelectionArea.width = Screen.width * ScriptDefaultReplyParams.Instance.defaultReplyWidth;
			PlayerSelectionArea.height = Screen.height * ScriptDefaultReplyParams.Instance.defaultReplyHeight;
		} else {
			PlayerSelectionArea.x = Screen.width * X;
			PlayerSelectionArea.y = Screen.height * Y;
			PlayerSelectionArea.width = Screen.width * Width;
			PlayerSelectionArea.height = Screen.height * Height;
		}
			float w = PlayerSelectionArea.width;
			float h = PlayerSelectionArea.height;
		float elH = useDefaultReplyArea ? ScriptDefaultReplyParams.Instance.defaultElementHeight : ElementHeight;
		float elSp = useDefaultReplyArea ? ScriptDefaultReplyParams.Instance.defaultElementSpace : ElementSpace;
			
			int k = 0;
			for(int j = 0; j < _options.Length; j++) {
				// Options whose conditions fail get no slot, so the rest close up without gaps;
				// conditions are read only when this runs.
				if(!_options[j].ConditionsMet()) {
					continue;
				}
				
				    _options[j].ChooseButtArea.y = PlayerSelectionArea.y + k * h * (elH + elSp);				   
				    _options[j].ChooseButtArea.width = w;
				    _options[j].ChooseButtArea.height = elH * h;
				    _options[j].ChooseButtArea.x = PlayerSelectionArea.x;
				    _options[j].UpdateTextArea();
				    k++;
			}
	}
	
	/// <summary>
	/// Closes the dialog stored in _hold, if there is one.
	/// </summary>
	public void StopDialog() {
		if(_hold) {
			_hold.EnableElement(false);
		}
	}
}
