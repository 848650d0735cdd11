// The game clock on the street: an alarm clock that starts a timer, a watch that sets the clock and a
// bomb that runs a death timer. The clock is the ScriptDate on the main camera.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The street with three more objects.
	/// - Clock (x 0): its line "clock_nine" sets the clock to 1/01/01 09:00 as it opens and, as it
	///   closes, starts a 2-hour timer that holds while the clock is before noon; when it runs out it
	///   opens the dialog "alarm_late" if the clock is at 11:45 or later, else "alarm_ring".
	/// - Watch (x 6): options set the clock to 10:30, 11:30 or 12:00, or (offered at or after noon)
	///   to 1/01/02 09:00, or move it on by an hour.
	/// - Bomb (x -6): options start a 45-minute death timer, pause it, run it again, stop it (offered
	///   only while at least half an hour is left) or wait for it to run out.
	/// </summary>
	public static void BuildStreetClock(ScriptSceneController bg)
	{
		ScriptLayer layer = bg.GetComponentInChildren<ScriptLayer>();

		ScriptDialogHolder clockDlg = Dialog(bg.transform, "ClockDialog");
		ScriptNextDialogFrame next;
		ScriptDialogFrameReply nine = Reply(clockDlg, "Nine", "clock_nine", out next);
		Add<SetDate>(Obj("SetDate", nine.transform), s => { s.date = When(1, 1, 1, 9, 0); s.startType = TextEffect.StartType.START; });
		Timer timer = Add<Timer>(Obj("Alarm", nine.transform), t => t.date = When(0, 0, 0, 2, 0));
		Add<ScriptDateCheck>(Obj("Morning", timer.transform), c => { c.type = ScriptDateCheck.CheckType.LESS; c.date = When(1, 1, 1, 12, 0); });
		ScriptNextDialogFrame late = Next(timer.transform, "Late", n => n.nextDialog = LineDialog(bg, "LateDialog", "alarm_late"));
		Add<ScriptDateCheck>(Obj("Overslept", late.transform), c => c.date = When(1, 1, 1, 11, 45));
		ScriptNextDialogFrame ring = Next(timer.transform, "Ring", n => n.nextDialog = LineDialog(bg, "AlarmDialog", "alarm_ring"));
		timer.action = new[] { late, ring };
		clockDlg.startingFrame = new ScriptDialogBaseRootItem[] { nine };
		Opens(Interactive(layer, "Clock", new Vector3(0, 0, -1)), clockDlg);

		ScriptDialogFrameSelect watch = Choices(layer, "Watch", new Vector3(6, 0, -1), "watch_ask");
		Choice<SetDate>(watch, "watch_1030", 5, s => s.date = When(1, 1, 1, 10, 30));
		Choice<SetDate>(watch, "watch_1130", 4, s => s.date = When(1, 1, 1, 11, 30));
		Choice<SetDate>(watch, "watch_noon", 3, s => s.date = When(1, 1, 1, 12, 0));
		ScriptDialogPlayerChoose tomorrow = Choice<SetDate>(watch, "watch_tomorrow", 2, s => s.date = When(1, 1, 2, 9, 0));
		Add<ScriptDateCheck>(Obj("Afternoon", tomorrow.transform), c => c.date = When(1, 1, 1, 12, 0));
		Choice<AdvanceTime>(watch, "watch_hour", 1, s => s.advanceValue = When(0, 0, 0, 1, 0));

		ScriptDialogFrameSelect bomb = Choices(layer, "Bomb", new Vector3(-6, 0, -1), "bomb_ask");
		Choice<SetDeathTimer>(bomb, "bomb_light", 5, s => s.deathTimer = When(0, 0, 0, 0, 45));
		Choice<PauseDeathTimer>(bomb, "bomb_pinch", 4);
		Choice<RunDeathTimer>(bomb, "bomb_release", 3);
		ScriptDialogPlayerChoose cut = Choice<StopDeathTimer>(bomb, "bomb_cut", 2);
		Add<CheckRemainingTime>(Obj("HalfAnHourLeft", cut.transform), c => { c.type = ScriptDateCheck.CheckType.GREATEROREQUAL; c.time = When(0, 0, 0, 0, 30); });
		Choice<Death>(bomb, "bomb_wait", 1);
	}

	public static Date When(int year, int month, int day, int hour, int minute)
	{
		return new Date { year = year, month = month, day = day, hour = hour, minute = minute };
	}

	/// <summary>A dialog of one line under parent.</summary>
	public static ScriptDialogHolder LineDialog(Component parent, string name, string textId)
	{
		ScriptDialogHolder dlg = Dialog(parent.transform, name);
		ScriptNextDialogFrame close;
		dlg.startingFrame = new ScriptDialogBaseRootItem[] { Reply(dlg, "Line", textId, out close) };
		return dlg;
	}

	/// <summary>An interactive object of the layer whose dialog asks a question; returns the question's frame.</summary>
	public static ScriptDialogFrameSelect Choices(ScriptLayer layer, string name, Vector3 pos, string textId)
	{
		ScriptDialogHolder dlg = Dialog(layer.transform.parent, name + "Dialog");
		var ask = Add<ScriptDialogFrameSelect>(Obj("Ask " + name, dlg.transform));
		Text(ask.transform, textId);
		dlg.startingFrame = new ScriptDialogBaseRootItem[] { ask };
		Opens(Interactive(layer, name, pos), dlg);
		return ask;
	}

	/// <summary>An option of the question whose step applies a modifier of the given kind, each time it is chosen.</summary>
	public static ScriptDialogPlayerChoose Choice<T>(ScriptDialogFrameSelect select, string textId, int priority, System.Action<T> init = null) where T : ScriptConditionModify
	{
		var opt = Add<ScriptDialogPlayerChoose>(Obj("Option " + textId, select.transform), o => { o.Text = textId; o.priority = priority; });
		ScriptNextDialogFrame next = Next(opt.transform);
		Add<T>(Obj(typeof(T).Name, next.transform), m => { m.singleTime = false; if (init != null) init(m); });
		opt.nexts = new ScriptNextBase[] { next };
		return opt;
	}
}
