/*
 * Flies a stealth bomber from the firing alliance's emblem to a target point and back, damaging
 * the nations under a fixed pattern of points around the target. LaunchTo stores the launch data
 * and starts StartAnimation, which records the start and end facing and the path length, then
 * hands over to AnimateFlightPath. That coroutine turns this pivot transform between the two
 * facings so the child bomber sweeps along an arc. It fades the cloak in and out mid-flight, calls
 * Explode once during the bombing clip, flies back and reports home before destroying its parent
 * object. GotHit reports the loss to the alliance instead.
 */
using AI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StealthBomber : Weapon, ISuperWeapon
{
	/// <summary>
	/// Radius of the outer damage ring; the inner ring uses half of it, so the rings sit 2 and 4
	/// local units from the impact point.
	/// </summary>
	private float explosionradius = 4f;
	private Nation firingNation;
	private Nation targetNation;
	/// <summary>
	/// Read once in LaunchTo; homecoming and loss are reported to this alliance's superweapon
	/// manager.
	/// </summary>
	private AI.Alliance belongingAlliance;

	/// <summary>
	/// Tracks the cloak state so AnimateFlightPath starts each ToggleCloak coroutine once rather
	/// than on every frame.
	/// </summary>
	public bool cloacked = false;
	/// <summary>
	/// Pivot rotation facing the launching emblem; the outbound flight interpolates from this to
	/// QuatRotationEnd, and the return flight goes the other way.
	/// </summary>
	public Quaternion QuatRotationStart;
	public Quaternion QuatRotationEnd;
	public Vector3 VectRotationStart;
	public Vector3 VectRotationEnd;
	/// <summary>
	/// Straight-line length from the emblem to the target, which also sets flight time: the path
	/// parameter grows by 10 per second, so 30 units take 3 seconds each way.
	/// </summary>
	public float distance = 0f;
	public Transform thebomber;
	public GameObject bombermodel;
	public Animation bomberanim;
	public AnimationClip[] bomberanims;
	public Material[] bombermaterials;
	public Renderer bombrenderer;
	public TrailRenderer[] bombertrails;
	public Color[] playertrails;
	public Color[] enemytrails;
	public Color[] decloacktrail;
	public Color playercolor;
	public Color enemycolor;
	public Color decloackcolor;
	public GameObject nukeprefab;
	public GameObject groundburn;
	/// <summary>
	/// Parent for the spawned nuke and burn-mark effects; it is found in Start, so Explode relies
	/// on Start having run.
	/// </summary>
	private GameObject superWeaponBaseBuilderGO;
	private float defenseWarningLerpTrigger = 0.8f;

	void Awake ()
	{
		// One life, so a single hit reaches zero in Weapon.GotHit and destroys the bomber.
		this.lives = 1;
	}

	void Start ()
	{
		superWeaponBaseBuilderGO = GameObject.Find ("SuperWeaponBaseBuilder").GetComponent<SuperWeaponBaseBuilder>().gameObject;
	}

	public void LaunchTo (Vector3 launchtarget, Nation firingNation, Nation targetNation)
	{
		this.target = launchtarget;
		this.firingNation = firingNation;
		this.belongingAlliance = firingNation.CurrentAlliance;
		this.allianceName = firingNation.currentAllianceName;
		this.targetNation = targetNation;
		defenseWarningLerpTrigger = 0.8f;

		StartCoroutine (StartAnimation (launchtarget));
	}

	IEnumerator StartAnimation (Vector3 launchtarget)
	{
		// Random delay of up to one second before the pivot is aimed.
		yield return new WaitForSeconds (Random.value * 1f);
		
		// The pivot is pointed at the emblem and then at the target to capture both end rotations;
		// the flight loop overwrites the rotation left by the last LookAt.
		this.transform.LookAt (firingNation.CurrentAlliance.AI.Wrapper.emblem.transform.position);
		this.QuatRotationStart = this.transform.rotation;
		this.VectRotationStart = this.transform.eulerAngles;
		this.transform.LookAt (launchtarget);
		this.QuatRotationEnd = this.transform.rotation;
		this.VectRotationEnd = this.transform.eulerAngles;
		
		Vector3 distvec = (launchtarget - firingNation.CurrentAlliance.AI.Wrapper.emblem.transform.position);
		distance = Vector3.Magnitude (distvec);
		
		StartCoroutine(AnimateFlightPath(launchtarget));
	}

	public IEnumerator ToggleCloak (bool cloak)
	{
		// The fade takes one second; halfway through cloaking, at i = 0.5, the cutoff is 0.5 and
		// each trail lasts 1 second instead of 2.
		float timer = 1f;
		if(cloak) {	
			for (float i = 0; i < timer; i+=Time.deltaTime) {
				float normtime = Mathf.Min ((1/timer) * i, 1f);
				bombrenderer.material.SetFloat("_Cutoff", normtime);
				for (int ii = 0; ii < bombertrails.Length; ii++) {
					bombertrails[ii].time = Mathf.Lerp(2, 0, normtime);
				}
				yield return new WaitForEndOfFrame();
			}
			
			// Trails are switched off only after shrinking to zero, and the cutoff is pinned to 1
			// because the loop can end with normtime just below 1.
			for (int ii = 0; ii < bombertrails.Length; ii++) {
				bombertrails[ii].enabled = false;
			}
			
			bombrenderer.material.SetFloat("_Cutoff", 1f);
			
		} else {
			// Uncloaking enables the trails first so they can grow back from 0 to 2 seconds during
			// the fade.
			for (int ii = 0; ii < bombertrails.Length; ii++) {
				bombertrails[ii].enabled = true;
			}
			
			for (float i = 0; i < timer; i+=Time.deltaTime) {
				float normtime = Mathf.Min ((1/timer) * i, 1f);
				bombrenderer.material.SetFloat("_Cutoff", 1f-normtime);
				for (int ii = 0; ii < bombertrails.Length; ii++) {
					bombertrails[ii].time = Mathf.Lerp(0, 2, normtime);
				}
				yield return new WaitForEndOfFrame();
			}
			bombrenderer.material.SetFloat("_Cutoff", 0f);
		}
	}

	public IEnumerator AnimateFlightPath (Vector3 launchtarget)
	{
		bomberanim.clip = bomberanims[1];
		bomberanim.Play();
		
		float movespeed = 10f;

		// i runs from 0 to distance at movespeed units per second, so normtime goes from 0 toward
		// 1 across the arc.
		for (float i = 0; i < distance; i += Time.deltaTime * movespeed) {
			Vector3 bombertarget = Vector3.zero;		
			float normtime = (1/distance) * i;
			Quaternion lastbomberrotation = thebomber.rotation;
			// Turning the pivot 0.1 further along the arc and reading the bomber's position there
			// gives a look-ahead point; the pivot is then set back to the current normtime.
			transform.rotation = Quaternion.Slerp (QuatRotationStart, QuatRotationEnd, Mathf.Min (1f, normtime + 0.1f));
			bombertarget = thebomber.transform.position;
			transform.rotation = Quaternion.Slerp (QuatRotationStart, QuatRotationEnd, normtime);
			
			// The bomber is aimed at the look-ahead point with the pivot's forward as up, but
			// moves only 5% of the way per frame, which smooths its heading.
			thebomber.LookAt (bombertarget, transform.forward);
			Quaternion newbomberrotation = thebomber.rotation;			
			thebomber.rotation = Quaternion.Lerp(lastbomberrotation, newbomberrotation, 0.05f);
			// Uncloaks once normtime reaches 0.9; the flag keeps this to one coroutine.
			if(normtime >= 0.9f && this.cloacked) {
				StartCoroutine (this.ToggleCloak(false));
				this.cloacked = false;
			}
			// Cloaking starts on the first frame normtime lies between 0.2 and 0.5.
			if(normtime >= 0.2f && !this.cloacked && normtime <= 0.5f ) {
				StartCoroutine (this.ToggleCloak(true));	
				this.cloacked = true;
			}
			yield return new WaitForEndOfFrame();
		}
				
		// Bombing clip: Explode fires once, on the first frame after a third of the clip's length
		// has passed.
		bomberanim.clip = bomberanims[0];
		bomberanim.Play();
		bool hasexploded = false;
		float currenttime = 0f;
		while (bomberanim.isPlaying) {
			currenttime += Time.deltaTime;
			if (currenttime > bomberanims [0].length/3 && !hasexploded) {
				// The impact point is pushed 1.5 units outward along the direction from the world
				// origin to the target.
				Explode(true, launchtarget + (launchtarget.normalized * 1.5f));
				hasexploded = true;
			}
			
			yield return new WaitForEndOfFrame ();
		}
		
		//flyback
		for (float i = 0; i < distance; i += Time.deltaTime * movespeed) {
			Vector3 bombertarget = Vector3.zero;		
			float normtime = (1/distance) * i;
			Quaternion lastbomberrotation = thebomber.rotation;
			// Same look-ahead steering as the outbound loop with the two rotations swapped; the
			// cloak is not changed on the way back.
			transform.rotation = Quaternion.Slerp (QuatRotationEnd, QuatRotationStart, Mathf.Min (1f, normtime + 0.1f));
			bombertarget = thebomber.transform.position;
			transform.rotation = Quaternion.Slerp (QuatRotationEnd, QuatRotationStart, normtime);
			
			thebomber.LookAt (bombertarget, transform.forward);
			Quaternion newbomberrotation = thebomber.rotation;			
			thebomber.rotation = Quaternion.Lerp(lastbomberrotation, newbomberrotation, 0.05f);
			
			yield return new WaitForEndOfFrame();
		}
		
		// The landing clip plays out before the alliance is told the bomber is home and the parent
		// object is destroyed.
		bomberanim.clip = bomberanims [2];
		bomberanim.Play ();		
		
		while (bomberanim.isPlaying) {
			
			yield return new WaitForEndOfFrame ();
		}
		if ( belongingAlliance != null )
			belongingAlliance.SuperWeaponManager.ConfirmStealthHomecoming();
		
		Destroy ();
	}

	void Explode (bool reachedTargetPosition, Vector3 launchtarget)
	{
		// The globe, colour lookup, city manager and texture writer are found by scene object name
		// on every call.
		Transform globe = GameObject.Find ("finalglobe").transform;
		
		LookUpTextureColor lutc = GameObject.Find("CoordinatesGlobe").GetComponent<LookUpTextureColor>();
		citymanager cm = GameObject.Find ("Cities").GetComponent<citymanager> ();
		WriteTextureColor wtc = lutc.GetComponent<WriteTextureColor> ();
		
		// Temporary object used only to place sample points: aligned to the target nation, turned
		// to face the globe, then moved 1 unit back along its forward, away from the globe.
		GameObject impactpoint = new GameObject ();
		impactpoint.transform.position = launchtarget;
		impactpoint.transform.rotation = targetNation.transform.rotation;
		impactpoint.transform.LookAt (globe);
		impactpoint.transform.Translate (new Vector3(0, 0, -1));		
		
		Nation hitnation = null;
		Nation hitnationSecondary = null;
		
		// The nation found at the centre becomes the fallback for ring points that find none.
		hitnation = lutc.MakeRocketColorCast(impactpoint.transform.position);
		if(hitnation != null) {
			hitnationSecondary = hitnation;
		}
		cm.RegisterRocketHit (impactpoint.transform.position);
		
		wtc.WriteAnArea(impactpoint.transform.position);
		
		if ( hitnation != null ) {
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
		}

		Destroy (impactpoint);
		
		int steps = 3;
		
		// Inner ring: 3 points at half the radius, 120 degrees apart in the plane facing the
		// globe; i = 0 gives local offset (0, 2, -1). Each deals 2 damage to the nation found
		// there, else 2 to the centre nation.
		for (int i = 0; i < steps; i++) {
			GameObject ringpoint = new GameObject ();
			ringpoint.transform.position = launchtarget;
			ringpoint.transform.rotation = targetNation.transform.rotation;
			ringpoint.transform.LookAt (globe);
			ringpoint.transform.Translate (new Vector3 (((explosionradius/2) * Mathf.Sin ((Mathf.PI * 2 / steps) * i)), ((explosionradius/2) * Mathf.Cos ((Mathf.PI * 2 / steps) * i)), -1));			
			
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(ringpoint.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
				hitnationSecondary.RecieveDamage();
			}
			
			Destroy (ringpoint);
		}

		steps = 6;
		
		// Outer ring: 6 points at full radius, shifted half a step so i = 0 sits at 30 degrees,
		// offset (2, 3.46, -1); 1 damage each. With one nation under every point the total is 4 +
		// 6 + 6 = 16 damage calls.
		for (int i = 0; i < steps; i++) {
			GameObject ringpoint = new GameObject ();
			ringpoint.transform.position = launchtarget;
			ringpoint.transform.rotation = targetNation.transform.rotation;
			ringpoint.transform.LookAt (globe);
			ringpoint.transform.Translate (new Vector3 ((explosionradius * Mathf.Sin ((Mathf.PI * 2 / steps) * (i+0.5f))), (explosionradius * Mathf.Cos ((Mathf.PI * 2 / steps) * (i+0.5f))), -1));
			
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(ringpoint.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
			}

			Destroy (ringpoint);
		}
		
		// The nuke effect spawns 1 unit along the target nation's up from the target point; both
		// effects are parented to the builder object.
		GameObject nukefake = Instantiate(nukeprefab, launchtarget + targetNation.transform.up * 1f, targetNation.transform.rotation) as GameObject;
		nukefake.transform.parent = superWeaponBaseBuilderGO.transform;
		
		Vector3 globecenter = Vector3.zero;
		GameObject burnmark = Instantiate(groundburn, launchtarget, targetNation.transform.rotation) as GameObject;
		burnmark.transform.parent = superWeaponBaseBuilderGO.transform;
		
		// The burn mark first faces the world origin, then two fixed 90-degree turns set its final
		// orientation.
		burnmark.transform.LookAt(globecenter,Vector3.up);
		burnmark.transform.Rotate(new Vector3(-90f, 0f, 0f));
		burnmark.transform.Rotate(new Vector3(0f, -90f, 0f));
		
		Camera.mainCamera.gameObject.GetComponent<TBOrbitMod>().Shake();

	}

	#region Damage Handling

	/// <summary>
	/// Reports the loss before base.GotHit, which with one life destroys the bomber's parent.
	/// </summary>
	public override void GotHit ()
	{
		belongingAlliance.SuperWeaponManager.ConfirmStealthDestroyed();
		base.GotHit ();
	}
	
	protected override void Destroy ()
	{
		base.Destroy ();
	}
    #endregion
}
