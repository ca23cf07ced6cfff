/*
 * Heavy rocket superweapon that takes several hits to stop and drops one attached part on each
 * hit. Explode samples the nation under the impact and under five rings of points around it, with
 * damage falling with distance and falling back to the centre nation where a ring point finds
 * none. It writes the texture area at the centre and along two rings. It then runs the inherited
 * explosion, shakes the camera twice and reports the outcome to RocketMap.
 */
using AI;
using UnityEngine;

public class TSAR : Rocket, AI.ISuperWeapon
{
	public GameObject[] falloffs;
	public GameObject fallexplo;

	public override void Awake ()
	{
		// Set before base.Awake so the inherited initialisation sees five lives.
		this.startlives = 5;
		base.Awake ();
	}

	public override void GotHit ()
	{				
		base.GotHit ();
		// lives is read after base.GotHit, so it indexes the post-hit value; falloffs needs an
		// entry for each such value. A null or already destroyed entry, which Unity reports as
		// null, skips the effect.
		if (falloffs [lives] != null) {
			Instantiate (fallexplo, falloffs [lives].transform.position, Quaternion.identity);
			Destroy (falloffs [lives]);
		}
	}
	protected override void Explode (Vector3 position, bool reachedTargetPosition)
	{
		Transform globe = GameObject.FindGameObjectWithTag ("fng").transform;
		
		LookUpTextureColor lutc = GameObject.FindGameObjectWithTag ("cdg").GetComponent<LookUpTextureColor>();
		citymanager cm = GameObject.FindGameObjectWithTag ("ctm").GetComponent<citymanager> ();
		WriteTextureColor wtc = lutc.GetComponent<WriteTextureColor> ();
		
		// Temporary object for placing sample points: oriented like the rocket, turned to face the
		// globe, then moved 1 unit back away from it.
		GameObject impactpoint = new GameObject ();
		impactpoint.transform.position = position;
		impactpoint.transform.rotation = transform.rotation;
		impactpoint.transform.LookAt (globe);
		impactpoint.transform.Translate (new Vector3(0, 0, -1));		
		
		Nation hitnation = null;
		Nation hitnationSecondary = null;
		
		// The centre nation is the fallback target for ring points that find none.
		hitnation = lutc.MakeRocketColorCast(impactpoint.transform.position);
		if(hitnation != null) {
			hitnationSecondary = hitnation;
		}
		cm.RegisterRocketHit (impactpoint.transform.position);
		
		wtc.WriteAnArea(impactpoint.transform.position);
		
		// Centre hit deals 10 damage calls.
		if ( hitnation != null ) {
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();
			hitnation.RecieveDamage();

		}

		Destroy (impactpoint);
		
		int steps = 3;
		
		// Ring 1: 3 points at half the radius, 120 degrees apart; 8 damage to the nation found,
		// else 6 to the centre nation.
		for (int i = 0; i < steps; i++) {
			GameObject ringpoint = new GameObject ();
			ringpoint.transform.position = position;
			ringpoint.transform.rotation = transform.rotation;
			ringpoint.transform.LookAt (globe);
			ringpoint.transform.Translate (new Vector3 (((explosionradius/2) * Mathf.Sin ((Mathf.PI * 2 / steps) * i)), ((explosionradius/2) * Mathf.Cos ((Mathf.PI * 2 / steps) * i)), -1));			
			
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(ringpoint.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
				hitnationSecondary.RecieveDamage();
				hitnationSecondary.RecieveDamage();
				hitnationSecondary.RecieveDamage();
				hitnationSecondary.RecieveDamage();
				hitnationSecondary.RecieveDamage();
			}
			
			Destroy (ringpoint);
		}
		
		steps = 6;
		
		// Ring 2: 6 points at the radius, offset half a step; 7 damage to the nation found, else
		// 1.
		for (int i = 0; i < steps; i++) {
			GameObject ringpoint = new GameObject ();
			ringpoint.transform.position = position;
			ringpoint.transform.rotation = transform.rotation;
			ringpoint.transform.LookAt (globe);
			ringpoint.transform.Translate (new Vector3 ((explosionradius * Mathf.Sin ((Mathf.PI * 2 / steps) * (i+0.5f))), (explosionradius * Mathf.Cos ((Mathf.PI * 2 / steps) * (i+0.5f))), -1));
			
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(ringpoint.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
			}

			Destroy (ringpoint);
		}
		
		steps = 10;
		
		// Ring 3: 10 points at twice the radius, each also writing the texture area; 6 damage,
		// else 1.
		for (int i = 0; i < steps; i++) {
			GameObject ringpoint = new GameObject ();
			ringpoint.transform.position = position;
			ringpoint.transform.rotation = transform.rotation;
			ringpoint.transform.LookAt (globe);
			ringpoint.transform.Translate (new Vector3 ((explosionradius*2 * Mathf.Sin ((Mathf.PI * 2 / steps) * i)), (explosionradius*2 * Mathf.Cos ((Mathf.PI * 2 / steps) * i)), -1));
			hitnation = null;
			wtc.WriteAnArea(ringpoint.transform.position);
			hitnation = lutc.MakeRocketColorCast(ringpoint.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
			}
			
			Destroy (ringpoint);
		}
		
		steps = 16;
		
		// Ring 4: 16 points at three times the radius, offset half a step; 5 damage, else 1.
		for (int i = 0; i < steps; i++) {
			GameObject ringpoint = new GameObject ();
			ringpoint.transform.position = position;
			ringpoint.transform.rotation = transform.rotation;
			ringpoint.transform.LookAt (globe);
			ringpoint.transform.Translate (new Vector3 ((explosionradius*3 * Mathf.Sin ((Mathf.PI * 2 / steps) * (i+0.5f))), (explosionradius*3 * Mathf.Cos ((Mathf.PI * 2 / steps) * (i+0.5f))), -1));
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(ringpoint.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
			}
			
			Destroy (ringpoint);
		}
		
		steps = 24;
		
		// Ring 5: 24 points at four times the radius, each writing the texture area; 4 damage,
		// else 1. If every point finds the same nation, it takes 10 + 24 + 42 + 60 + 80 + 96 = 312
		// damage calls.
		for (int i = 0; i < steps; i++) {
			GameObject ringpoint = new GameObject ();
			ringpoint.transform.position = position;
			ringpoint.transform.rotation = transform.rotation;
			ringpoint.transform.LookAt (globe);
			ringpoint.transform.Translate (new Vector3 ((explosionradius*4 * Mathf.Sin ((Mathf.PI * 2 / steps) * i)), (explosionradius*4 * Mathf.Cos ((Mathf.PI * 2 / steps) * i)), -1));
			wtc.WriteAnArea(ringpoint.transform.position);
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(ringpoint.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
			}
			
			Destroy (ringpoint);
		}

		base.Explode(position, reachedTargetPosition);
		
		
		Camera.mainCamera.gameObject.GetComponent<TBOrbitMod>().Shake();
		Camera.mainCamera.gameObject.GetComponent<TBOrbitMod>().Shake();
		
		// reachedTargetPosition is passed through, so RocketMap learns whether the rocket arrived
		// or was stopped.
		RocketMap.Instance.ReportRocketExplosion( this, reachedTargetPosition );
	}
}
