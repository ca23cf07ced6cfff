/*
 * Flies a rocket along an arc from its own local origin to a target point, driven by a 0-to-1
 * progress value that Update advances each frame while started is set. LaunchTo has to run first
 * to compute the local target and the arc height; DelayedLaunch sets started after a wait, and
 * DrawTheLine previews the same curve. During flight the mesh grows and then shrinks, and stages
 * and the top and bottom pieces are detached at fixed progress points. Explode spawns the impact
 * effects.
 */
using UnityEngine;
using System.Collections;

public class NRocket : Weapon {
	
	public Vector3 localTargetCord;
	public float speed = 1f;
	public float trajectoryHeight = 50f;
	public GameObject startsmoke;
	public GameObject groundburn;
	public Transform launchpad;
	
	protected float _lerpPos = 0f;
	protected bool started = false;
	protected Vector3 startPos = new Vector3(0,0,0);
	protected Vector3 distVec;
	protected float dist;
	
	public GameObject explosion;
	public GameObject dummysphere;
	public Renderer rocket;
	public Transform rockettrans;
	public LineRenderer trajectory;
	
	public Transform introrock;
	protected float explosionradius = 4f;
	
	
	public GameObject[] minirockets;
	public GameObject miniparent;
	public int nrofstages;
	public GameObject[] stages;
	public Rocket_fadeintoNothingness[] faders;
	public bool finalopen;
	public bool openanim;
	public GameObject[] topnbottom;
	public Rocket_fadeintoNothingness[] topnbottomfaders;
	public float miniscale = 1f;
	
	private Vector3 originallocalscale;
	
	// Use this for initialization
	
	void Start () {
		introrock = transform.parent.parent;
		// The authored scale is kept so the grow and shrink phases can scale relative to it; until
		// then the mesh is hidden at zero scale.
		originallocalscale = rockettrans.localScale;
		rockettrans.localScale = new Vector3(0,0,0);
	}
	
	public virtual void Update () {
		if(started)
		{
			Vector3 preupdatelerp = transform.position;
			
			// Progress is clamped to 0..1; at speed 1 a flight lasts about one second of scaled
			// time.
			_lerpPos = Mathf.Clamp(_lerpPos + Time.deltaTime * speed, 0f, 1f);
			transform.localPosition = Vector3.Lerp(startPos, localTargetCord, _lerpPos);
			
			// Height is a sine arc: zero at both ends, with a peak of trajectoryHeight at progress
			// 0.5.
			float tHeight = trajectoryHeight*Mathf.Sin(_lerpPos*Mathf.PI);
			// Cosine ease of z from 0 to the target z. Progress 0 gives cos(pi) = -1, so 0;
			// progress 1 gives cos(2pi) = 1, so the full target z.
			float targetz = localTargetCord.z*0.5f*Mathf.Cos(_lerpPos*Mathf.PI+Mathf.PI)+localTargetCord.z*0.5f;
      		// Blends linear and eased z with weight trajectoryHeight/55, which Mathf.Lerp clamps
      		// to 1. A height of 27.5 mixes them half and half; 55 or more uses the eased value
      		// alone.
      		float fy = Mathf.Lerp(transform.localPosition.z, targetz, 1f/55f*trajectoryHeight);
			transform.localPosition = new Vector3(transform.localPosition.x, tHeight + startPos.y, fy);
			
			// Aims the mesh at a point 100 step lengths back toward last frame's position, lining
			// it up with the direction of travel.
			rockettrans.LookAt(transform.position+(preupdatelerp-transform.position)*100);
			
			float oldsizer = rockettrans.localScale.x;
			// Over the first tenth of the flight the scale factor climbs from 0.2 to 1.0; progress
			// 0.05 gives 0.6.
			if(_lerpPos < 0.1f)
			{
				float xdata = _lerpPos*8+0.2f;
				rockettrans.localScale = new Vector3(originallocalscale.x*xdata,originallocalscale.y*xdata,originallocalscale.z*xdata);
			}
			
			// The lower stage is tested first. With two stages, stage 1 drops at 0.25 and stage 0
			// at 0.5; if one frame jumps past 0.5 with both left, only stage 0 is detached.
			if(_lerpPos > 0.5f && nrofstages > 0)
			{
				stages[0].transform.parent = null;
				// Displacement divided by deltaTime gives the detached piece the rocket's current
				// world velocity.
				faders[0].StartDetach((transform.position-preupdatelerp)/Time.deltaTime);
				
				nrofstages = 0;
			}
			if(_lerpPos > 0.25f && nrofstages > 1)
			{
				stages[1].transform.parent = null;
				faders[1].StartDetach((transform.position-preupdatelerp)/Time.deltaTime);
				

				nrofstages = 1;
			}
			
			// Clearing finalopen makes this run once, and openanim lets subclasses start the
			// mini-rocket spread; top and bottom leave with opposite velocities.
			if(_lerpPos > 0.8f  && finalopen)
			{
				finalopen = false;
				openanim = true;
				topnbottom[0].transform.parent = null;
				topnbottom[1].transform.parent = null;
				topnbottomfaders[0].StartDetach((transform.position-preupdatelerp)/Time.deltaTime);
				topnbottomfaders[1].StartDetach(-(transform.position-preupdatelerp)/Time.deltaTime);
			}
			
			if(_lerpPos > 0.9f)
			{
				// Mirrors the growth: the factor falls from 1.0 at 0.9 to 0.2 at 1.0.
				float xdata = (0.1f-(_lerpPos-0.9f))*8+0.2f;
				rockettrans.localScale = new Vector3(originallocalscale.x*xdata,originallocalscale.y*xdata,originallocalscale.z*xdata);
			}
			
		}
	}
	
	/// <summary>
	/// The ground burn is first turned toward the world origin, then rotated -90 degrees about x
	/// and about y.
	/// </summary>
	protected virtual void Explode(Vector3 position, bool reachedTargetPosition) {
		GameObject ex = Object.Instantiate(explosion, position, transform.rotation) as GameObject;
		ex.transform.parent = introrock;
		
		GameObject gb = Object.Instantiate(groundburn, position, transform.rotation) as GameObject;
		gb.transform.parent = introrock;
		
		Vector3 vec = Vector3.zero;
		
		gb.transform.LookAt(vec, Vector3.up);
		gb.transform.Rotate(new Vector3(-90,0,0));
		gb.transform.Rotate(new Vector3(0,-90,0));
		
		rocket.enabled = false;
		Reset();
		
		
	}
	
	
	// returns the percentage location from 0 or the lerped position from 0 to 1
	public float LerpPos{
		get{ return _lerpPos; }
	}
	
	public virtual void LaunchTo(Vector3 launchtarget)
	{
		target = launchtarget;
		_lerpPos = 0f;
		distVec = transform.position - launchtarget;
		dist = distVec.magnitude;
		// Arc height grows with distance; 50 units gives 5 + 20 = 25.
		trajectoryHeight = 5 + dist*0.4f;
		startPos = new Vector3(0,0,0);
		localTargetCord = transform.InverseTransformPoint(launchtarget);
		
	}
	
	protected virtual IEnumerator DelayedLaunch (float delaytime) {
		float time = 0;
		// Counts unscaled time by dividing out timeScale; while timeScale is 0 the wait does not
		// advance.
		while(time < delaytime){
			yield return new WaitForEndOfFrame();
			time+=(Time.timeScale > 0f ? Time.deltaTime/Time.timeScale : 0f);
		}
		GameObject sm = Object.Instantiate(startsmoke, transform.position, transform.rotation) as GameObject;
		sm.transform.parent=introrock;
		started = true;
	}
	
	
	
	public virtual void DrawTheLine()
	{
		Color32 color1 = Color.yellow;
		Color32 color2 = Color.red;
		
		trajectory.SetColors(color1, color2);
		
		
		trajectory.SetWidth(0.2f,0.2f);
		
		// Samples 30 points at i/29 through the same formulas Update uses. Each point is converted
		// to world space from the transform as it is at call time, so the line matches the flight
		// only while the rocket is still at its launch pose.
		trajectory.SetVertexCount(30);
		for(int i = 0; i < 30; i++)
		{
			float _lerpPoser = Mathf.Clamp(i*1f/(30f-1f), 0f, 1f);
			Vector3 preTransform = Vector3.Lerp(startPos, localTargetCord, _lerpPoser);
			float HeightT = trajectoryHeight*Mathf.Sin(_lerpPoser*Mathf.PI);
			float targetz = localTargetCord.z*0.5f*Mathf.Cos(_lerpPoser*Mathf.PI+Mathf.PI)+localTargetCord.z*0.5f;
      		float fyT = Mathf.Lerp(preTransform.z, targetz, 1f/55f*trajectoryHeight);
			Vector3 TransformPoint = new Vector3(preTransform.x, HeightT + startPos.y, fyT);
			trajectory.SetPosition(i,transform.TransformPoint(TransformPoint));
		}
	}
	
	
	
}
