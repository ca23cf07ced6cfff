/*
 * Shows tutorial pages on an overlay, one after the other, each page only once. While a page is
 * up the game is paused (slowed to 0.01 like the research menu, and the player's input stops);
 * the overlay's button shows the next page or, after the last, closes the overlay and restores
 * the game. The pages have blank placeholder art: the overlay only names the page.
 *
 * Fields the scene sets: overlay (hidden until a page shows; holds pageText and nextButton),
 * pageText, nextButton. The Tutorial itself sits on an object that stays active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
	public GameObject overlay;
	public tk2dTextMesh pageText;
	public tk2dUIItem nextButton;

	private static Tutorial _instance;
	private List<int> shownPages = new List<int>();
	private Queue<int> pendingPages = new Queue<int>();
	private bool showing = false;
	private bool alertViewShown = false;
	private float storedTimeScale = 1f;
	private bool storedPause = false;
	private Player player;

	void Awake()
	{
		_instance = this;
		overlay.SetActive(false);
	}

	void Start()
	{
		player = GameObject.Find("Player1Control").GetComponent<Player>();
		Shell.Instance.AlertViewEvent += OnAlertView;
	}

	void OnEnable()
	{
		nextButton.OnClick += NextPage;
	}

	void OnDisable()
	{
		nextButton.OnClick -= NextPage;
	}

	void OnAlertView(object sender, System.EventArgs e)
	{
		alertViewShown = ((Shell.AlertViewEventArgs)e).IsActive;
	}

	/// <summary>
	/// Shows the pages not shown before, pausing the game meanwhile (all callers ask for the pause).
	/// </summary>
	public void ShowTutorial(int[] pages, bool pause)
	{
		foreach (int page in pages) {
			if (!shownPages.Contains(page) && !pendingPages.Contains(page)) {
				pendingPages.Enqueue(page);
			}
		}
		if (!showing && pendingPages.Count > 0) {
			showing = true;
			Shell.Instance.Menuswitcher.DisableFastPlay();
			storedTimeScale = Time.timeScale;
			storedPause = player.GetPause();
			Time.timeScale = 0.01f;
			Time.fixedDeltaTime = Time.timeScale * 0.02f;
			player.SetPause(true);
			overlay.SetActive(true);
			ShowPage(pendingPages.Dequeue());
		}
	}

	/// <summary>
	/// Waits until nothing else is shown (another page, an alert view, a menu other than the
	/// in-game one, the radial menu), then shows the pages.
	/// </summary>
	public IEnumerator ShowTutorialDelayed(int[] pages, bool pause)
	{
		while (SomethingElseShown()) {
			yield return new WaitForEndOfFrame();
		}
		ShowTutorial(pages, pause);
	}

	bool SomethingElseShown()
	{
		return showing
			|| alertViewShown
			|| Shell.Instance.Menuswitcher.currentMenu != Menuswitcher.MainMenus.InGame
			|| player.GetPause()
			|| player.selectedcommand != Player.Command.none;
	}

	void ShowPage(int page)
	{
		shownPages.Add(page);
		pageText.text = "tutorial " + page;
		pageText.Commit();
	}

	void NextPage()
	{
		if (!showing) {
			return;
		}
		if (pendingPages.Count > 0) {
			ShowPage(pendingPages.Dequeue());
			return;
		}
		showing = false;
		overlay.SetActive(false);
		Time.timeScale = storedTimeScale;
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
		player.SetPause(storedPause);
	}

	public static Tutorial Instance
	{
		get { return _instance; }
	}
}
