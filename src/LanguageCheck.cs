/*
 * Passes when the game's current text language equals the chosen one.
 */
using UnityEngine;

public class LanguageCheck : ScriptConditionCheck {
	public TextManager.LANG language;
	
	public override bool Check () {
		return TextManager.language == language;
	}
}
