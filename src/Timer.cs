/*
 * A delayed action. Once applied, the object is activated, and its Update waits until the game
 * date reaches the start date plus the configured duration. After that, it processes its action
 * frames in the NEUTRAL state and deactivates itself. ApplyCondition first moves the timer under
 * the main camera, together with its action frames and their targets. ShouldStartAfterLoad and
 * StartAfterLoad restart a timer that was applied but had not fired.
 */
using UnityEngine;

public class Timer : ScriptConditionModify {
	public Date date = new Date();
	
	public ScriptNextDialogFrame[] action;
	private ScriptDate _gDate;
	/// <summary>
	/// The game date at the first apply; it is copied only while IsNotSet holds, so a restart keeps
	/// an existing start.
	/// </summary>
	private Date _startDate = new Date();
	private bool _actionHasBeenActivated = false;
	
	protected override void Awake() {
		base.Awake();
		
		_gDate = Camera.main.GetComponent<ScriptDate>();
	}
	
	public override void ApplyCondition() {
		TransferObjects();
		// && binds tighter than ||, so this reads (applied and singleTime) or conditions failing.
		if(_hasBeenApplied && singleTime || !ConditionsMet()) {
			print("The timer " + gameObject.name + " has already been applied or the conditions are not met.");
			return;
		}
		
		if(_gDate != null && _startDate.IsNotSet()) {
			_startDate.Copy(_gDate.date);
		}
		
		print("Started timer " + gameObject.name);
		// Activating the object is what lets Update run the countdown.
		gameObject.active = true;
		_hasBeenApplied = true;
	}
	
	private void TransferObjects() {
		transform.parent = Camera.main.transform;
		
		if(action != null) {
			ScriptNextDialogFrame frame = null;
			for(int i = 0; i < action.Length; i++) {
				frame = action[i];
				if(frame != null) {
					// Each frame's nextDialog, effect and itemToShow are moved under that frame,
					// so the whole chain moves under the timer.
					frame.transform.parent = transform;
					if(frame.nextDialog != null) {
						frame.nextDialog.transform.parent = frame.transform;
					}
					if(frame.effect != null) {
						frame.effect.transform.parent = frame.transform;
					}
					if(frame.itemToShow != null) {
						frame.itemToShow.transform.parent = frame.transform;
					}
				}
			}
		}
	}

	private void Update() {
		// It fires once; what its action opened may keep this object active afterwards, as a parent.
		if(_actionHasBeenActivated) {
			return;
		}
		if(action == null || action.Length == 0) {
			gameObject.active = false;
			return;
		}
		
		if(!ConditionsMet()) {
			gameObject.active = false;
			print("Timer " + gameObject.name + " stopped due to conditions not being true.");
			return;
		}
		
		// An expired timer waits for the NEUTRAL state and does not fire in any other state.
		if(CheckTime() && GameState.Instance.state == GameState.State.NEUTRAL) {
			gameObject.active = false;
			print("Timer " + gameObject.name + " has expired.");
			_actionHasBeenActivated = true;
		
	   		int next = 0;
			// Actions are tried in order until one's ProcessNext returns nonzero.
			for(int i = 0; i < action.Length && next == 0; i++) {
				if(action[i]) {
					next = action[i].ProcessNext(true);
				}
			}
		}
  	}
	
	private bool CheckTime() {
		if(_gDate == null) {
			return false;
		}
		
		// The deadline is the configured date added to _startDate, built in a fresh Date so
		// neither field changes.
		Date curTreshold = new Date();
		curTreshold.Copy(date);
		curTreshold.Add(_startDate);
		
		return _gDate.date.IsGreaterOrEqual(curTreshold);
	}
	
	/// <summary>
	/// True for a timer that was started but has not fired.
	/// </summary>
	public bool ShouldStartAfterLoad() {
		return _hasBeenApplied && !_actionHasBeenActivated;
	}

	public void StartAfterLoad() {
		// Clearing the flag lets ApplyCondition pass its single-time guard; _startDate is replaced
		// only if it is unset.
		_hasBeenApplied = false;
		ApplyCondition();
	}
}
