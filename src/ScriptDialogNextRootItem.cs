/*
 * Extends a dialogue frame with follow-up steps taken from its direct children. MoveToNextFrame
 * closes this frame and picks the first step whose conditions pass. That step decides whether the
 * active dialogue stays open, is closed, or is closed together with its parents, and then every
 * step's ProcessNext runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScriptDialogNextRootItem : ScriptDialogBaseRootItem {
    protected List<ScriptNextDialogFrame> _nexts;

    protected override void Awake() {
        // The list is created before base.Awake runs, so it exists by the time any base setup
        // touches the frame.
        _nexts = new List<ScriptNextDialogFrame>();
        base.Awake();
        for(int i = 0; i < gameObject.transform.childCount; ++i) {
            Transform item = gameObject.transform.GetChild(i);
            ScriptNextDialogFrame elem = item.gameObject.GetComponent<ScriptNextDialogFrame>();
            if(elem) {
                _nexts.Add(elem);
            }
        }
    }

    public virtual void MoveToNextFrame() {
        // The frame is disabled first, so its children stop and the active frame slot is released
        // before the next step opens anything.
        EnableElement(false);
        //hide parent if this script is called from inside dialog
        int result = 0;
        bool needToProcessNext = true;
        // Only the first step whose conditions pass decides result: 1 keeps the dialogue open, 2
        // closes it and its parents, and 0 (no match, or neither kind) closes just the dialogue.
        for(int i = 0; i < _nexts.Count && needToProcessNext; ++i) {		
            if (_nexts[i].ConditionsMet()) {
                if (_nexts[i].HasNextFrame())
                {
                    result = 1;
                } else if (_nexts[i].HasNextNotFrame())
                {
                    result = 2;
                }
                needToProcessNext = false;
            }
        }
        // The holder is replaced with the dialogue the game state reports as active, not the
        // parent found on Awake.
        _hold = GameState.GetActiveDialog();
        if (_hold != null)
        {
            if (result == 0)
            {
                _hold.EnableElement(false);
            } else if (result == 2)
            {
                _hold.DisableElementAndParents();
            }
        }			
        // ProcessNext runs on every non-null step, not only the one that matched, and each step's
        // own code decides whether to act.
        for(int i = 0; i < _nexts.Count; ++i) {
            if(_nexts[i] != null) {
                result |= _nexts[i].ProcessNext(true);
            }
        }
    }
}
