/*
 * Lets a spent stage drift away and fade. StartDetach swaps in newMaterial, stops the exhaust
 * particles and plays the optional sound. From then on, each frame moves the object along
 * direction per second, lowers its alpha in a straight line from 1 toward 0 over fadetime seconds,
 * and destroys it once that time has passed.
 */
using UnityEngine;

public class Rocket_fadeintoNothingness : MonoBehaviour {

	bool started = false;
	
	public float fadestart;
	public float fadetime;
	private float timecounter;
	
	private Vector3 direction;
	
	public Material newMaterial;
	public ParticleSystem[] exhausts;
	public AudioSource detachsound;
	
	public void StartDetach(Vector3 thedirection){
		started = true;
		direction = thedirection;
		
		renderer.material = newMaterial;
		foreach(ParticleSystem ps in exhausts){
			ps.Stop();
		}
		if(detachsound != null)
			detachsound.Play();
	}
	
	void Update (){
		if(started){
			timecounter+=Time.deltaTime;
			transform.Translate(direction*Time.deltaTime);
			// Example: with fadetime 2 and timecounter 0.5, alpha is 1 − 0.5/2 = 0.75.
			renderer.material.color = new Color(renderer.material.color.r,renderer.material.color.g,renderer.material.color.b,1-1.0f/fadetime*timecounter);
			if(timecounter > fadetime){
				Destroy(gameObject);
			}
		}
	}
}
