/*
 * Formats a count of seconds as a zero-padded HH:MM:SS countdown, or as a local short date once it
 * spans more than 73 hours.
 */
using UnityEngine;

public static class IntExtensions {

	public static string ToTimeLeft(this int secondsLeft){
		int hours = secondsLeft / 3600;
		// Beyond 73 hours the text shows the calendar date of now plus secondsLeft instead of a
		// clock.
		if(hours > 73){
			System.DateTime dt = System.DateTime.Now;
			dt = dt.AddSeconds(secondsLeft);
			return dt.ToShortDateString();
		}
		// For 3725 s: 1 hour, leaving 125 s, which gives 2 minutes and 5 seconds, so "01:02:05".
		secondsLeft -= hours * 3600;
		int minutes = secondsLeft / 60;
		secondsLeft -= minutes * 60;
		int seconds = secondsLeft;
		return hours.TwoDigit() + ":" + minutes.TwoDigit() + ":" + seconds.TwoDigit();
	}
	public static string TwoDigit(this int i){
		if(i <= 9)
			return "0" + i;
		else
			return i.ToString();
	}
}
