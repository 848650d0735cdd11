/*
 * Reply frame limited to the PHONECALL state; SetState registers this frame as the active frame
 * and does not change the state.
 */
using UnityEngine;

public class PhoneDialogFrame : ScriptDialogFrameReply {
	protected override bool CheckState() {
		return GameState.Instance.state == GameState.State.PHONECALL;
	}
	
	protected override void SetState() {
		GameState.SetActiveFrame(this);
	}
}
