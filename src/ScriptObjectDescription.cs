/*
 * Shows the description of an item, opened from the inventory, close-up or neutral state. With
 * child frames it shows those under the DESC state; with none, it opens its close-up instead.
 * SetState saves the previous state and RestoreState brings it back, reopening the inventory if
 * the description was started from there.
 */
using UnityEngine;

public class ScriptObjectDescription : ScriptDialogNextRootItem {

public ItemCloseUp closeup;
public Texture2D inventoryIcon;

protected GameState.State _prevState;

public ScriptConditionModify actionOnPickup;

protected override bool CheckState() {
	return GameState.Instance.state == GameState.State.INVENTORY
	       || GameState.Instance.state == GameState.State.CLOSEUP
	       || GameState.Instance.state == GameState.State.NEUTRAL;
}

public override bool ConditionsMet() {
	// A description with neither child frames nor a close-up has nothing to show, so it never
	// runs.
	return base.ConditionsMet() && (_children.Count > 0 || closeup != null);
}

protected override void SetState() {
	_prevState = GameState.Instance.state;
	// Only child frames switch the state to DESC; a description with only a close-up keeps the
	// saved state.
	if (_children.Count != 0)
		GameState.SetState(GameState.State.DESC);
	GameState.SetActiveFrame(this);
}

protected override void RestoreState() {
	GameState.SetState(_prevState);
	if (_prevState == GameState.State.INVENTORY)
	{
		ScriptInventory inv = Camera.main.GetComponent<ScriptInventory>();
		if (inv != null)
		{
			inv.OpenInventory();
		}
	}
	// The active frame is cleared only if it is still this one, so a frame set in the meantime is
	// kept.
	if (GameState.GetActiveDialogFrame() == this) {
		GameState.SetActiveFrame(null);
	}
}

protected override void EnableFrame(bool bEnable) {
	if (bEnable && _children.Count == 0) {
		if (closeup != null) {
			closeup.EnableElement(true);
		}
	}
	for (int i = 0; i < _children.Count; ++i)
	{
		// Children whose conditions fail are left as they are, both on enable and on disable.
		if (_children[i] && _children[i].ConditionsMet())
		{
			_children[i].EnableElement(bEnable);
		}
	}
}
	///<summary>Shows the closeup if one exists.</summary>
	public void CloseUp()
	{
		if (closeup != null) {
			closeup.EnableElement(true);
		}
	}
}
