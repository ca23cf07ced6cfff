/*
 * Stand-in for EvdarelCommon, the studio's helper library: PlayerPrefsCommon (preferences; here it hands
 * every call on to UnityEngine.PlayerPrefs, the same store the game also uses directly) and
 * AnalyticsCommon (Flurry-style events and Google Universal Analytics hits; here every call is written
 * with Debug.Log and kept in AnalyticsCommon.LoggedEvents).
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvdarelCommon
{
	public class PlayerPrefsCommon
	{
		public PlayerPrefsCommon()
		{
		}

		public static int GetInt(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static string GetString(string key, string defaultValue)
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}

	public static class AnalyticsCommon
	{
		// Google Universal Analytics event keys and social interactions.
		public const string GUA_EV_GAME_OVER_LOST = "GameOver:Lost";
		public const string GUA_EV_GAME_OVER_WON = "GameOver:Won";
		public const string GUA_EV_GAME_OVER_TRUE_ENDING = "GameOver:TrueEnding";
		public const string GUA_SMI_FB_STATUS = "Facebook:Status";
		public const string GUA_SMI_TWITTER_STATUS = "Twitter:Status";
		public const string GUA_SMI_TWITTER_STATUS_OK = "Twitter:Status:OK";
		public const string GUA_SMI_TWITTER_STATUS_FAIL = "Twitter:Status:Fail";

		/// <summary>
		/// Stand-in only: every call in order, as written to the log, e.g. "logEvent SocialMedia:Twitter:Statusupdate",
		/// "logEvent X timed", "endTimedEvent X", "GUAEventHit GameOver:Won", "GUASocialHit Twitter:Status http://...".
		/// Lock on the list when reading it while the game may run.
		/// </summary>
		public static readonly List<string> LoggedEvents = new List<string>();

		public static void startSession(string apiKey)
		{
			Log("startSession");
		}

		public static void logEvent(string eventName)
		{
			Log("logEvent " + eventName);
		}

		public static void logEvent(string eventName, bool isTimed)
		{
			Log("logEvent " + eventName + (isTimed ? " timed" : ""));
		}

		public static void endTimedEvent(string eventName)
		{
			Log("endTimedEvent " + eventName);
		}

		public static void GUAEventHit(string eventKey)
		{
			Log("GUAEventHit " + eventKey);
		}

		public static void GUASocialHit(string socialInteraction, string target)
		{
			Log("GUASocialHit " + socialInteraction + (string.IsNullOrEmpty(target) ? "" : " " + target));
		}

		static void Log(string entry)
		{
			lock (LoggedEvents) {
				LoggedEvents.Add(entry);
			}
			Debug.Log("[Analytics] " + entry);
		}
	}
}
