using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class UnityAnalyticsIntegration : MonoBehaviour 
{
	public static void InitAnalytics()
    {
		// Must run before events are sent.
		UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");
	}

	public static void SendLoadSceneEvent(string SceneName)
	{

		// Send an event only when the user load  new scenes
		// This will have information:
		//		Scene Name
		Dictionary<string, object> EventDictionary = new Dictionary<string, object>();
		// Key names become the reported parameter names. Renaming one splits the data.
		EventDictionary.Add("SceneName", SceneName);

		SendAnalyticsEvent("LoadScene", EventDictionary);
	}

	public static void SendLevelCompleteEvent(string SceneName, bool FirstTime, int PlayThrough)
	{
	
		// Send an event only when the user completes the scene
		// This will have information:
		//		Scene Name
		Dictionary<string, object> EventDictionary = new Dictionary<string, object>();
		EventDictionary.Add("SceneName", SceneName);
		EventDictionary.Add("FirstTime", FirstTime);
		EventDictionary.Add("PlayThrough", PlayThrough);

		SendAnalyticsEvent("LevelComplete", EventDictionary);
	}
	
	public static void SendFirstBootEvent()
	{
		// Send an event only when the user first load the game.
		// This will have information:
		//		Is First Boot
		Dictionary<string, object> EventDictionary = new Dictionary<string, object>();
		EventDictionary.Add("IsFirstBoot", true);

		SendAnalyticsEvent("FirstBoot", EventDictionary);
	}

	public static void SendAnalyticsEvent(string EventName, Dictionary<string, object> EventDictionary)
	{
		AnalyticsResult ar = UnityAnalytics.CustomEvent(EventName, EventDictionary);
		// Failures are only logged. The event is not retried.
		if (ar != AnalyticsResult.Ok)
		{
			Debug.Log("SendAnalyticsEvent, " + EventName + "failed with result: " + ar);
		}
    }
}
