/*
 * Loader screen that shows a download notice with a start button. Pressing the button logs a
 * message and loads scene_0 through the loadLevel coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Loader
{
	public class FetchOBB : MonoBehaviour
	{
		public GUISkin skin;

		private string originalAssetBundleName = "ch.elladex.games.firststrike";
		private string nextScene = "scene_0";
		private string errorMessage = "An ERROR occurred. Please try again later.";
		
		private string expPath;
		
		private bool downloadStarted;

		private bool showDL = false;
		private bool showError = false;

		void OnGUI()
		{
			GUI.skin = skin;
			
			if(showDL == true)
			{
				// Each element is centred by subtracting half its width from half the screen
				// width. For example, the 360-wide label starts at Screen.width/2 - 180.
				GUI.Label(new Rect(Screen.width/2-(360/2), Screen.height/4-20, 360, 45), "FirstStrike needs to download approximately 60 MB of game content.");
				GUI.Label(new Rect(Screen.width/2-(360/2), Screen.height/4+(70/2), 360, 100), "It's recommended to use a WIFI connection.", "blueLabel");
				// GUI.Button returns true only in the OnGUI pass where the press happens, so each
				// press starts one loadLevel coroutine.
				if(GUI.Button(new Rect(Screen.width/2-(160/2), Screen.height/2+(100/2), 160, 40), "Start Download"))
				{
					Debug.Log("not on android device -> skipping obb loading");
					StartCoroutine(loadLevel());
				}
			}
		}

		// Use this for initialization
		void Start ()
		{
			showDL = true;
		}

		public IEnumerator loadLevel()
		{
			// Yielding once makes the scene load happen on a later frame, outside the OnGUI call.
			yield return true;
			Application.LoadLevel(nextScene);

		}
	}
}
