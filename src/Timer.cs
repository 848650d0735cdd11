using UnityEngine;

public class Timer : ScriptConditionModify {
	public Date date = new Date();
	
	public ScriptNextDialogFrame[] action;
	private ScriptDate _gDate;
	private Date _startDate = new Date();
	private bool _actionHasBeenActivated = false;
	
	protected override void Awake() {
		base.Awake();
		
		_gDate = Camera.main.GetComponent<ScriptDate>();
	}
	
	public override void ApplyCondition() {
		TransferObjects();
		if(_hasBeenApplied && singleTime || !ConditionsMet()) {
			print("The timer " + gameObject.name + " has already been applied or the conditions are not met.");
			return;
		}
		
		if(_gDate != null && _startDate.IsNotSet()) {
			_startDate.Copy(_gDate.date);
		}
		
		print("Started timer " + gameObject.name);
		gameObject.active = true;
		_hasBeenApplied = true;
	}
	
	private void TransferObjects() {
		transform.parent = Camera.main.transform;
		
		if(action != null) {
			ScriptNextDialogFrame t = null;
			for(int i = 0; i < action.Length; i++) {
				t = action[i];
				if(t != null) {
					t.transform.parent = transform;
					if(t.nextDialog != null) {
						t.nextDialog.transform.parent = t.transform;
					}
					if(t.effect != null) {
						t.effect.transform.parent = t.transform;
					}
					if(t.itemToShow != null) {
						t.itemToShow.transform.parent = t.transform;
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
		
		if(CheckTime() && GameState.Instance.state == GameState.State.NEUTRAL) {
			gameObject.active = false;
			print("Timer " + gameObject.name + " has expired.");
			_actionHasBeenActivated = true;
		
	   		int next = 0;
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
		
		Date curTreshold = new Date();
		curTreshold.Copy(date);
		curTreshold.Add(_startDate);
		Date prog = _gDate.date;
		
		return prog.IsGreaterOrEqual(curTreshold);
	}
	
	public bool ShouldStartAfterLoad() {
		return _hasBeenApplied && !_actionHasBeenActivated;
	}

	public void StartAfterLoad() {
		_hasBeenApplied = false;
		ApplyCondition();
	}
}
