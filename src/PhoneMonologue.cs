/*
 * Dialog holder that can start only during a phone call and sets PHONECALL when it opens.
 */
using UnityEngine;

public class PhoneMonologue : ScriptDialogHolder {	
	protected override bool CheckState() {
		return GameState.Instance.state == GameState.State.PHONECALL;
	}
	
	protected override void SetState() {
		GameState.SetState(GameState.State.PHONECALL);
	}
}
