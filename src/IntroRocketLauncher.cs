/*
 * While launching is set, fires dummy rockets between randomly chosen nations at random intervals.
 * It can also destroy all of its child objects.
 */
using UnityEngine;

public class IntroRocketLauncher : MonoBehaviour {

	public bool launching;
	
	public float randominterval = 3f;
	public float waittime = 3f;
	
	public LookUpTextureColor texlooker;

	void Update () {
	
		if (launching) {
			timecounter -= Time.deltaTime;
			
			if (timecounter <= 0){
				// The next launch comes after waittime plus up to randominterval seconds, which is
				// 3 to 6 seconds with the defaults. timecounter starts at 0, so the first rocket
				// fires on the first frame with launching set.
				timecounter = waittime + Random.value * randominterval;
				print ("launching rocket");
				
				// The target and the firing nation are drawn separately, so they can be the same
				// nation. The last argument to FireDummyRocket is 0, 1 or 2.
				Vector3 target = texlooker.allnations[Mathf.FloorToInt(Random.value * texlooker.allnations.Length)].transform.position;
				RocketBase rb = texlooker.allnations[Mathf.FloorToInt(Random.value * texlooker.allnations.Length)].rocketbase;
				rb.FireDummyRocket(target, (Mathf.FloorToInt(Random.value * 3)));
				
			}
		}
	
	}
	
	public void DestroyMyRockets(){
		foreach (Transform t in this.transform) {
			if(t) {
				Destroy(t.gameObject);}
		}
	
	}
	
	private float timecounter;
}
