/*
 * Waits timebuffer seconds, then grows the object linearly from startscale to endscale over time
 * seconds while its _Color alpha fades in over the first 20% and out over the last 30%; it then
 * waits endtimebuffer more and destroys itself.
 */
using UnityEngine;

public class torrusdestroy : MonoBehaviour
{
	public float startscale;
	public float endscale;
	public float time;
	
	float starttime;
	
	public float timebuffer;
	public float endtimebuffer;
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(timebuffer > 0)
		{
			timebuffer -= Time.deltaTime;
			// The reset to startscale and alpha 0 runs only on the frame a positive timebuffer
			// runs out.
			if(timebuffer <= 0)
			{
				if(renderer.material.HasProperty("_Color"))
				{
					Color col = renderer.material.GetColor("_Color");
					Color newcol = new Color(col.r,col.g,col.b,(0f));
					renderer.material.SetColor("_Color", newcol);
				}
				
				transform.localScale = new Vector3(startscale,startscale,startscale);
			}
		}
		else if(starttime < time)
		{
			starttime += Time.deltaTime;
			float steplenght = endscale - startscale;
			transform.localScale = new Vector3((steplenght/time)*starttime + startscale,(steplenght/time)*starttime + startscale,(steplenght/time)*starttime + startscale);
			float factor = 1f/time * starttime;
			// Alpha = factor * 5 reaches 1 at 20%; later it is (1 - factor) * 3.33, about 1 at 70%
			// and 0 at the end.
			if(factor < 0.2f)
			{
				if(renderer.material.HasProperty("_Color"))
				{
					Color col = renderer.material.GetColor("_Color");
					Color newcol = new Color(col.r,col.g,col.b,(factor*5f));
					renderer.material.SetColor("_Color", newcol);
				}
			}
			
			if(factor > 0.7f)
			{
				if(renderer.material.HasProperty("_Color"))
				{
					Color col = renderer.material.GetColor("_Color");
					Color newcol = new Color(col.r,col.g,col.b,(1-factor) * 3.33f);
					renderer.material.SetColor("_Color", newcol);
				}
			}
		}
		else if(endtimebuffer > 0)
		{
			endtimebuffer -= Time.deltaTime;
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
