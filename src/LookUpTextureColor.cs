/*
 * Maps points on a colour-coded map texture to nations. Start casts a ray down onto the "selector"
 * surface under each nation and stores the pixel colour found there in countrycolors, at the same
 * index as that nation in allnations. The two cast methods later hit the same surface from a world
 * position or a screen point and read the pixel at the hit's texture coordinate. GetCountry then
 * matches that colour back to a nation and leaves it in selectedNation, which the cast methods
 * return.
 */
using UnityEngine;


public class LookUpTextureColor : MonoBehaviour {
	public Camera mycam;
	public GameObject[] allnationGOs;
	public Nation[] allnations;
	public Nation selectedNation;
	public Color32[] countrycolors;
	public Texture2D tex;
	void Start () {
		mycam = Camera.mainCamera;
		allnations = AIGame.Instance.AllNations;
		RaycastHit hit1;
		// Casts from 100 units above the first nation back along its down direction, and only
		// keeps the hit selector's texture; the sampling loop below uses tex without checking that
		// it was set.
		if(Physics.Raycast(allnations[0].transform.position+allnations[0].transform.up*100, -allnations[0].transform.up, out hit1))
		    if (hit1.collider.gameObject.tag == "selector")
		    {
				tex = (hit1.collider.gameObject.renderer.material.mainTexture as Texture2D);
		    }		
		// countrycolors must already hold at least allnations.Length entries, since it is written
		// here and never allocated; a nation whose ray misses keeps whatever entry it already had.
		for (int i =0; i<allnations.Length; i++)
		{
			if (Physics.Raycast(allnations[i].transform.position+allnations[i].transform.up*100, -allnations[i].transform.up, out hit1))
				if (hit1.collider.gameObject.tag == "selector")
				{
					Vector2 texturecoord = hit1.textureCoord;
					// Scales the 0–1 texture coordinate to pixels, for example (0.5, 0.25) on a
					// 512×256 texture gives pixel (256, 64).
					texturecoord.x *= tex.width;
					texturecoord.y *= tex.height;
					countrycolors[i] = tex.GetPixel(Mathf.RoundToInt(texturecoord.x),Mathf.RoundToInt(texturecoord.y));
				}			
		}
	}
	public  Nation MakeRocketColorCast(Vector3 worldposition)
	{
		RaycastHit hit1;
		// Only layer 9 is tested, and the ray runs from the given point toward the world origin.
		LayerMask mask = 1 << 9;
        // Cast Ray
        if (Physics.Raycast(worldposition, -worldposition, out hit1, Mathf.Infinity, mask))
        {
            //collider is object ray cast hit, actualpos is the spot in the texture it hit
            if (hit1.collider.gameObject.tag == "selector")
            {
                // Cleared first so that a colour with no matching nation returns null.
                selectedNation = null;
                Renderer rend = hit1.collider.renderer;
                MeshCollider meshCollider = hit1.collider as MeshCollider;
                // Renderer, collider, material and textures exists?
                if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
                {
                    return null;
                }
                tex = (rend.material.mainTexture as Texture2D);
                Vector2 actualPos = hit1.textureCoord;
                actualPos.x *= tex.width;
                actualPos.y *= tex.height;
                GetCountry(tex.GetPixel(Mathf.RoundToInt(actualPos.x),Mathf.RoundToInt(actualPos.y)));
                return selectedNation;
            }
            else
                return null;
        }
        return null;
	}
	public Nation MakeColorCast(Vector2 mouseposition)
	{
		RaycastHit hit1;
		LayerMask mask = 1 << 9;
		LayerMask secondMask = 1 << 1;
		// Combines layers 9 and 1 so the screen ray can hit either.
		int mask0 = mask | secondMask;
		// Cast Ray
		if (Physics.Raycast(mycam.ScreenPointToRay(mouseposition), out hit1, Mathf.Infinity, mask0))
		{
			//collider is object ray cast hit, actualpos is the spot in the texture it hit
			if(hit1.collider.gameObject.tag == "selector")
			{	
				selectedNation = null;
		        Renderer rend = hit1.collider.renderer;
		        MeshCollider meshCollider = hit1.collider as MeshCollider;
				// Renderer, collider, material and textures exists?
				if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null) {
					return null;
				}
		        tex = (rend.material.mainTexture as Texture2D);
				Vector2 actualPos = hit1.textureCoord;
				actualPos.x *= tex.width;
				actualPos.y *= tex.height;
				GetCountry(tex.GetPixel(Mathf.RoundToInt(actualPos.x),Mathf.RoundToInt(actualPos.y)));
				return selectedNation;
			}
			else
				return null;
		}
		
		return null;
	}
	
	void GetCountry(Color thecolor)
	{
		int index;
		for (index = 0; index<allnations.Length; index++)
		{
			// The first nation whose recorded colour equals the sampled one wins; with no match
			// selectedNation stays null.
			if(thecolor == countrycolors[index])
			{
				selectedNation = allnations[index];
				break;
			}
		}
	}
}
