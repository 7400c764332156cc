/*
 * Times scenario phases for analytics. Each "scenariopoint" message other than "stoppoint" becomes
 * the current point. Only "draw", "dance" and "play" reset the clock, so other names are timed
 * from the last reset. A "stoppoint" message, an app pause or a quit sends the elapsed seconds
 * under the current point's name as a "GameTime" event and then clears the point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticTimeHolder : MonoBehaviour {
	private float _startTime;
	private float _elapsedTime;
	private string _curPoint;

	private void DetectScenarioPoint(string point)
	{
		if (point == "stoppoint")
		{
			SavePointTime();
			return;
		}
		_curPoint = point;
		switch (point)
		{
			case "draw":
				_startTime = Time.time;
				break;
			case "dance":
				_startTime = Time.time;
				break;
			case "play":
				_startTime = Time.time;
				break;
		}
	}

	private void SavePointTime()
	{
		// With no current point nothing is sent, so a stop followed by a pause reports only once.
		if ( string.IsNullOrEmpty (_curPoint) ) return;
		// For example, a start at 12.0 s and a stop at 47.5 s send 35.5.
		_elapsedTime = Time.time - _startTime;
		var event_params = new Dictionary<string, object> {{_curPoint, _elapsedTime}};
		Analytics.CustomEvent("GameTime", event_params);
		_curPoint = null;
	}

	void Awake () {
		Messenger.AddListener<string> ("scenariopoint", DetectScenarioPoint);
	}
	void OnDestroy () {
		if( Messenger.eventTable.ContainsKey( "scenariopoint" ) )
			Messenger.RemoveListener<string>("scenariopoint", DetectScenarioPoint);
	}
	void OnApplicationQuit () {
		SavePointTime();
	}
	void OnApplicationPause (bool pause){
		if (pause)
		{
			SavePointTime();
		}
	}

}
