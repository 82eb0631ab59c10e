/*
 * Schedules iOS local notifications whenever the app is paused and clears all of them when it
 * resumes or the component wakes. On pause it queues two notifications, both with text from
 * Localizatron: a daily repeating reminder at 12:00, and a one-off notice set to fire
 * LocalDataManager's free gift time in seconds from now.
 */
using System;
using UnityEngine;
using UnityEngine.iOS;


public class GameLocalNotification : MonoBehaviour {

	void Awake () {
		CleanNotification ();
	}
	
	void OnApplicationPause(bool paused){
		if (paused) {
			// local notification every day
			NotificationMessage (HESingleton<Localizatron>.Instance.Translate("kNotificationText"), 12, true);

			// local notification every special time
			float noteTime = LocalDataManager.Instance.GetFreeGiftTime();
			NotificationMessage (HESingleton<Localizatron>.Instance.Translate("kNotiFreeGiftText"), DateTime.Now.AddSeconds(noteTime),false);
			
		} else{
			CleanNotification();
		}
	}

	void CleanNotification(){
		NotificationServices.ClearLocalNotifications();
		NotificationServices.CancelAllLocalNotifications();
	}
	
	/// <summary>
	/// Builds today's date at the given hour with minute zero. For example, hour 12 called at 15:00
	/// gives a time already past, so the overload below schedules nothing.
	/// </summary>
	public static void NotificationMessage (string message, int hour, bool isRepeatDay)
	{
		int year = DateTime.Now.Year;
		int month = DateTime.Now.Month;
		int day = DateTime.Now.Day;
		
		DateTime newDate = new DateTime (year, month, day, hour, 0, 0);
		NotificationMessage (message, newDate, isRepeatDay);
	}
	
	public static void NotificationMessage (string message, DateTime newDate, bool isRepeatDay)
	{
		// Only future times are scheduled; a time at or before now is dropped without notice.
		if (newDate > DateTime.Now) {
			LocalNotification notification = new LocalNotification();
			notification.alertBody = message;
			notification.fireDate = newDate;
			if (isRepeatDay) {
				notification.repeatInterval = CalendarUnit.Day;
			}
			NotificationServices.ScheduleLocalNotification(notification);
		}
	}
}
