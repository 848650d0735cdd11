/*
 * Keeps the game date and an optional death countdown, with _timer holding the remaining time as a
 * Date and _timerMins holding it in minutes. SetDate and AdvanceTime move the date forward while
 * draining the countdown, and never by more than what remains. An all-zero _timer counts as no
 * countdown.
 */
using UnityEngine;

public class ScriptDate : MonoBehaviour {
	
	public bool constant = true;
	public ScriptNextBase actionOnDeath;
	
	public Date date = new Date();
	[HideInInspector]
	public Date failTime = new Date();
	public bool timerStopped = false;
	
	private Date _timer = new Date();
	private int _failTimeMins = 0;
	
	private int _timerMins = 0;
	
	public float speed = 5.0f;
	
	// Use this for initialization
	
	void Awake () 
	{
		_timer.Reset();
		failTime.Reset();
		_timer.Copy(failTime);
		_failTimeMins = failTime.ToMin();
		_timerMins = _failTimeMins;
		
		timerStopped = false;
	}
	
	public Date GetRemainingTime()
	{
		return _timer;
	}
	
	public void SetDate(Date d)
	{
		if(_timer.IsNotSet() || timerStopped)
		{
			date.Copy(d);
			return;
		}
		Date buf = new Date();
		buf.Copy(d);
		
		// buf becomes the step from the current date to d.
		buf.Sub(date);
		
		// The step is clamped to the remaining time, so the date stops where the countdown ends.
		if(buf.IsGreaterOrEqual(_timer))
		{
			buf.Copy(_timer);
		}
		
		_timer.Sub(buf);
		_timerMins -= buf.ToMin();
		
		date.Add(buf);
		return;
	}
	
	/// <summary>
	/// A copy is passed so that subtracting from _timer does not also change the amount being
	/// applied.
	/// </summary>
	public void Die()
	{
		Date remaining = new Date();
		remaining.Copy(GetRemainingTime());
		AdvanceTime(remaining);
	}
	
	public void SetDeathTimer(Date d)
	{
		failTime.Copy(d);
		_timer.Copy(failTime);
		_failTimeMins = failTime.ToMin();
		_timerMins = _failTimeMins;
	}
	
	public void PauseDeathTimer()
	{
		timerStopped = true;
	}
	
	public void RunDeathTimer()
	{
		timerStopped = false;
	}
	
	public void StopDeathTimer()
	{
		_timer.Reset();
		failTime.Reset();
		_failTimeMins = 0;
		_timerMins = 0;
		timerStopped = false;
	}
	
	public void AdvanceTime(Date d)
	{
		// A constant clock, or a clock with no countdown, ignores every advance.
		if( constant || _timer.IsNotSet() )
			return;
		Date buf;
		buf = new Date();
		if(_timer.IsGreaterOrEqual(d))
		{
			date.Add(d);
			_timer.Sub(d);
			_timerMins -= d.ToMin();
		}
		else
		{
			buf.Copy(_timer);
			date.Add(buf);
			_timer.Sub(_timer);
			_timerMins = 0;
		}
	}
}
