/*
 * Stand-in for the Prime31 iOS plugins used by the game: Etcetera (review prompt, alert view), Facebook
 * and Twitter (bindings and their event managers) and Prime31.Utils.logObject. These are device sign-in
 * services; the stand-in is never logged in, shows nothing and sends nothing: it writes with Debug.Log
 * what it would have shown or sent. Events are raised only where a device that is not logged in would
 * raise them (a Twitter login attempt fails, as there is no account to sign in with).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class EtceteraBinding
{
	public static void askForReview(int launchCount, float hoursBetweenPrompts, string title, string message, string iTunesAppId)
	{
		Debug.Log("[Etcetera] would ask for a review of app " + iTunesAppId + " after " + launchCount + " launches, every "
			+ hoursBetweenPrompts + " hours: \"" + title + "\" - " + message);
	}

	/// <summary>No one answers the alert here, so alertButtonClickedEvent is not raised.</summary>
	public static void showAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{
		Debug.Log("[Etcetera] would show alert \"" + title + "\": " + message + " [" + string.Join(", ", buttons) + "]");
	}
}

public static class EtceteraManager
{
	public static event Action<string> alertButtonClickedEvent;
}

public static class FacebookBinding
{
	public static void init()
	{
		Debug.Log("[Facebook] init: no session (not logged in)");
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		var sb = new StringBuilder();
		if (options != null) {
			foreach (var pair in options) {
				sb.Append(sb.Length == 0 ? "" : ", ").Append(pair.Key).Append("=").Append(pair.Value);
			}
		}
		Debug.Log("[Facebook] would show dialog \"" + dialogType + "\" (not logged in): " + sb);
	}

	/// <summary>No session, so no permissions.</summary>
	public static List<object> getSessionPermissions()
	{
		return new List<object>();
	}
}

public static class FacebookManager
{
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action sessionOpenedEvent;
	public static event Action reauthorizationSucceededEvent;
}

public static class TwitterBinding
{
	public static void init(string consumerKey, string consumerSecret)
	{
		Debug.Log("[Twitter] init: not logged in");
	}

	public static bool isLoggedIn()
	{
		return false;
	}

	public static bool canUserTweet()
	{
		return false;
	}

	public static bool isTweetSheetSupported()
	{
		return false;
	}

	public static void showTweetComposer(string status, string pathToImage, string link)
	{
		Debug.Log("[Twitter] would show tweet composer: \"" + status + "\" image " + pathToImage + " link " + link);
	}

	/// <summary>There is no account to sign in with, so the login fails at once.</summary>
	public static void showLoginDialog()
	{
		Debug.Log("[Twitter] would show login dialog");
		TwitterManager.RaiseLoginFailed("not logged in: no Twitter account available");
	}

	public static void postStatusUpdate(string status, string pathToImage)
	{
		Debug.Log("[Twitter] would post status update (not logged in, not sent): \"" + status + "\" image " + pathToImage);
	}
}

public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;

	internal static void RaiseLoginFailed(string error)
	{
		if (loginFailedEvent != null) {
			loginFailedEvent(error);
		}
	}
}

namespace Prime31
{
	public static class Utils
	{
		/// <summary>Writes the object with Debug.Log; dictionaries and lists are written out nested.</summary>
		public static void logObject(object obj)
		{
			var sb = new StringBuilder();
			Append(sb, obj, 0);
			Debug.Log(sb.ToString());
		}

		static void Append(StringBuilder sb, object obj, int depth)
		{
			string indent = new string(' ', depth * 2);
			var dict = obj as IDictionary;
			var list = obj as IList;
			if (dict != null) {
				sb.Append("{\n");
				foreach (DictionaryEntry entry in dict) {
					sb.Append(indent).Append("  ").Append(entry.Key).Append(": ");
					Append(sb, entry.Value, depth + 1);
					sb.Append("\n");
				}
				sb.Append(indent).Append("}");
			} else if (list != null) {
				sb.Append("[\n");
				foreach (object item in list) {
					sb.Append(indent).Append("  ");
					Append(sb, item, depth + 1);
					sb.Append("\n");
				}
				sb.Append(indent).Append("]");
			} else {
				sb.Append(obj == null ? "null" : obj.ToString());
			}
		}
	}
}
