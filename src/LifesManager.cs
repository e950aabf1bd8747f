/*
 * Keeps a pool of at most 10 lives in player prefs and gives back one life per 8 minutes of real
 * time. adjustLifes credits the whole ticks passed since the stored LastLifeGivenTime and moves
 * that time forward by exactly those ticks, so leftover seconds carry over. It then schedules
 * itself for the next tick. It runs on Start and whenever the app regains focus or resumes, and
 * the static API goes through the instance set in Awake.
 */
using System;
using UnityEngine;

public class LifesManager : MonoBehaviour {

	private static LifesManager instance;

	private const int giveLifeTickSeconds = 60*8;
	private const int maxLifes = 10;

	private void Awake(){
		instance = this;
	}

	private void Start () {
		adjustLifes ();
	}

	private void OnApplicationFocus(bool hasFocus){
		if (hasFocus) {
			adjustLifes ();
		}
	}

	private void OnApplicationPause(bool pauseStatus){
		if (!pauseStatus) {
			adjustLifes ();
		}
	}

	private void adjustLifes(){
		if (IsFull ())
			return;

		TimeSpan span = getPreviousLifeDiff ();
		// For example, after 20 minutes, 1200 / 480 gives 2 ticks. Two lives are added and the
		// stored time moves forward 960 s, leaving 240 s toward the next life. The clamp keeps a
		// clock set backwards at 0 and a long absence at 10.
		int tickCount = (int)(span.TotalSeconds / giveLifeTickSeconds);
		tickCount = Mathf.Clamp (tickCount, 0, maxLifes);

		if (tickCount < 1) {
			// With no full tick yet, any pending call is dropped and the check runs again when the
			// current tick ends.
			CancelInvoke ();
			Invoke ("adjustLifes", (float)getNextLifeDelay ().TotalSeconds);
			return;
		}

		DateTime newTime = getLastLiveGivenTime ().AddSeconds (tickCount * giveLifeTickSeconds);
		PlayerPrefsManager.SetString ("LastLifeGivenTime", dateToString (newTime));

		addLifes (tickCount);
	}

	private void addLifes(int value){
		if (IsFull ())
			return;

		if (value < 1)
			return;

		PlayerPrefsManager.AddInt ("LifesQte", value, 0, maxLifes, maxLifes);
		EventsManager.TriggerEvent (EventsManager.Events.LifesQteChanged);

		if (!IsFull ()) {
			CancelInvoke ();
			Invoke ("adjustLifes", (float)getNextLifeDelay ().TotalSeconds);
		}
	}

	private bool removeLifes(int value){
		if (value < 1)
			return false;

		if (value > GetQte())
			return false;

		// While the pool was full the stored time was not advanced, so it restarts from now;
		// otherwise the tick already running keeps its progress.
		if (IsFull ()) {
			PlayerPrefsManager.SetString ("LastLifeGivenTime", dateToString (DateTime.Now));
		}

		PlayerPrefsManager.AddInt ("LifesQte", -value, 0, maxLifes, maxLifes);
		EventsManager.TriggerEvent (EventsManager.Events.LifesQteChanged);
		CancelInvoke ();
		Invoke ("adjustLifes", (float)getNextLifeDelay ().TotalSeconds);

		return true;
	}

	public static int GetQte(){
		// A missing key counts as a full pool of 10.
		return PlayerPrefs.GetInt ("LifesQte", maxLifes);
	}

	public static void RefillLifes(){
		instance.addLifes (maxLifes - GetQte ());
	}

	public static bool RemoveLife(){
		return instance.removeLifes (1);
	}

	public static void AddLife(){
		instance.addLifes (1);
	}

	public static TimeSpan getNextLifeDelay(){
		TimeSpan tickSpan = new TimeSpan (0, 0, giveLifeTickSeconds);
		return tickSpan.Subtract (getPreviousLifeDiff ());
	}

	private static bool IsFull(){
		return (GetQte() >= maxLifes);
	}

	private static TimeSpan getPreviousLifeDiff(){
		DateTime previousLifeTime = getLastLiveGivenTime ();
		return DateTime.Now.Subtract (previousLifeTime);
	}

	private static DateTime getLastLiveGivenTime(){
		// With no stored time, "0" converts to the earliest DateTime, so the elapsed ticks clamp
		// to 10.
		return stringToDate (PlayerPrefs.GetString ("LastLifeGivenTime", "0"));
	}

	private static string dateToString(DateTime _dateTime){
		// ToBinary stores the DateTime's Kind together with its ticks, so FromBinary gets back the
		// same kind of time.
		Int64 ticks = _dateTime.ToBinary ();
		return ticks.ToString ();
	}

	private static DateTime stringToDate(string _string){
		Int64 ticks = Convert.ToInt64 (_string);
		return DateTime.FromBinary(ticks);
	}
}
