/*
 * Paints a soft alpha brush into the renderer's main texture where a ray from a point toward the
 * world origin meets a selector mesh on layer 9; Reset, also run on quit, copies originaltexture
 * back.
 */
using UnityEngine;

public class WriteTextureColor : MonoBehaviour
{
	public Camera mycam;
	public Renderer therenderer;
	public Texture2D tex;
	public Texture2D originaltexture;
	
	void Start(){
		mycam = Camera.mainCamera;
	}
	
	public bool WriteAnArea(Vector3 worldposition){
		RaycastHit hit = new RaycastHit();
		LayerMask layerMask = 1<<9;
			if (Physics.Raycast(worldposition, -worldposition, out hit, Mathf.Infinity, layerMask)){	
				if(hit.collider.gameObject.tag == "selector")
				{			
					Renderer renderer = therenderer;
					MeshCollider meshCollider = hit.collider as MeshCollider;
					
						if (renderer == null || renderer.sharedMaterial == null || renderer.sharedMaterial.mainTexture == null || meshCollider == null)
						{
							return false;		
						}
					
					tex = renderer.sharedMaterial.mainTexture as Texture2D;
					
					Vector2 pixelUV = hit.textureCoord;
					
					pixelUV.x *= tex.width;
					pixelUV.y *= tex.height;
					int sizebrush = 17;
					for(int i =0; i < sizebrush*2; i++)
					{
						//kreissektor berechnen
						int offset = (-Mathf.FloorToInt(sizebrush) + i);
						float grad1bis1 = ((1.0f/tex.height) * (pixelUV.y + offset));
						// diff is 1 on the texture's middle row and 0 at top and bottom; as it
						// falls, rows widen and horizontal distances shrink, so the brush
						// stretches sideways near the top and bottom.
						float diff = Mathf.Sqrt(1-Mathf.Pow(((grad1bis1-0.5f)*2),2));
						
						float offsetxhalf = Mathf.Abs(diff - 1);
						offsetxhalf = Mathf.Pow(offsetxhalf, 1.6f);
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
							Color midcolor = Color.black;
							// grad is distance over the 17-texel radius: under 0.25 alpha is set
							// to 0.9; up to 1 it becomes 1 - (grad - 0.25) * 1.33 plus the old
							// alpha, capped at 0.9, so grad 0.625 on alpha 0 gives about 0.5;
							// farther pixels are kept.
							if(grad < 0.25f)
							{
								midcolor = new Color(color.r,color.g,color.b,0.9f);
							}
							else if (grad > 0.25f && grad < 1)
							{
								float newalpha = 1-(grad-0.25f)*1.33f + color.a;
								newalpha = Mathf.Min(0.9f, newalpha);
								midcolor = new Color(color.r,color.g,color.b, newalpha);
							}
							else
							{
								midcolor = new Color(color.r,color.g,color.b,color.a);
							}
							
							// Only changed pixels are written, and Apply uploads them once after
							// both loops.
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
		// Requires originaltexture the same size as tex; before tex is set nothing happens.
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
}
