/*
 * Points a set of rings at the globe and switches them on one after another, each ring drawing
 * itself when enabled; only the outermost enabled ring shows its shadow, and disabling this object
 * turns every ring off.
 */
using UnityEngine;
using System.Collections;

public class ringadjuster : MonoBehaviour {
	public Transform theEarth;
	public SphereLinerenderer[] thelines;
	public vectorcircle[] circles;

	public GameObject[] shadows;

	public Material bluematerial;
	public Material orangematerial;

	// Use this for initialization
	void Start () {
	}
	
	public void LookAtCore(){
	theEarth = GameObject.Find("finalglobe").transform;
	this.gameObject.transform.LookAt(theEarth);
	}
	
	public IEnumerator DrawTheLines(bool one, bool two, bool three, bool icbmup, bool color){
	
	// Materials are set before any circle is enabled because vectorcircle builds its line from
	// lineMat when enabled; a true color picks orange.
	for(int i=0;i<circles.Length;i++){
	if(color){
	circles[i].lineMat=orangematerial;
	}
	else{
	circles[i].lineMat=bluematerial;	
	}
	}
	
	LookAtCore();

	if(one){
	circles[0].enabled=true;
		if(!two && !three){
		shadows[0].SetActiveRecursively(true);
		shadows[0].renderer.enabled=true;
		}
	}
	
	// Scaling the wait by timeScale makes each step about 0.2 real seconds, for example 0.4 scaled
	// seconds at timeScale 2.
	yield return new WaitForSeconds(0.2f*Time.timeScale);
	if(two){
	circles[1].enabled=true;
		if(!three){
		shadows[1].SetActiveRecursively(true);
		shadows[1].renderer.enabled=true;
		}
	}

	yield return new WaitForSeconds(0.2f*Time.timeScale);
	if(three){
		// The third ring uses circle and shadow 3 when icbmup is set, otherwise 2.
		if(icbmup){
		circles[3].enabled=true;
		shadows[3].SetActiveRecursively(true);
		shadows[3].renderer.enabled=true;
		}
		else{
		circles[2].enabled=true;
		shadows[2].SetActiveRecursively(true);
		shadows[2].renderer.enabled=true;
		}
	}
	
	} 
	
	void OnDisable(){
	for(int i=0;i<circles.Length;i++){
	circles[i].enabled=false;
	}	
	}
}
