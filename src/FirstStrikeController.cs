/*
 * Runs the HUD button for a first strike. The button is unlocked and enabled only while the
 * alliance's total rocket count is at least the first-strike minimum. That count is checked again
 * on each rocket-count event from the AI's DME. A click hands the strike to the player and
 * disables the button until the next such event.
 */
using UnityEngine;
using AI;

public class FirstStrikeController : HUDButton {
	
	private bool IsAvailable;
	private Player player;

	public tk2dSprite[] minirockets;

	public override void Awake()
	{
		base.Awake();

		player = GameObject.Find("Player1Control").GetComponent<Player>();

		// Needs at least nine entries in minirockets and children named Minirockets/Rocket1 to
		// Rocket9. Each sprite is set to the holder frame and starts hidden.
		for(int i = 0; i < 9; i++)
		{
			minirockets[i] = transform.FindChild("Minirockets/Rocket"+(i + 1)).gameObject.GetComponent<tk2dSprite>();
			minirockets[i].spriteId = minirockets[i].GetSpriteIdByName("2a_missile-holder");
			minirockets[i].renderer.enabled=false;

		}
	}
	
	public void OnDestroy(){
		try
		{
			ai.DME.MinRocketsForFSUpdateEvent -= this.OnMinRocketsForFSUpdate;
		}
		catch(System.Exception){}
	}

	public override void Init(Subcommandante ai)
	{
		base.Init(ai);
		// base.Init has already run Reset, which cleared IsAvailable; this sets the real value.
		// For example, with a threshold of 3, a total of 2 rockets gives "low arsenal".
		IsAvailable = ai.DME.NumRocketsTotal >= AISettings.MIN_ROCKETS_NEEDED_FOR_FIRSTSTRIKE;

		UpdateButtonState();

		// Removing the handler before adding it keeps exactly one handler when Init runs again
		// after a reset.
		ai.DME.MinRocketsForFSUpdateEvent -= this.OnMinRocketsForFSUpdate;
		ai.DME.MinRocketsForFSUpdateEvent += this.OnMinRocketsForFSUpdate;
	}

	public override void Reset()
	{
		IsAvailable = false;
		base.Reset();
	}
	
	protected override void OnClick()
	{
		base.OnClick();
		player.SelectFirstStrike();
		// The button stays disabled until the next rocket-count event calls UpdateButtonState.
		DisableButton();
	}
	
	private void OnMinRocketsForFSUpdate(object sender, MinRocketsForFSArgs e)
	{
		IsAvailable = e.NumRocketsTotal >= AISettings.MIN_ROCKETS_NEEDED_FOR_FIRSTSTRIKE;
		UpdateButtonState();
	}
	
	protected override void UpdateButtonState()
	{
		if(IsAvailable)
		{
			UnlockButton();
			EnableButton();

			statusText.text = "ready";
			statusText.Commit();
		}
		else
		{
			LockButton();
			DisableButton();
			
			statusText.text = "low arsenal";
			statusText.Commit();

		}
	}
}
