using UnityEngine;

[System.Serializable]
public class Date {
	public int year;
	public int month;
	public int day;
	public int hour;
	public int minute;
	
	public void AddYears(int n = 1)
	{
		year += n;
	}
	
	public void AddMonths(int n = 1)
	{
		month += n;
		if(month >= 12)
		{
			//we need new year(s)
			int y;
			y = month / 12;			//how many years would be added
			month = month % 12;		//value of months
			AddYears(y);
		}
	}
	
	public void AddDays(int n = 1)
	{
		day += n;
		if(day >= 30)
		{
			//we need a new month
			int m; 
			m = day / 30;		//how many months would be added
			day = day % 30;		//value of days
			AddMonths(m);
		}
	}
	
	public void AddHours(int n = 1)
	{
		hour += n;
		if(hour >= 24)
		{
			//we need a new day
			int d;
			d = hour / 24;		//how many days would be added
			hour = hour % 24;	//hours remained
			AddDays(d);
		}
	}
	
	public void AddMinute(int n = 1)
	{
		minute += n;
		if(minute >= 60)
		{
			//we need a new hour
			int h;
			h = minute / 60;		//how many hours would be added
			minute = minute % 60;	//minutes remained
			AddHours(h);
		}
	}
	
	public void RemoveYears(int n = 1)
	{
		if(year >= n)
		{
			year-=n;
		}
		else 
		{
			year = 0;
		}
	}
	
	public void RemoveMonths(int n = 1)
	{
		if(month > n)
		{
			month-=n;
		}
		else if (year == 0)
		{
			month = 0;
		}
		else 
		{
			int y;
			y = n / 12; 
			month = month + 12*(y+1) - n;
			RemoveYears(y+1);
		}
	}
	
	public void RemoveDays(int n = 1)
	{
		if(day > n)
		{
			day-=n;
		}
		else if (month == 0)
		{
			day = 0;
		}
		else 
		{
			int m;
			m = n / 30; 
			day = day + 30*(m+1) - n;
			RemoveMonths(m+1);
		}
	}
	
	public void RemoveHours(int n = 1)
	{
		if(hour >= n)
		{
			hour-=n;
		}
		else if (day == 0 )
		{
			hour = 0;
		}
		else 
		{
			int d;
			d = n / 24;
			hour = hour + 24*(d+1) - n;
			RemoveDays(d+1);
		}
	}
	
	public void RemoveMinute(int n = 1)
	{
		if(minute >= n)
		{
			minute-=n;
		}
		else 
		{
				int h;
			h = n / 60;
			minute = minute + 60*(h+1) - n;
			RemoveHours(h+1);
		}
	}
	
	public override string ToString()
	{
		string s = string.Empty;
		string v = string.Empty;
		
		if(year != 0)
		{
			v = year.ToString() + "/";
		}
		s += v;
		v = string.Empty;
		
		if(month != 0 || year != 0)
		{
			v = (month.ToString().Length == 1 ? '0' + month.ToString() : month.ToString()) + "/";
		}
		s += v;
		v = string.Empty;
		
		if(day != 0 || month != 0 || year != 0)
		{
			v = (day.ToString().Length == 1 ? '0' + day.ToString() : day.ToString()) + " " ;
		}
		s += v;
		v = string.Empty;
		
		v = (hour.ToString().Length == 1 ? '0' + hour.ToString() : hour.ToString()) + ":";
		s += v;
		v = string.Empty;
		
		v = (minute.ToString().Length == 1 ? '0' + minute.ToString() : minute.ToString());
		s += v;
		
		return s;
	}
	
	//the behaivour is: we consider 'no limitation' dates, like 0 years or 0 months be equal to an actual date
	public bool IsEqual(Date d)
	{
		return 	(		year == d.year		|| year == 0		|| d.year == 0) 		&&
				(		month == d.month	|| month == 0		|| d.month == 0) 		&&
				(		day == d.day		|| day == 0			|| d.day == 0) 			&&
				 		hour == d.hour														&&
				 		minute == d.minute																					;
	}
	
	public bool IsGreaterOrEqual(Date d)
	{
		return 	((	year > d.year		&& year != 0		&& d.year != 0) 					||
							( (year == d.year		|| year == 0		|| d.year == 0)				&&
									(	(	month > d.month	&& month != 0		&& d.month != 0) 		||
											(	(month == d.month	|| month == 0		|| d.month == 0)		&&
												(	(day > d.day	&& day != 0			&& d.day != 0)			||
													(	(day == d.day		|| day == 0			|| d.day == 0)		&&
														(	(hour > d.hour)													||
															(	(hour == d.hour)											&&
																(minute >= d.minute)
															)
														)
													)
												)
											)
										)
									)
							);
	}
	
	//copies the information from d to current instance
	public void Copy(Date d)
	{
		year = d.year;
		month = d.month;
		day = d.day;
		hour = d.hour;
		minute = d.minute;
	}
	
	public void Add(Date d)
	{
		AddMinute(d.minute);
		AddHours(d.hour);
		AddDays(d.day);
		AddMonths(d.month);
		AddYears(d.year);
	}
	
	//Checks if the date has been set
	public bool IsNotSet()
	{
		return 		year == 0 &&
					month == 0 &&
					day == 0 &&
					hour == 0 &&
					minute == 0;
	}
	
	//resets the date
	public void Reset()
	{
		year = 0;
		month = 0;
		day = 0;
		hour = 0;
		minute = 0;
	}
	
	//Substracts the date
	public void Sub(Date d)
	{
		RemoveMinute(d.minute);
		RemoveHours(d.hour);
		if(d.day == day && d.month == month && d.year == year)			// if the fail-safe is set
		{
			day = 0;
			month = 0;
			year = 0;
		}
		else
		{
			RemoveDays(d.day);
			RemoveMonths(d.month);
			RemoveYears(d.year);
		}
	}
	
	public int ToMin()
	{
		return minute + hour*60 + day * 1440 + month * 43200 + year*518400;
	}
}
