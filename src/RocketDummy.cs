/*
 * Visual-only rocket that starts flying at once on LaunchTo with launch smoke. It widens the
 * mini-rocket cluster after 0.8 without turning it, then runs NRocket's Explode at 0.98.
 */
using UnityEngine;

public class RocketDummy : NRocket {
	
	public override void Update () {
		if(started)
		{
			base.Update();
			
			if(_lerpPos > 0.8f && openanim)
			{
				// Starts near 0 just past 0.8 and reaches 2.7 at 0.98, so the inverse scales on
				// the mini-rockets are very large at first.
				miniscale = (_lerpPos-0.8f)*15;
				miniparent.transform.localScale = new Vector3(miniscale, miniscale, 1f);
				
				foreach(GameObject go in minirockets)
				{
					go.transform.localScale = new Vector3(1f/miniscale, 1f, 1f/miniscale);
				}
			}
			
			if(_lerpPos >= 0.98f)
			{
				started = false;
				
				if(openanim)
				{
					openanim = false;
					foreach(GameObject go in minirockets)
					{
						Explode(go.transform.position, true);
					}
				}else{
					Explode(transform.position, true);
				}
				
			}
			
		}
	}
	
	public override void LaunchTo(Vector3 launchtarget) {
		base.LaunchTo (launchtarget);
		
		GameObject sm = Object.Instantiate(startsmoke, transform.position, transform.rotation) as GameObject;
		sm.transform.parent=introrock;
		started = true;
		
	}
}
