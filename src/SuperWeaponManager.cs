/*
 * Moves one alliance's super weapon through research, building and use. Each stage is a timed
 * ProgressDelay coroutine whose end calls OnProgressDone, which reads the tech tree's current
 * state and reports the matching step. For the player's alliance it also drives the shared HUD
 * button it finds by name. Reset starts CoroutineKiller, which opens a short window in which
 * delays started before the reset stop themselves. Most methods use techTree, so Init must run
 * before them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AI;

public class SuperWeaponManager : MonoBehaviour {

	private AI.TechTreeSuperWeapon.WeaponTypes _assignedType;
	public AI.TechTreeSuperWeapon.WeaponTypes AssignedType{
		get { return _assignedType; }
	}

	AI.TechTree techTree;
	SuperWeaponController superWeaponController;
	IHUDButton hudButton;

	public void Init(TechTree techTree)
	{
		// Reset runs before techTree is stored. On the first Init hudButton is still null, so the
		// lock step is skipped.
		Reset();
		this.techTree = techTree;

		superWeaponController = GameObject.Find("Do_NewSuperWeapon_").GetComponent<SuperWeaponController>();
		hudButton = superWeaponController;
	}
	
	public void Reset() {
		StartCoroutine(CoroutineKiller());

		_assignedType = TechTreeSuperWeapon.WeaponTypes.NONE;
		progressRunning = false;

		if(hudButton != null)
		{
			hudButton.LockButton();
			hudButton.DisableButton();
		}
	}

	public void BuildSuperWeapon()
	{
		OnSuperWeaponControllerClicked();
	}
	
	public void ResearchSuperWeapon(TechTreeSuperWeapon.WeaponTypes weaponType) {

		// A weapon type can be assigned only once until Reset; a second call throws.
		if(_assignedType == TechTreeSuperWeapon.WeaponTypes.NONE)
		{
			_assignedType = weaponType;
			StartCoroutine(ProgressDelay());
			
			if(techTree.IsPlayer){
				hudButton.UnlockButton();
				// GetProgressTime reads the current state, so this gives the research time while
				// the state is CanResearch.
				hudButton.ShowProgressBar(GetProgressTime());
				superWeaponController.SetButtonStatusLabel("researching");
			}

		} else {
			throw new Exception("Trying to reassing a SuperWeapon");
		}
	}

	public void OnSuperWeaponControllerClicked()
	{
		// Building starts only in CanBuild with no delay running, so clicks during research or
		// building start nothing. In CanUse the player picks a target, and the button stays
		// disabled until confirm, abort or homecoming enables it again.
		if(techTree.GetSuperWeaponState(_assignedType) == TechTreeSuperWeapon.WeaponStates.CanBuild && !progressRunning)
		{
			StartCoroutine(ProgressDelay());
			
			if(techTree.IsPlayer){
				hudButton.ShowProgressBar(GetProgressTime());
				superWeaponController.SetButtonStatusLabel("building");
			}
		}
		else if(techTree.GetSuperWeaponState(_assignedType) == TechTreeSuperWeapon.WeaponStates.CanUse)
		{
			if(techTree.IsPlayer){
				// moved this function call inside here - 'cause we don't need it when we click ready 3 times
				// or press building->ready twice
				GameObject.Find("Player1Control").GetComponent<Player>().SelectSuperWeapon();
				hudButton.DisableButton();
			}
		}
	}

	public void ConfirmSuperWeaponUse()
	{
		Debug.Log ("I'm confirming superweponus at Superweaponmanager: ConfirmSuperWeaponuse()");

		// Only TSAR finishes its use on confirmation. STEALTHBOMBER finishes through
		// ConfirmStealthDestroyed, and other types finish nothing here.
		if(_assignedType == TechTreeSuperWeapon.WeaponTypes.TSAR) {
			OnProgressDone();
		}
	}

	public void AbortSuperWeaponUse()
	{
		if(techTree.IsPlayer){
			hudButton.EnableButton();
		}
	}

	public void ConfirmStealthHomecoming(){

		if(_assignedType == TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER) {
			// Raises a state change for the bomber's entry without calling OnUsedSuperWeapon, then
			// enables the player's button again.
			techTree.TriggerSuperWeaponStateChange(techTree.SuperWeapons[TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER]);

			if(techTree.IsPlayer){
				hudButton.EnableButton();
			}
		}
	}

	public void ConfirmStealthDestroyed(){
		if(_assignedType == TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER) {
			OnProgressDone();
		}
	}
	
	IEnumerator ProgressDelay()
	{
		float progressTime = GetProgressTime();
		// The resets count at start records which reset generation this delay belongs to.
		int run = resets;
		progressRunning = true;

		// Sums per-frame deltaTime and checks once per frame. For example, a 10-second stage at 60
		// fps ends after about 600 frames.
		for(float i = 0.0f; i < progressTime; i += Time.deltaTime)
		{
			// Stops only while a kill window is open and at least one reset has happened since
			// this delay began.
			if(coroutineexit && run != resets){
				Debug.Log("coroutine is killed");
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("I'm saying there is a progressdelay done at Superweaponmanager: ProgressDelay()");
		progressRunning = false;
		OnProgressDone();
	}
	
	private void OnProgressDone()
	{
		// The step reported follows the state at completion. CanResearch finishes research,
		// CanBuild finishes building, CanUse finishes use, and Idle throws.
		switch(techTree.GetSuperWeaponState(_assignedType))
		{
			case TechTreeSuperWeapon.WeaponStates.Idle:
			   throw new Exception("SuperWeaponManager::OnProgressDone with State Idle. Should never happen");
			case TechTreeSuperWeapon.WeaponStates.CanResearch:
			   techTree.OnResearchedSuperWeapon(_assignedType);
			   break;
            case TechTreeSuperWeapon.WeaponStates.CanBuild:
			   techTree.OnBuiltSuperWeapon(_assignedType);
			    break;
			case TechTreeSuperWeapon.WeaponStates.CanUse:
			   techTree.OnUsedSuperWeapon(_assignedType);
			    break;
			default:
				break;
		}

		if(techTree.IsPlayer){
			hudButton.EnableButton();
		}
	}

	private float GetProgressTime()
	{
		// Looks up the time per weapon type for CanResearch or CanBuild. Any other state falls
		// back to 30 seconds with a warning.
		if(techTree.GetSuperWeaponState(_assignedType) == TechTreeSuperWeapon.WeaponStates.CanResearch)
			return AISettings.TIME_TO_RESEARCH_SUPERWEAPON[_assignedType];
		if(techTree.GetSuperWeaponState(_assignedType) == TechTreeSuperWeapon.WeaponStates.CanBuild)
			return AISettings.TIME_TO_BUILD_SUPERWEAPON[_assignedType];

		Debug.LogWarning("Warning! SuperWeaponManager::GetProgressTime falling back to default [30 sec]");
		return 30f;
	}

	bool coroutineexit;
	int resets;	// a progress started after the last kill is not stopped by it
	bool progressRunning;

	public IEnumerator CoroutineKiller(){
		resets++;
		coroutineexit = true;
		// WaitForSeconds counts scaled time, so scaling by Time.timeScale keeps the window at
		// about 0.2 real seconds while timeScale is positive.
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		coroutineexit = false;
	}

}
