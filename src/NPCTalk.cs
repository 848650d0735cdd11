/*
 * Shows a clickable helper avatar in the bottom-right corner of the screen and starts one of that
 * helper's dialogs when it is tapped. EnableElement picks the first NPC entry that has no
 * condition or whose condition passes. OnGUI then draws that entry's avatar and, on a tap, enables
 * the first of its dialogs whose conditions are met. Instance finds or adds the component on the
 * main camera object.
 */
using UnityEngine;

[System.Serializable]
public class HelpingNPC {
	public Texture2D avatar;
	public ScriptConditionCheck condition;
	public ScriptDialogHolder[] dialogs;
}

public class NPCHelper : Switchable {
	public HelpingNPC[] npcs;
	
	private int _curNpc;
	private Rect _npcArea;
	private static NPCHelper _inst;
	
	/// <summary>
	/// The area is a square with a side of 16% of the screen width, anchored at the bottom-right;
	/// e.g. a 1280x720 screen gives a 204.8-pixel square at x 1075.2, y 515.2.
	/// </summary>
	private void Awake() {
		_npcArea.width = 0.16f * Screen.width;
		_npcArea.height = _npcArea.width;
		_npcArea.x = Screen.width - _npcArea.width;
		_npcArea.y = Screen.height - _npcArea.height;
	}
	
	/// <summary>
	/// Returns null when there is no main camera; otherwise it reuses the component on the camera
	/// or adds one there.
	/// </summary>
	public static NPCHelper Instance {
		get {
			if(!_inst) {
				if(Camera.main == null) {
					return null;
				}
				_inst = Camera.main.GetComponent<NPCHelper>();
				if(!_inst) {
					_inst = Camera.main.gameObject.AddComponent<NPCHelper>();
				}
			}
			return _inst;
		}
	}
	
	public override bool EnableElement(bool bEnable) {
		enabled = bEnable;
		if(bEnable) {
			bool found = false;
			// -1 means no entry qualified, and OnGUI then draws nothing.
			_curNpc = -1;
			for(int i = 0; i < npcs.Length && !found; i++) {
				found = npcs[i] != null && (npcs[i].condition == null || npcs[i].condition.Check());
				if(found) {
					_curNpc = i;
				}
			}
		}
		// Reports success in every case, for enabling and for disabling.
		return true;
	}
	
	private void OnGUI() {
		if(PhantomActive) return;
		
		if((_curNpc >= 0) && (_curNpc < npcs.Length) && (npcs[_curNpc] != null)) {
			if(npcs[_curNpc].avatar != null) {
				GUI.DrawTexture(_npcArea, npcs[_curNpc].avatar);
			}
			
			// The invisible button covers the same square as the avatar, so it can be tapped even
			// when the entry has no avatar texture.
			if(GUI.Button(_npcArea, GUIContent.none, GUIStyle.none) && npcs[_curNpc].dialogs != null) {
				bool found = false;
				for(int i = 0; i < npcs[_curNpc].dialogs.Length && !found; i++) {
					if(npcs[_curNpc].dialogs[i] != null && npcs[_curNpc].dialogs[i].ConditionsMet()) {
						npcs[_curNpc].dialogs[i].EnableElement(true);
						found = true;
					}
				}
			}
		}
	}
}
