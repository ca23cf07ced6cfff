/*
 * Game rocket built on NRocket's arc flight. After 0.8 progress it spreads the mini-rocket cluster
 * and turns it toward the world origin; at 0.98 it stops and explodes once per mini-rocket, or
 * once for the body. Explode damages the nations found by color lookups at a centre point and on
 * two rings, then notifies the city manager, the camera and RocketMap. The nation-aware LaunchTo
 * also sets a progress point after which the target's alliance AI is warned once the rocket comes
 * within 42 units.
 */
using UnityEngine;
using AI;

public class Rocket : NRocket {
	public Player playerscript;
	private Nation firingNation;
	private Nation targetNation;
	/// <summary>
	/// Infinity keeps the warning off until LaunchTo sets a real trigger.
	/// </summary>
	private float defenseWarningLerpTrigger = float.PositiveInfinity;
	private float defenseWarningDistanceSqr = Mathf.Pow(42f, 2f);
	/// <summary>
	/// Identity marks a rotation not yet captured, so a real start rotation equal to identity would
	/// be read again every frame.
	/// </summary>
	private Quaternion ministartrotation = Quaternion.identity;
	private Quaternion miniendrotation = Quaternion.identity;
	
	public virtual void Awake () {
		base.Awake();
		playerscript = GameObject.Find("Player1Control").GetComponent<Player>();
	}
	
	public override void Update () {
		if(started)
		{
			base.Update();
			
			if(_lerpPos > 0.8f && openanim)
			{
				// Scale runs from 1 at progress 0.8 to 4.6 at 0.98; the mini-rockets get the
				// inverse factor on x and z.
				miniscale = (_lerpPos-0.8f)*20+1;
				miniparent.transform.localScale = new Vector3(miniscale, miniscale, 1f);
				
				if(ministartrotation == Quaternion.identity) ministartrotation = miniparent.transform.rotation;
				
				if(miniendrotation == Quaternion.identity) {
					miniparent.transform.LookAt(Vector3.zero);
					miniendrotation = miniparent.transform.rotation;
					miniparent.transform.rotation = ministartrotation;
				}
				
				// t = (progress - 0.8) * 5 only reaches 0.9 by the 0.98 cutoff, and the LookAt
				// before exploding snaps the rest of the turn.
				miniparent.transform.rotation = Quaternion.Lerp(ministartrotation, miniendrotation, (_lerpPos-0.8f)*5f);
				
				foreach(GameObject go in minirockets) {
					go.transform.localScale = new Vector3(1f/miniscale, 1f, 1f/miniscale);
				}
			}
			
			if(_lerpPos >= 0.98f)
			{
				started = false;
				
				if(openanim) {
					openanim = false;
					miniparent.transform.LookAt(Vector3.zero);
					foreach(GameObject go in minirockets) {
						// Each mini-rocket runs the full Explode, so a cluster applies damage,
						// camera shake and the RocketMap report once per mini-rocket.
						Explode(go.transform.position, true);
					}
				} else {
					Explode(transform.position, true);
				}
			}
			
			// This still runs on the frame the rocket explodes. Resetting the trigger to infinity
			// sends the warning at most once per launch.
			if(_lerpPos >= defenseWarningLerpTrigger) {
				float metersSqr = (transform.position-target).sqrMagnitude;
				if(metersSqr <= defenseWarningDistanceSqr) {
					defenseWarningLerpTrigger = float.PositiveInfinity;
					if(targetNation != null && targetNation.CurrentAlliance != null) {
						targetNation.CurrentAlliance.AI.ReportAttackWarning(targetNation, this);
					}
				}
			}
		}
	}
	
	protected override void Explode(Vector3 position, bool reachedTargetPosition) {
		Transform globe = GameObject.FindGameObjectWithTag("fng").transform;
		LookUpTextureColor cdg = GameObject.FindGameObjectWithTag("cdg").GetComponent<LookUpTextureColor>();
		citymanager ctm = GameObject.FindGameObjectWithTag("ctm").GetComponent<citymanager>();
		WriteTextureColor confirmationWriter = cdg.GetComponent<WriteTextureColor>();
		
		GameObject dummyPoint = new GameObject();
		dummyPoint.transform.position = position;
		dummyPoint.transform.rotation = transform.rotation;
		// The probe faces the globe and then backs 1 unit away from it before the color cast.
		dummyPoint.transform.LookAt(globe);
		dummyPoint.transform.Translate(new Vector3(0,0,-1));
		
		Nation hitNation = null, firstHitNation = null;
		
		hitNation = cdg.MakeRocketColorCast(dummyPoint.transform.position);
		if(hitNation != null) firstHitNation = hitNation;
		
		ctm.RegisterRocketHit(dummyPoint.transform.position);
		
		confirmationWriter.WriteAnArea(dummyPoint.transform.position);
		// A centre hit takes four damage calls.
		if(hitNation != null) {
			hitNation.RecieveDamage();
			hitNation.RecieveDamage();
			hitNation.RecieveDamage();
			hitNation.RecieveDamage();
		}
		Destroy(dummyPoint);
		
		int amount = 3;
		
		// Inner ring: three probes 120 degrees apart at radius 2 (half of explosionradius 4), two
		// damage each. A probe that finds no nation damages the centre nation instead, if there
		// was one.
		for(int i = 0; i < amount; i++) {
			GameObject dummyColPoints = new GameObject();
			dummyColPoints.transform.position = position;
			dummyColPoints.transform.rotation = transform.rotation;
			dummyColPoints.transform.LookAt(globe);
			dummyColPoints.transform.Translate(new Vector3(explosionradius/2*Mathf.Sin(2*Mathf.PI/amount*i),explosionradius/2*Mathf.Cos(2*Mathf.PI/amount*i),-1));
			hitNation = null;
			hitNation = cdg.MakeRocketColorCast(dummyColPoints.transform.position);
			if(hitNation != null) {
				hitNation.RecieveDamage();
				hitNation.RecieveDamage();
			}
			else if(firstHitNation != null) {
				firstHitNation.RecieveDamage();
				firstHitNation.RecieveDamage();
			}
			Destroy(dummyColPoints);
		}
		
		amount = 6;
		
		// Outer ring: six probes at radius 4, offset half a step (30, 90 ... degrees), one damage
		// each. A full hit totals 4 + 6 + 6 = 16 calls.
		for(int i = 0; i < amount; i++) {
			GameObject dummyColPoints = new GameObject();
			dummyColPoints.transform.position = position;
			dummyColPoints.transform.rotation = transform.rotation;
			dummyColPoints.transform.LookAt(globe);
			dummyColPoints.transform.Translate(new Vector3(explosionradius*Mathf.Sin(2*Mathf.PI/amount*(i+0.5f)),explosionradius*Mathf.Cos(2*Mathf.PI/amount*(i+0.5f)),-1));
			hitNation = null;
			hitNation = cdg.MakeRocketColorCast(dummyColPoints.transform.position);
			if(hitNation != null) hitNation.RecieveDamage();
			else if(firstHitNation != null) firstHitNation.RecieveDamage();
			Destroy(dummyColPoints);
		}
		
		base.Explode(position, reachedTargetPosition);
		TBOrbitMod cameraRef = Camera.mainCamera.gameObject.GetComponent<TBOrbitMod>();
		
		cameraRef.Shake();
		
		RocketMap.Instance.ReportRocketExplosion(this, reachedTargetPosition);
	}
	
	//Public AI optimising functions:
	
	public virtual void LaunchTo(Vector3 launchtarget, Nation firingNation, Nation targetNation)
	{
		this.firingNation = firingNation;
		allianceName = firingNation.currentAllianceName;
		this.targetNation = targetNation;
		
		base.LaunchTo(launchtarget);
		// This has to follow base.LaunchTo, which sets dist. A dist of 100 gives 1 - 0.42 = 0.58;
		// any dist up to 42 gives 0, so the check starts on the first frame.
		defenseWarningLerpTrigger = 1f - Mathf.Min(42f/dist, 1f);
		
		if(playerscript.AssignedAI.TechTree.Drawtargetlines)
		{
			DrawTheLine();
		}
		
		// Multiplies the stored speed by 0.9 to 1.1, so the changes compound if the same object
		// launches again.
		speed = speed*(0.9f + Random.value*0.2f);
		
		// Start is delayed by up to 0.3 seconds of unscaled time.
		StartCoroutine(DelayedLaunch(Random.value*0.3f));
	}
}
