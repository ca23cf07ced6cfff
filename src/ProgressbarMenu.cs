/*
 * Shows a bar whose front sprite width is a fraction of the width it had at start. DoCountown
 * shows the bar, grows it from empty to full over the given number of seconds, then hides it.
 * Reset sets a flag that makes a running countdown stop at its next frame, then clears the flag
 * after a short wait.
 */
using UnityEngine;
using System.Collections;

public class ProgressbarMenu : MonoBehaviour {



	public tk2dSlicedSprite back;
	public tk2dSlicedSprite front;
	private float hundredpercent;
	
	private bool coroutineexit;
	// Use this for initialization
	void Start () {
		// The width set in the scene becomes the full width, so Updatepercentage(1) restores it.
		// Any Updatepercentage call made before Start has run would scale from zero.
		hundredpercent = front.dimensions.x;
		Deactivate();
	}
	
	
	public void Updatepercentage(float perc){
		front.dimensions=new Vector2(hundredpercent*perc,front.dimensions.y);
	}

	public void Activate(){
		front.renderer.enabled=true;
		back.renderer.enabled=true;
		Updatepercentage(0);
	}
	
	public void Deactivate(){
		front.renderer.enabled=false;
		back.renderer.enabled=false;
	}
	
	public void DoCountown(float timer){
		Activate();
		StartCoroutine(ProgressAndDeactivate(timer));
	}
	
	
	public IEnumerator ProgressAndDeactivate(float timer){
		float i=0;
		while(i<timer){
			// Example: with timer 2 and i at 0.5 s, the fraction is 0.25, so the bar shows a
			// quarter of its width. If timer is 0, the loop never runs and the bar hides at once.
			Updatepercentage(1f/timer*i);
			if(coroutineexit){
				yield break;
			}
				yield return new WaitForEndOfFrame();
			i=i+Time.deltaTime;
		}
		Deactivate();
	} 
	
	public void Reset(){
		StartCoroutine(CoroutineKiller());
		Deactivate();
	}
	
	public IEnumerator CoroutineKiller(){
		coroutineexit = true;
		// The flag must stay set for at least one frame so that a countdown waiting at end of
		// frame sees it before it is cleared.
		yield return new WaitForSeconds(0.2f*Time.timeScale);
		coroutineexit = false;
	}
}
