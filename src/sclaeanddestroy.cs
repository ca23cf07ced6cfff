/*
 * After timebuffer seconds, scales the object linearly from startscale to endscale over time
 * seconds, fades its _TintColor alpha over the last 30%, then destroys it.
 */
using UnityEngine;

public class sclaeanddestroy : MonoBehaviour
{
	public float startscale;
	public float endscale;
	public float time;
	
	float starttime;
	
	public float timebuffer;
	
	// Use this for initialization
	void Start ()
	{
		transform.localScale = new Vector3(startscale,startscale,startscale);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(timebuffer > 0)
		{
			timebuffer -= Time.deltaTime;
		}
		else if(starttime < time)
		{
			starttime += Time.deltaTime;
			float steplenght = endscale - startscale;
			transform.localScale = new Vector3((steplenght/time)*starttime + startscale,(steplenght/time)*starttime + startscale,(steplenght/time)*starttime + startscale);
			float factor = 1f/time * starttime;
			if(factor > 0.7f)
			{
				Color col = renderer.material.GetColor("_TintColor");
				// Alpha is (1 - factor) * 1.665: 0.5 at factor 0.7, dropping to 0 at the end.
				Color newcol = new Color(col.r,col.g,col.b,(1-factor*1f) * 3.33f * 0.5f);
				renderer.material.SetColor("_TintColor", newcol);
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
