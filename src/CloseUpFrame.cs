/*
 * A dialog frame that counts as active only in DIALOG state, and registers itself as the active
 * frame when set.
 */
using UnityEngine;

public class CloseUpFrame : ScriptDialogFrameReply
{
    protected override bool CheckState()
    {
        if (GameState.Instance.state == GameState.State.DIALOG)
            return true;
        return false;
    }

    protected override void RestoreState()
    {
        base.RestoreState();
    }

    protected override void SetState()
    {
        GameState.SetActiveFrame(this);
    }
}
