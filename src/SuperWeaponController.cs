/*
 * Runs the HUD button for the alliance's super weapon. It keeps the latest weapon type and state
 * from tech tree events and maps the state to a sprite, enabled and locked flags, and a status
 * label. Clicks go to the alliance's SuperWeaponManager, which also sets the label directly during
 * research and building.
 */
using System;
using UnityEngine;
using AI;

public class SuperWeaponController : HUDButton {

	// current weapon info for status check
	private TechTreeSuperWeapon.WeaponTypes currentWeaponType;
	private TechTreeSuperWeapon.WeaponStates currentWeaponState;

	public override void Init(AI.Subcommandante ai)
	{
		base.Init (ai);
		// Uses the values Reset just set, so the button starts locked with the idle sprite.
		UpdateButtonState();
		ai.TechTree.SuperWeaponUpdateEvent += this.OnSuperWeaponUpdate;
	}

	public void OnDestroy(){
		try
		{
			ai.TechTree.SuperWeaponUpdateEvent -= this.OnSuperWeaponUpdate;
		}
		catch(System.Exception){}
	}
	
	public override void Reset()
	{
		// These are set before base.Reset so that its UpdateButtonState shows the Idle look.
		currentWeaponType = TechTreeSuperWeapon.WeaponTypes.NONE;
		currentWeaponState = TechTreeSuperWeapon.WeaponStates.Idle;
		
		base.Reset();
	}
	
	protected override void OnClick()
	{
		// Does not call base.OnClick; all state checks happen in the manager.
		ai.DME.Alliance.SuperWeaponManager.OnSuperWeaponControllerClicked();
	}
	
	private void OnSuperWeaponUpdate(object sender, SuperWeaponArgs e)
	{
		currentWeaponType = e.WeaponType;
		currentWeaponState = e.WeaponState;

		UpdateButtonState();
	}
	
	public void SetButtonStatusLabel(string text)
	{
		statusText.text = text;
		statusText.Commit();
	}
	
	protected override void UpdateButtonState()
	{
		// Only CanBuild and CanUse enable and unlock the button. Idle, CanResearch and any other
		// state show the generic idle sprite, locked and disabled.
		switch(currentWeaponState)
		{
			case TechTreeSuperWeapon.WeaponStates.Idle:
				button.spriteId = button.GetSpriteIdByName("Superweapon_Idle");
				DisableButton();
				LockButton();
				SetButtonStatusLabel("locked");
				break;
			case TechTreeSuperWeapon.WeaponStates.CanResearch:
				button.spriteId = button.GetSpriteIdByName("Superweapon_Idle");
				DisableButton();
				LockButton();
				SetButtonStatusLabel("unresearched");
				break;
			case TechTreeSuperWeapon.WeaponStates.CanBuild:
				// The sprite name is the weapon type and the state joined by an underscore, so
				// TSAR in CanBuild gives "TSAR_CanBuild".
				button.spriteId = button.GetSpriteIdByName(currentWeaponType.ToString() + "_" + currentWeaponState.ToString());
				EnableButton();
				UnlockButton();
				SetButtonStatusLabel("ready to build");
				break;
			case TechTreeSuperWeapon.WeaponStates.CanUse:
				button.spriteId = button.GetSpriteIdByName(currentWeaponType.ToString() + "_" + currentWeaponState.ToString());
				EnableButton();
				UnlockButton();
				SetButtonStatusLabel("ready");
				break;
			default:
				button.spriteId = button.GetSpriteIdByName("Superweapon_Idle");
				DisableButton();
				LockButton();
				SetButtonStatusLabel("locked");
				break;
		}
	}
}
