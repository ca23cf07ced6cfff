/*
 * Interceptor that flies in a straight line from where LaunchAt found it to its target's current
 * position; the position is read again each frame, so it follows a moving target. At 0.98 progress
 * it removes a Rocket target from RocketMap, calls GotHit on the target's Weapon, spawns an
 * explosion and hides itself. Its parent object is then destroyed after a 5-second countdown;
 * losing the target destroys the parent at once.
 */
using UnityEngine;
using AI;

public class Rocket_Intercept : Weapon {
	
	public float speed = 1f;
	public float trajectoryHeight = 50f;

	
	public Transform targetTransform;
	public Weapon targetWeapon;
	public Transform launchpad;
	public Vector3 targetCord;
	
	float lerpPos = 0f;
	bool started = false;
	Vector3 startPos = new Vector3(0,0,0);
	
	public GameObject explosion;
	public GameObject dummysphere;
	public Renderer rocket;
	public Transform rockettrans;
	public float explosionradius = 5f;
	bool destroyer = false;
	public Transform introrock;
	public LineRenderer trajectory;
	
	private float destroyertime = 5f;
	
	// Use this for initialization
	void Start () {
		introrock = transform.parent.parent;
	}
	
	
	void Update () {
		
		
		// With no target assigned, including any Update before LaunchAt, the parent object is
		// destroyed.
		if(started && targetTransform)
		{
			
			Vector3 preupdatelerp = transform.position;
			
			lerpPos = Mathf.Clamp(lerpPos + Time.deltaTime * speed, 0f, 1f);
			
			targetCord = targetTransform.position;
			transform.position = Vector3.Lerp(startPos, targetCord, lerpPos);
			// Aims a little above the target along its up axis; the offset shrinks to zero as
			// progress reaches 1.
			rockettrans.LookAt(targetCord+ targetTransform.up*2*(1f-lerpPos));
			
			if(lerpPos >= 0.98)
			{
				started = false;
				Explode();
			}
		}else if(!targetTransform)
		{
			Destroy(gameObject.transform.parent.gameObject);
		}
		
		if(destroyer)
		{
			destroyertime-=Time.deltaTime;
			
			if(destroyertime <= 0)
			{
				Destroy(gameObject.transform.parent.gameObject);
			}
		}
		
	}
	
	public void LaunchAt(GameObject targetGO)
	{
		
		lerpPos = 0f;
		
		targetTransform = targetGO.transform;
		
		Vector3 distVec = transform.position - targetTransform.position;
		
		startPos = transform.position;
		targetCord = targetGO.transform.position;
		// The target's Weapon is looked up three parents above the object passed in.
		targetWeapon = targetGO.transform.parent.parent.parent.gameObject.GetComponent<Weapon>();
		
		started = true;
	}
	
	void Explode() {
		
		if(targetWeapon is Rocket)
		{
			RocketMap.Instance.RemoveRocket(targetWeapon as Rocket);
		}
		
		targetWeapon.GotHit();
		
		GameObject ex = Object.Instantiate(explosion, transform.position, transform.rotation) as GameObject;
		ex.transform.parent = introrock;
		
		rocket.enabled = false;
		destroyer = true;
		
	}
	
	public void SelfDestroy()
	{
		destroyer = true;
	}
}
