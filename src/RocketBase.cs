/*
 * Launches attack, intercept and dummy rockets from this object. Each launch first turns the base
 * toward the target, using the up direction recorded at Start. It then creates an empty parent at
 * the base's position and rotation and instantiates the chosen prefab as that parent's child. The
 * target is handed to the rocket's own component, and the parent is moved under introrock. Only
 * attack rockets are reported to AI.RocketMap.
 */
using UnityEngine;

public class RocketBase : MonoBehaviour {
	
	public GameObject[] basicrockets;
	public GameObject[] advancedrockets;
	public GameObject[] dummyrockets;
	public GameObject interceptrocket;
	public GameObject advancedinterceptrocket;
	public Transform rockettarget;
	
	public Transform introrock;
	
	/// <summary>
	/// Recorded once because LookAt changes transform.up. Reusing the first value gives every
	/// launch the same roll instead of one that drifts from the previous aim.
	/// </summary>
	public Vector3 initialup;
	
	void Start(){
		initialup = transform.up;
	}
	
	
	public void FireRocket(Vector3 target, bool upgrade, int type, Nation firingNation, Nation targetNation) {
		// Turning comes first so that the wrapper and the prefab both take the aimed rotation.
		transform.LookAt(target,initialup);
		
		GameObject rocketObj = new GameObject();
		
		rocketObj.transform.position = transform.position;
		rocketObj.transform.rotation = transform.rotation;
		
		GameObject basicorupgraded;
		if(!upgrade){
			// type must be a valid index into whichever array upgrade selects, basicrockets or
			// advancedrockets.
			basicorupgraded = Instantiate(basicrockets[type],transform.position,transform.rotation) as GameObject;
		}else{
			basicorupgraded = Instantiate(advancedrockets[type],transform.position,transform.rotation) as GameObject;
		}
		basicorupgraded.transform.parent = rocketObj.transform;
		
		// The prefab must carry a Rocket component. Otherwise GetComponent returns null and the
		// LaunchTo call fails.
		Rocket rocket = basicorupgraded.GetComponent<Rocket>();
		
		rocket.LaunchTo(target, firingNation, targetNation);
		
		rocketObj.transform.parent = introrock;
		
		// Reported after LaunchTo, so the map receives a rocket that is already in flight.
		AI.RocketMap.Instance.ReportRocketLaunch(rocket, firingNation, targetNation, target);
	}
	public void FireInterceptRocket(GameObject target, bool upgrade) {
		transform.LookAt(target.transform.position,initialup);
		
		GameObject rocketObj = new GameObject();
		rocketObj.transform.position = transform.position;
		rocketObj.transform.rotation = transform.rotation;
		
		GameObject basicorupgraded;
		if(!upgrade){
			 basicorupgraded = Instantiate(interceptrocket,transform.position,transform.rotation) as GameObject;
		}else{
			basicorupgraded = Instantiate(advancedinterceptrocket,transform.position,transform.rotation) as GameObject;
		}
		
		basicorupgraded.transform.parent = rocketObj.transform;
		Rocket_Intercept rocket = basicorupgraded.GetComponent<Rocket_Intercept>();
		// The rocket is given the GameObject itself rather than a point, so it can follow the
		// target's current position.
		rocket.LaunchAt(target);
		rocketObj.transform.parent = introrock;
	}
	
	public void FireDummyRocket(Vector3 target, int type) {
		transform.LookAt(target,initialup);
		
		GameObject rocketObj = new GameObject();
		
		rocketObj.transform.position = transform.position;
		rocketObj.transform.rotation = transform.rotation;
		
		GameObject dummyrocket;
			// Dummies have no upgraded variant and are not reported to the rocket map.
			dummyrocket = Instantiate(dummyrockets[type],transform.position,transform.rotation) as GameObject;
		
		dummyrocket.transform.parent = rocketObj.transform;
		RocketDummy rocket = dummyrocket.GetComponent<RocketDummy>();
		rocket.LaunchTo(target);
		rocketObj.transform.parent = introrock;
	}
}
