/*
 * Keeps a static table of scheduled local notifications and sends them to the Android plugin on
 * Google Play and Amazon builds when not running in the editor. PushLocalStart records an entry
 * under a key and schedules it. The component polls every few seconds, and CheckActive cancels
 * entries that are about to fire. One random-level push (id 4) cannot be moved later while it is
 * still pending, so the later time is held aside and rescheduled once the current push expires.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MyNotifications : MonoBehaviour {

	public class MyNotif{
		public DateTime date_time;
		public int android_id;
		public bool is_active = true;

		public MyNotif(DateTime _date_time, int _android_id){
			date_time = _date_time;
			android_id = _android_id;
		}
	}

	public static bool is_init = false;
	/// <summary>
	/// Only the value 1 makes Init schedule the reminders and Update poll; the initial -1 does
	/// neither.
	/// </summary>
	public static int is_active = -1;
	public static Dictionary<string, MyNotif> active_notifications = new Dictionary<string, MyNotif>();

	private float lastUpdateTime = 0f;
	private float curDelay = 5f;

	/// <summary>
	/// Holds the later time for the id 4 push until CheckActive can reschedule it.
	/// </summary>
	public static  MyNotif temp_rnd_lvl_notifications = null;

	void Start () {
		if (BridgePHP.sn == SN_PLATFORM.APP_STORE || BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.AMAZON || BridgePHP.sn == SN_PLATFORM.WINDOWS) {
			RequestPermission();
			// Clears shown notifications, cancels scheduled ones and empties the table at startup.
			ClearAll(true);
		}
		else{
			// Disabling the component stops Update, so CheckActive is never polled on other
			// platforms.
			enabled = false;
		}
	}

	public static void RequestPermission(){
	}

	// Update is called once per frame
	void Update () {
		// Checks at most once every curDelay seconds (5) instead of every frame.
		if (Time.time - lastUpdateTime > curDelay) {
			if (is_active == 1) {
				CheckActive();
			}
			lastUpdateTime = Time.time;
		}
	}

	public static void Init(){
		if (is_active == 1) {
				MyNotifications.PushLocalStart(DateTime.Now.AddDays(3), Translate.I.DoTranslate("NOTIF_1"), "3days", 1);
				MyNotifications.PushLocalStart(DateTime.Now.AddDays(7), Translate.I.DoTranslate("NOTIF_2"), "7days", 2);
		}
		is_init = true;
	}

	public static void CheckActive(){
		TimeSpan ts;
		bool is_need_recreate_rnl_lvl_push = false;
		foreach (var item in active_notifications) {
			ts = item.Value.date_time - DateTime.Now;
			// Entries less than 15 seconds from firting, or already past, count as done; they are
			// deactivated but stay in the table.
			if (item.Value.is_active && ts.TotalSeconds < 15) {
				Main.DebugLog("Delete NOTIFICATION: " + item.Key);
				PushLocalDelete(item.Key, item.Value.android_id, true);

				if(item.Value.android_id == 4 && temp_rnd_lvl_notifications != null){
					is_need_recreate_rnl_lvl_push = true;
				}
			}
		}

		// The reschedule waits until after the loop because PushLocalStart can replace a table
		// entry, which would change the dictionary during enumeration.
		if (is_need_recreate_rnl_lvl_push) {
			Main.DebugLog("is_need_recreate_rnl_lvl_push");
			if (temp_rnd_lvl_notifications.date_time > DateTime.Now) {
				// A held time less than a minute ahead is dropped rather than scheduled.
				if ((temp_rnd_lvl_notifications.date_time - DateTime.Now).TotalMinutes >= 1) {
					PushLocalStart(temp_rnd_lvl_notifications.date_time, Translate.I.DoTranslate("RANDOM_LVL_RESPAWN"), "l_rnd", 4);
				}
			}

			temp_rnd_lvl_notifications = null;
		}
	}

	public static void ClearAll(bool is_cancel_too){
		if (!Application.isEditor) {
			if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.AMAZON) {
				Area730.Notifications.AndroidNotifications.clearAll ();
				if(is_cancel_too){
					Area730.Notifications.AndroidNotifications.cancelAll ();
				}
			}
		}

		if(is_cancel_too){
			active_notifications.Clear();
		}
	}

	public static void PushLocalDelete(string key, int android_id, bool is_deactivate){
		// Marks the entry inactive but keeps its key, so a later PushLocalStart with the same key
		// replaces it instead of adding a duplicate.
		if(is_deactivate &&  active_notifications.ContainsKey(key))
			active_notifications[key].is_active = false;

		Main.DebugLog("PushLocalDelete with key: " + key);

		if (!Application.isEditor) {
			if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.AMAZON) {
				Area730.Notifications.AndroidNotifications.cancelNotification (android_id);
			}
		}
	}

	public static void PushLocalStart(DateTime date_time_push, string message, string key, int android_id){
		if (!active_notifications.ContainsKey (key)) {
			active_notifications.Add (key, new MyNotif(date_time_push, android_id));
		}
		else {
			// Example: l_rnd is active for 10:00 and a request for 10:30 arrives. The 10:30 time
			// is held, nothing is scheduled, and CheckActive reschedules it near 10:00.
			if(android_id == 4 && active_notifications[key].is_active && active_notifications[key].date_time < date_time_push){
				temp_rnd_lvl_notifications = new MyNotif(date_time_push,  android_id);
				Main.DebugLog("Set temp_rnd_lvl_notifications: " + date_time_push + ", android_id: " + android_id);
				return;
			}
			active_notifications[key] = new MyNotif(date_time_push, android_id);
		}

		if (!Application.isEditor) {
			if (BridgePHP.sn == SN_PLATFORM.GOOGLE_PLAY || BridgePHP.sn == SN_PLATFORM.AMAZON) {
				// The delay is measured from the current time, so it shrinks the later the call is
				// made.
				TimeSpan delay = date_time_push - DateTime.Now;
				var builder = new Area730.Notifications.NotificationBuilder (
					          android_id,
					          "Zombie Derby 2",
					          message);
				builder.setDelay(delay)
					.setAutoCancel(true)
					.setSmallIcon("ic_stat_notify_icon_small")
					.setTicker("Zombie Derby 2")
					.setColor("#2a2735");
				Area730.Notifications.AndroidNotifications.scheduleNotification(builder.build());
			}
		}

		Main.DebugLog("PushLocalStart: " + date_time_push + ", key: " +  key);
	}
}
