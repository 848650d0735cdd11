/*
 * Reply frame that handles taps only while the game is in the CUTSCENE state, and whose SetState
 * selects CUTSCENE.
 */
using UnityEngine;

public class CutsceneDialogFrame : ScriptDialogFrameReply {
	protected override bool CheckState() {
		return GameState.Instance.state == GameState.State.CUTSCENE;
	}
	
	protected override void SetState() {
		GameState.SetState(GameState.State.CUTSCENE);
	}
}
