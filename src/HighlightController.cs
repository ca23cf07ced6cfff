/*
 * Runs the HUD button that highlights alliances, with availability set only by the tech tree's
 * highlighting events. A click highlights the nations of every enemy alliance and of the player's
 * own. It then runs a cooldown, after which the value from the last event decides the state again.
 */
using UnityEngine;
using AI;

public class HighlightController : HUDButton {
	
	private bool IsAvailable;
	private Player player;
	
	public override void Awake()
	{
		base.Awake();

		player = GameObject.Find("Player1Control").GetComponent<Player>();
	}
	
	public void OnDestroy(){
		try
		{
			ai.TechTree.HighlightingUpdateEvent -= this.OnHighlightingUpdate;
		}
		catch(System.Exception){}
	}

	public override void Init(AI.Subcommandante ai)
	{
		base.Init(ai);
		
		// IsAvailable is false after base.Init's Reset, so the button shows "locked" until the
		// first event arrives.
		UpdateButtonState();
		
		// Removing first keeps exactly one handler when Init runs again.
		ai.TechTree.HighlightingUpdateEvent -= this.OnHighlightingUpdate;
		ai.TechTree.HighlightingUpdateEvent += this.OnHighlightingUpdate;
	}
	
	public override void Reset()
	{
		IsAvailable = false;
		
		base.Reset();
	}
	
	protected override void OnClick()
	{
		base.OnClick();

		// now we trigger the highlight event
		foreach(AIWrapper e in AIGame.Instance.EnemyAIs)
			e.HighlightAllianceNations();
		
		player.AssignedAI.Wrapper.HighlightAllianceNations();

		statusText.text = "cooldown";
		statusText.Commit();
		
		// ShowProgressBar disables the button. After the cooldown it is enabled again only if
		// IsAvailable is still true.
		ShowProgressBar(AISettings.HUD_HIGHLIGHTING_COOLDOWN);
	}
	
	private void OnHighlightingUpdate(object sender, HighlightingArgs e)
	{
		IsAvailable = e.IsAvailable;
		UpdateButtonState();
	}
	
	protected override void UpdateButtonState()
	{
		if(IsAvailable)
		{
			statusText.text = "ready";
			statusText.Commit();
			
			UnlockButton();
			EnableButton();
		}
		else
		{
			LockButton();
			DisableButton();
			
			statusText.text = "locked";
			statusText.Commit();
		}
	}
}
