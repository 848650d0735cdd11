/*
 * Plays the street location with its clock and checks the game clock (the ScriptDate on the main
 * camera), the death timer started at the bomb, timers that act once the clock passes their time,
 * and the Date arithmetic. Each scenario drives the game only by clicks: Pick clicks an object,
 * steps its dialog with a click at (500, 600), then clicks the label whose text is the wanted
 * option id. Now and Left read the clock back as formatted strings such as "1/01/01 10:30" and
 * "00:45".
 */
using UnityEngine;
using Xunit;

public class ClockTests : GameTest
{
	/// <summary>
	/// Screen x of the clock, the watch and the bomb; every click on them is made at y 384.
	/// </summary>
	const float ClockX = 512, WatchX = 973, BombX = 51;

	public ClockTests() { Scenes.RegisterStreetWith(Scenes.BuildStreetClock); }

	static ScriptDate Clock { get { return Camera.main.GetComponent<ScriptDate>(); } }
	static string Now { get { return Clock.date.ToString(); } }
	static string Left { get { return Clock.GetRemainingTime().ToString(); } }

	// Clicks an object, picks an option of its question and waits for the dialog to close; returns what the question offered.
	static string Pick(float x, string option)
	{
		Engine.Click(x, 384);
		Engine.Run(1f);
		Engine.Click(500, 600);
		Engine.Run(1f);
		// Read before an option is chosen, so the result shows what the question offered, not what
		// follows the choice.
		string offered = Texts();
		Rect r = Engine.Drawn.Find(d => d.kind == "label" && d.text == option).rect;
		Engine.Click(r.x + 10, r.y + 10);
		Engine.Run(1f);
		return offered;
	}

	[Fact]
	public void StepsSetTheClockAndMoveItOnByAtMostTheTimeLeft()
	{
		Start();
		Assert.DoesNotContain("watch_tomorrow", Pick(WatchX, "watch_1030"));
		Assert.Equal("1/01/01 10:30", Now);
		Pick(BombX, "bomb_light");
		Pick(WatchX, "watch_hour");
		Assert.Equal("1/01/01 10:30", Now);
		// Only with constant off does a step move the clock, and then by at most the time left:
		// the hour step stops at 11:15, which is 10:30 plus the 45 minutes the lit bomb gives, not
		// 11:30.
		Clock.constant = false;
		Pick(WatchX, "watch_hour");
		Assert.Equal("1/01/01 11:15", Now);
		Assert.Equal("00:00", Left);
		Pick(WatchX, "watch_noon");
		Assert.Equal("1/01/01 12:00", Now);
		// With 00:00 left, tomorrow is offered and the hour step moves the clock by nothing.
		Assert.Contains("watch_tomorrow", Pick(WatchX, "watch_hour"));
		Assert.Equal("1/01/01 12:00", Now);
		Pick(BombX, "bomb_light");
		Pick(WatchX, "watch_tomorrow");
		Assert.Equal("1/01/01 12:45", Now);
		Assert.Equal("00:00", Left);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheDeathTimerPausesRunsStopsAndRunsOutThroughDeath()
	{
		Start();
		Clock.constant = false;
		var lessThanHalfAnHour = new GameObject("Less").AddComponent<CheckRemainingTime>();
		// The asserts expect this check to be false with 00:45 left and true once the timer
		// reaches 00:00.
		lessThanHalfAnHour.time = Scenes.When(0, 0, 0, 0, 30);
		Pick(WatchX, "watch_1030");
		Assert.DoesNotContain("bomb_cut", Pick(BombX, "bomb_light"));
		Assert.Equal("00:45", Left);
		Assert.False(lessThanHalfAnHour.Check());
		// Pinching pauses the timer: noon moves the clock 90 minutes while Left stays at 00:45.
		Assert.Contains("bomb_cut", Pick(BombX, "bomb_pinch"));
		Pick(WatchX, "watch_noon");
		Assert.Equal("1/01/01 12:00", Now);
		Assert.Equal("00:45", Left);
		Pick(BombX, "bomb_release");
		Pick(BombX, "bomb_wait");
		Assert.Equal("1/01/01 12:45", Now);
		Assert.Equal("00:00", Left);
		Assert.True(lessThanHalfAnHour.Check());
		Assert.DoesNotContain("bomb_cut", Pick(BombX, "bomb_light"));
		Pick(BombX, "bomb_cut");
		Assert.Equal("00:00", Left);
		// With the timer spent and the bomb cut, tomorrow moves the clock to the next day at
		// 09:00.
		Pick(WatchX, "watch_tomorrow");
		Assert.Equal("1/01/02 09:00", Now);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATimerFiresItsFirstActionThatAppliesOnceTheClockIsPastItsTime()
	{
		Start();
		Engine.Click(ClockX, 384);
		Read();
		Assert.Equal("1/01/01 09:00", Now);
		Transform alarm = Camera.main.transform.Find("Alarm");
		Assert.True(alarm.gameObject.activeSelf);
		Assert.NotNull(alarm.Find("Ring"));
		Pick(WatchX, "watch_1030");
		Engine.Run(2f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Pick(WatchX, "watch_1130");
		Assert.Equal(GameState.State.DIALOG, State);
		Assert.Equal("Hero|alarm_ring", Read());
		Engine.Run(5f);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATimerWhoseConditionsStopHoldingStops()
	{
		Start();
		Engine.Click(ClockX, 384);
		Read();
		Pick(WatchX, "watch_noon");
		// At noon the alarm's conditions no longer hold, so the alarm is deactivated and no dialog
		// opens.
		Engine.Run(3f);
		Assert.False(Camera.main.transform.Find("Alarm").gameObject.activeSelf);
		Assert.Equal(GameState.State.NEUTRAL, State);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DatesCarryBorrowAndTakeAZeroYearMonthOrDayAsAny()
	{
		// A day carries into the month at 30 and a month into the year at 12: 0/11/29 23:59 plus
		// one minute gives 1/00/00 00:00.
		Date d = Scenes.When(0, 11, 29, 23, 59);
		d.AddMinute(1);
		Assert.Equal("1/00/00 00:00", d.ToString());
		d = Scenes.When(1, 1, 1, 9, 45);
		d.Add(Scenes.When(0, 0, 0, 2, 30));
		Assert.Equal("1/01/01 12:15", d.ToString());
		d = Scenes.When(1, 2, 2, 1, 10);
		// 1:10 minus 2:20 borrows a day and gives 22:50; day 2 minus that day minus 2 is -1, which
		// borrows a month and gives day 29 of month 1.
		d.Sub(Scenes.When(0, 0, 2, 2, 20));
		Assert.Equal("1/01/29 22:50", d.ToString());
		d = Scenes.When(0, 0, 0, 1, 0);
		d.Sub(Scenes.When(0, 0, 0, 2, 0));
		Assert.True(d.IsNotSet());

		// A zero year, month or day matches any, so only the parts that are set are compared:
		// 10:00 on no set day is at least 10:00 on 1/05/20.
		Assert.True(Scenes.When(0, 0, 0, 10, 0).IsGreaterOrEqual(Scenes.When(1, 5, 20, 10, 0)));
		Assert.False(Scenes.When(1, 5, 20, 9, 59).IsGreaterOrEqual(Scenes.When(0, 0, 0, 10, 0)));
		Assert.True(Scenes.When(2, 1, 1, 0, 0).IsGreaterOrEqual(Scenes.When(1, 11, 29, 23, 59)));
		Assert.False(Scenes.When(1, 11, 29, 23, 59).IsGreaterOrEqual(Scenes.When(2, 1, 1, 0, 0)));
		Assert.True(Scenes.When(1, 0, 3, 8, 0).IsEqual(Scenes.When(1, 7, 3, 8, 0)));
	}
}
