/*
 * Base class for HUD buttons. Awake finds the Button, Lock and Status children and a progress bar,
 * and Init binds an AI and the click handler. Subclasses set the look in UpdateButtonState.
 * Enabled (full alpha, collider on) and locked (lock icon shown) are separate flags.
 */
using UnityEngine;
using System.Collections;
using AI;

public abstract class HUDButton : MonoBehaviour, IHUDButton {

	protected AI.Subcommandante ai;
	
	protected tk2dSprite button;
	protected tk2dSprite lockIcon;
	protected tk2dTextMesh statusText;
	
	protected ProgressbarMenu progressBar;
	
	protected bool buttonEnabled;
	protected bool locked;

	public virtual void Awake(){
		button = transform.FindChild("Button").GetComponent<tk2dSprite>();
		lockIcon = transform.FindChild("Lock").GetComponent<tk2dSprite>();
		statusText = transform.FindChild("Status").GetComponent<tk2dTextMesh>();
		
		progressBar = GetComponentInChildren<ProgressbarMenu>();
	}
	
	public virtual void Init(AI.Subcommandante ai)
	{
		this.ai = ai;
		// Reset removes the click handler, so the add below leaves exactly one subscription even
		// when Init repeats.
		Reset();
		gameObject.GetComponent<tk2dUIItem>().OnClick += this.OnClick;
	}

	public virtual void Reset(){
		progressBar.Reset();
		UpdateButtonState();
		// After Reset alone, clicks reach no handler until Init runs again.
		gameObject.GetComponent<tk2dUIItem>().OnClick -= this.OnClick;

	}
	
	protected virtual void OnClick(){}
	
	protected abstract void UpdateButtonState();

	public void ShowProgressBar(float time){

		// Input is disabled for the countdown. After time seconds, ResetButton calls
		// UpdateButtonState, and the subclass decides whether the button comes back.
		DisableButton();
		progressBar.DoCountown(time);
		StartCoroutine(ResetButton(time));
	}
	
	IEnumerator ResetButton(float time){
		yield return new WaitForSeconds(time);
		UpdateButtonState();
	}

	public void EnableButton()
	{
		button.color = new Color(1f, 1f, 1f, 1f);
		// The collider that takes input sits on the sprite's parent, not on the sprite.
		button.transform.parent.collider.enabled = true;
		buttonEnabled = true;
	}
	
	public void DisableButton()
	{
		button.color = new Color(1f, 1f, 1f, 0.25f);
		button.transform.parent.collider.enabled = false;
		buttonEnabled = false;
	}
	
	public void LockButton()
	{
		lockIcon.renderer.enabled = true;
		locked = true;
	}
	
	public void UnlockButton()
	{
		lockIcon.renderer.enabled = false;
		locked = false;
	}
}
