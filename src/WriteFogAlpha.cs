/*
 * Paints opaque patches into the _PathMask texture of the renderer's shared material and fades
 * that material's alpha in and out. WriteAnArea casts a ray toward the world origin and paints an
 * alpha brush around the hit texel; Reset copies originaltexture back. StartFog and EndFog cancel
 * each other through two flags: each starts a killer coroutine that raises one flag briefly, and
 * the other fade checks that flag every frame and exits at its own final alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WriteFogAlpha : MonoBehaviour
{
	public Camera mycam;
	public Renderer therenderer;
	public Texture2D tex;
	public Texture2D originaltexture;
	public SoundMachine sm;
	
	private	bool	coroutineexitbeforeend;
	private	bool	coroutineexitbeforestart;
	
	void Start(){
		mycam = Camera.mainCamera;
	}
	
	public bool WriteAnArea(Vector3 worldposition){
		RaycastHit hit = new RaycastHit();
		LayerMask layerMask = 1<<9;
			// Only layer 9 is hit, and the ray runs from worldposition toward the origin, so
			// callers pass a point outside the surface, as StartFog does 100 units along each
			// nation's up axis.
			if (Physics.Raycast(worldposition, -worldposition, out hit, Mathf.Infinity, layerMask)){	
				if(hit.collider.gameObject.tag == "selector")
				{			
					Renderer renderer = therenderer;
					MeshCollider meshCollider = hit.collider as MeshCollider;
					
						if (renderer == null || renderer.sharedMaterial == null || renderer.sharedMaterial.mainTexture == null || meshCollider == null)
						{
							return false;
						}
					// The brush writes _PathMask, not the main texture, which is only checked for
					// presence; GetPixel and SetPixel need it readable.
					tex = renderer.sharedMaterial.GetTexture("_PathMask") as Texture2D;
					
					Vector2 pixelUV = hit.textureCoord;
					pixelUV.x *= tex.width;
					pixelUV.y *= tex.height;
					int sizebrush = 28;
					for(int i =0; i < sizebrush*2; i++)
					{
						//kreissektor berechnen
						int offset = (-Mathf.FloorToInt(sizebrush) + i);
						float grad1bis1 = ((1.0f/tex.height) * (pixelUV.y + offset));
						// The brush covers 56 rows centred on the hit; for each row, diff = sqrt(1
						// - (2v - 1)^2) is 1 at v = 0.5 and 0 at the texture's top and bottom.
						float diff = Mathf.Sqrt(1-Mathf.Pow(((grad1bis1-0.5f)*2),2));
						
						float offsetxhalf = Mathf.Abs(diff - 1);
						offsetxhalf = Mathf.Pow(offsetxhalf, 1.6f);
						// Rows with smaller diff widen by (1 - diff)^1.6 of the texture width
						// while horizontal distance shrinks by diff^1.5; at v = 0.9, diff = 0.6
						// and a 1024-wide texture gives a row of about 292 texels.
						for(int j = 0; j < Mathf.RoundToInt(sizebrush*2+offsetxhalf*tex.width/1.0f); j++)
						{
							int offsetx = (-Mathf.FloorToInt(sizebrush) - Mathf.FloorToInt(offsetxhalf*tex.width/2) + j);
							float distance = Mathf.Sqrt(Mathf.Pow(offset,2)+Mathf.Pow(offsetx*Mathf.Pow(diff, 1.5f),2));
							float grad = 1.0f/sizebrush*(distance);
							
							int x = Mathf.RoundToInt(pixelUV.x + offsetx);
							int y = Mathf.RoundToInt(pixelUV.y + offset);
								
							if(x < 0 ){x += tex.width;}
							if(y < 0 ){y += tex.height;}
							if(x > tex.width ){x -= tex.width;}
							if(y > tex.height){y -= tex.height;}
							Color color = tex.GetPixel(x, y);	

							
							Color midcolor;
							
							// grad is distance over the 28-texel radius: under 0.95 alpha becomes
							// 1, up to 1 it rises by as much as 1 (grad 0.975 adds 0.5, capped at
							// 1), and beyond that the pixel is kept.
							if(grad < 0.95f)
							{
								midcolor = new Color(color.r,color.g,color.b,1);
							}
							else if (grad > 0.95f && grad < 1)
							{
								midcolor = new Color(color.r,color.g,color.b,Mathf.Min(1-(grad-0.95f)*20 + color.a,1));
							}
							else
							{
								midcolor = new Color(color.r,color.g,color.b,color.a);
							}

							if(midcolor != color)
							{
								tex.SetPixel(x,y,midcolor);	
							}
	
							
						}
					}
					tex.Apply();
				
					return true;
				}
			}
		
		return false;
	}
	
	public void Reset(){
		// Needs originaltexture the same size as tex; with no tex nothing is copied.
		if (tex)	//only set pixels of we have a texture
		{
			for (int x = 0; x < originaltexture.width; x++){
				for (int y = 0; y < originaltexture.height; y++){
					tex.SetPixel(x, y, originaltexture.GetPixel(x, y));
				}
			}
			
			
			tex.Apply();
		}
	}

	void OnApplicationQuit () 
	{
		Reset();
	}
	
	public IEnumerator StartFog( List<Nation> allnations)
	{
		StartCoroutine(CoroutineKillerStart());
		therenderer.sharedMaterial.color = new Color(therenderer.sharedMaterial.color.r, therenderer.sharedMaterial.color.g, therenderer.sharedMaterial.color.b, 0);
		foreach(Nation nat in allnations)
		{
			WriteAnArea(nat.transform.position + nat.transform.up*100);
		}
		Color originalcolor = therenderer.material.color;
		yield return new WaitForSeconds(1f);
		// After the first second come four one-second waits, with StartExternalSoundPlay(6) after
		// the first three and (7) after the fourth; each wait exits at alpha 1 once EndFog raises
		// its flag.
		for(float t = 0f; t < 1f; t += Time.deltaTime)
		{
			if(coroutineexitbeforeend)
			{
				therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1);
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		
		sm.StartExternalSoundPlay(6);
			
			for(float t = 0f; t < 1f; t += Time.deltaTime)
			{
				if(coroutineexitbeforeend)
				{
					therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1);
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
		
		sm.StartExternalSoundPlay(6);
		
			for(float t = 0f; t < 1f; t += Time.deltaTime)
			{
				if(coroutineexitbeforeend)
				{
					therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1);
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
		
		sm.StartExternalSoundPlay(6);
		
			for(float t = 0f; t < 1f; t += Time.deltaTime)
			{
				if(coroutineexitbeforeend)
				{
					therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1);
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
		
			
		
		sm.StartExternalSoundPlay(7);
		
		therenderer.enabled = true;
		float time = 0;
		while(time < 1f)
		{
			if(coroutineexitbeforeend)
			{
				therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1);
				yield break;
			}
			therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, time / 1f);
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
		}
	}
	
	public IEnumerator JustPlayFogSound()
	{
		yield return new WaitForSeconds(1f);
		for(float t = 0f; t < 1f; t += Time.deltaTime)
		{
			if(coroutineexitbeforeend)
			{
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		
		sm.StartExternalSoundPlay(6);
			
		for(float t = 0f; t < 1f; t += Time.deltaTime)
		{
			if(coroutineexitbeforeend)
			{
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		
		sm.StartExternalSoundPlay(6);
		
		for(float t = 0f; t < 1f; t += Time.deltaTime)
		{
			if(coroutineexitbeforeend)
			{
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		
		sm.StartExternalSoundPlay(6);
		
		for(float t = 0f; t < 1f; t += Time.deltaTime)
		{
			if(coroutineexitbeforeend)
			{
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		
			
		
		sm.StartExternalSoundPlay(7);
	}
	
	public IEnumerator EndFog()
	{
		StartCoroutine(CoroutineKillerEnd());
		float time = 0;
		Color originalcolor = therenderer.sharedMaterial.color;
		while(time < 2f)
		{
			if(coroutineexitbeforestart)
			{
				therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 0);
				yield break;
			}
			// Alpha falls from 1 to 0 over two seconds whatever it was before, then the renderer
			// is hidden; a StartFog begun meanwhile cuts this short at alpha 0.
			therenderer.sharedMaterial.color = new Color(originalcolor.r, originalcolor.g, originalcolor.b, 1 - time / 2f);
			yield return new WaitForEndOfFrame();
			time += Time.deltaTime;
		}
		therenderer.enabled = false;
	}
	
	public	IEnumerator CoroutineKillerEnd () 
	{
		coroutineexitbeforeend = true;
		// WaitForSeconds counts scaled time, so multiplying by timeScale keeps the flag up for
		// about 0.2 real seconds.
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		coroutineexitbeforeend = false;
	}
	public	IEnumerator CoroutineKillerStart () 
	{
		coroutineexitbeforestart = true;
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		coroutineexitbeforestart = false;
	}
}
