/*
 * Keeps the game clock and exposes itself through a static instance that other scripts read.
 * Update advances seconds within the hour, rolls to the next hour, and wraps at NumberOfHours. It
 * also publishes the current hour, the next hour and the fraction t. Setting ServerStartTime from
 * a millisecond timestamp resynchronises seconds and hour.
 */
using UnityEngine;
using System;

public class WC_GM : MonoBehaviour {
	public Transform target;
	public string sceneName; 
	public string lastSceneName;
	public int spawnID;
	public int lastSpawnID;
	private Vector3 spawnPos;
	private Vector3 lastSpawnPos;
	private Vector3 campPos;
	private Vector3 lastCamPos;
	private Quaternion spawnRot;
	private Quaternion lastSpawnRot;
	private Quaternion camRot;
	private Quaternion lastCamRot;
	// Time of day------------
	public bool stopTime = false;
	
	[System.NonSerialized]
	public int dayStart = 6;
	[System.NonSerialized]
	public int nightStart = 20;
	public int HourDurationInSeconds = 900; //15 mins
	public int NumberOfHours = 24;
	public int StartHour = 7;
	public int sec; //(this is for debug display only)
	public int hour;
	public int day;
	public int c1, c2;
	public float t;
	public float fSecond;
	public static WC_GM instance;
	
	//========================================
	//Crossfade settings - what player starts with!
	public enum Fade {
		In,
		Out
	}
	public float fadeTime = 2.5f;
	public GameObject playerInstance;
	//================================
	
	public bool levelLoading = false;

	private long serverStartTime = 0;
	public long ServerStartTime {
		get {
			return serverStartTime;
		}
		// Writes through instance rather than this, so Awake must have run first.
		set {
			serverStartTime = value;
			instance.fSecond = instance.ClampSeconds(value);
			instance.hour = instance.ClampHour(value);
		}
	}

	void Awake () {
		instance = this;
		hour = StartHour;
	}

	public bool DayTime () {
		// Both bounds are inclusive: hours 6 through 20 count as day.
		if (hour >= dayStart && hour <= nightStart) return true;
		return false;
	}
	
	public void Update () {
		fSecond += Time.deltaTime;
		if (fSecond >= HourDurationInSeconds) {
			fSecond = 0;
			if (hour < NumberOfHours-1) {
				hour++;
			}else hour = 0;
		}
		c1 = hour;
		// c2 is the following hour, wrapping 23 to 0 with 24 hours.
		c2 = hour+1; if (c2 > NumberOfHours-1) c2 = 0;
		t = fSecond / HourDurationInSeconds;
	}
	
	public void OnApplicationQuit () {
		instance = null;
	}

	/// <summary>
	/// The timestamp is in milliseconds. For 4,000,000 ms, s is 4000 seconds; with 900-second hours
	/// a day is 21,600 seconds, so the remainder stays 4000, and 4000 / 900 gives hour 4.
	/// </summary>
	public int ClampHour (long serverTime) {
		long s = (serverTime / 1000);
		int secondsPerDay = HourDurationInSeconds * NumberOfHours;
		s -= (long)(Mathf.Floor(s / secondsPerDay) * secondsPerDay);
		s = s / HourDurationInSeconds;
		return (int)s;
	}
	
	/// <summary>
	/// Same input gives 4000 - 4*900 = 400 seconds into the current hour.
	/// </summary>
	public int ClampSeconds (long serverTime) {
		long s = (serverTime / 1000);
		s -= (long)(Mathf.Floor(s / HourDurationInSeconds) * HourDurationInSeconds);
		return (int)s;
	}

}
