using AI;
using UnityEngine;

public class TSAR : Rocket, AI.ISuperWeapon
{
	public GameObject[] falloffs;
	public GameObject fallexplo;

	public override void Awake ()
	{
		this.startlives = 5;
		base.Awake ();
	}

	public override void GotHit ()
	{				
		base.GotHit ();
		if (falloffs [lives] != null) {
			Instantiate (fallexplo, falloffs [lives].transform.position, Quaternion.identity);
			Destroy (falloffs [lives]);
		}
	}
	protected override void Explode (Vector3 position, bool reachedTargetPosition)
	{
		Transform fngyume = GameObject.FindGameObjectWithTag ("fng").transform;
		
		LookUpTextureColor lutc = GameObject.FindGameObjectWithTag ("cdg").GetComponent<LookUpTextureColor>();
		citymanager cm = GameObject.FindGameObjectWithTag ("ctm").GetComponent<citymanager> ();
		WriteTextureColor wtc = lutc.GetComponent<WriteTextureColor> ();
		
		GameObject fallextart = new GameObject ();
		fallextart.transform.position = position;
		fallextart.transform.rotation = transform.rotation;
		fallextart.transform.LookAt (fngyume);
		fallextart.transform.Translate (new Vector3(0, 0, -1));		
		
		Nation hitnation = null;
		Nation hitnationSecondary = null;
		
		hitnation = lutc.MakeRocketColorCast(fallextart.transform.position);
		if(hitnation != null) {
			hitnationSecondary = hitnation;
		}
		cm.RegisterRocketHit (fallextart.transform.position);
		
		wtc.WriteAnArea(fallextart.transform.position);
		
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

		Destroy (fallextart);
		
		int steps = 3;
		
		for (int i = 0; i < steps; i++) {
			GameObject ei = new GameObject ();
			ei.transform.position = position;
			ei.transform.rotation = transform.rotation;
			ei.transform.LookAt (fngyume);
			ei.transform.Translate (new Vector3 (((explosionradius/2) * Mathf.Sin ((Mathf.PI * 2 / steps) * i)), ((explosionradius/2) * Mathf.Cos ((Mathf.PI * 2 / steps) * i)), -1));			
			
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(ei.transform.position);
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
			
			Destroy (ei);
		}
		
		steps = 6;
		
		for (int i = 0; i < steps; i++) {
			GameObject fugamaru = new GameObject ();
			fugamaru.transform.position = position;
			fugamaru.transform.rotation = transform.rotation;
			fugamaru.transform.LookAt (fngyume);
			fugamaru.transform.Translate (new Vector3 ((explosionradius * Mathf.Sin ((Mathf.PI * 2 / steps) * (i+0.5f))), (explosionradius * Mathf.Cos ((Mathf.PI * 2 / steps) * (i+0.5f))), -1));
			
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(fugamaru.transform.position);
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

			Destroy (fugamaru);
		}
		
		steps = 10;
		
		for (int i = 0; i < steps; i++) {
			GameObject k = new GameObject ();
			k.transform.position = position;
			k.transform.rotation = transform.rotation;
			k.transform.LookAt (fngyume);
			k.transform.Translate (new Vector3 ((explosionradius*2 * Mathf.Sin ((Mathf.PI * 2 / steps) * i)), (explosionradius*2 * Mathf.Cos ((Mathf.PI * 2 / steps) * i)), -1));
			hitnation = null;
			wtc.WriteAnArea(k.transform.position);
			hitnation = lutc.MakeRocketColorCast(k.transform.position);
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
			
			Destroy (k);
		}
		
		steps = 16;
		
		for (int i = 0; i < steps; i++) {
			GameObject l = new GameObject ();
			l.transform.position = position;
			l.transform.rotation = transform.rotation;
			l.transform.LookAt (fngyume);
			l.transform.Translate (new Vector3 ((explosionradius*3 * Mathf.Sin ((Mathf.PI * 2 / steps) * (i+0.5f))), (explosionradius*3 * Mathf.Cos ((Mathf.PI * 2 / steps) * (i+0.5f))), -1));
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(l.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
			}
			
			Destroy (l);
		}
		
		steps = 24;
		
		for (int i = 0; i < steps; i++) {
			GameObject m = new GameObject ();
			m.transform.position = position;
			m.transform.rotation = transform.rotation;
			m.transform.LookAt (fngyume);
			m.transform.Translate (new Vector3 ((explosionradius*4 * Mathf.Sin ((Mathf.PI * 2 / steps) * i)), (explosionradius*4 * Mathf.Cos ((Mathf.PI * 2 / steps) * i)), -1));
			wtc.WriteAnArea(m.transform.position);
			hitnation = null;
			hitnation = lutc.MakeRocketColorCast(m.transform.position);
			if(hitnation != null) {
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
				hitnation.RecieveDamage();
			} else if(hitnationSecondary != null) {
				hitnationSecondary.RecieveDamage();
			}
			
			Destroy (m);
		}

		base.Explode(position, reachedTargetPosition);
		
		
		Camera.mainCamera.gameObject.GetComponent<TBOrbitMod>().Shake();
		Camera.mainCamera.gameObject.GetComponent<TBOrbitMod>().Shake();
		
		RocketMap.Instance.ReportRocketExplosion( this, reachedTargetPosition );
	}
}
