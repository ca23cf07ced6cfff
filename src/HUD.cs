/*
 * Collects the HUD buttons among its children and can pin itself to the left screen edge. It
 * initialises or resets all buttons together, and a flag lets Init run only once between resets.
 */
using UnityEngine;

public class HUD : MonoBehaviour {

	HUDButton[] buttons;
	bool inited;

	public bool alignleft;

	public Camera GUICam;

	// Use this for initialization
	void Awake () {

		buttons = GetComponentsInChildren<HUDButton>();

			if (alignleft)
				if (GUICam != null)
				{
					// Takes the point at the left screen edge, half height, one unit in front of
					// the GUI camera. The HUD is placed 100 world units to its right and keeps its
					// own z.
					Vector3 newpos = GUICam.ScreenToWorldPoint(new Vector3(0.0f, Screen.height / 2f, 1.0f));
					this.transform.position = new Vector3(newpos.x + 100, newpos.y, this.transform.position.z);
				}
	}

	public void Init(AI.Subcommandante ai)
	{
		if(inited)
		{
			Debug.LogWarning("HUD has already been inited, errror!");
			return;
		}

		foreach(HUDButton b in buttons)
			b.Init(ai);
		
		inited = true;
	}

	public void Reset(){
		foreach(HUDButton b in buttons)
			b.Reset();

		inited = false;
	}
}
