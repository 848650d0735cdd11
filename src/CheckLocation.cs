/*
 * Passes when the current background scene does or does not have the given name, compared in lower
 * case. An empty location or no current background makes it pass.
 */
using UnityEngine;

public class CheckLocation : ScriptConditionCheck {	
	public string location = string.Empty;
	
	public enum Type {
		INSIDE,
		OUTSIDE,
	}
	public Type type;
		
	public override bool Check() {			
		if(location != null && location.Length > 0 && GameState.GetCurBG() != null) {
			ScriptSceneController s = GameState.GetCurBG();
			if(s != null) {
				// For example, "Street" INSIDE matches a scene named "street".
				return type == Type.INSIDE ? s.sceneName.ToLower() == location.ToLower() : s.sceneName.ToLower() != location.ToLower();
			}
		}
		return true;
	}
}
