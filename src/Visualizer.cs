/*
 * Shows a nation's missile slots as sprites and its name as text. UpdateRocketCount fills the
 * slots in order: first with rocket1 sprites, then rocket2, then rocket3, then empty holders up to
 * maxammount, and it hides any slot past that. DisplayMissiles shows or hides every slot object,
 * and ChangeText sets the label.
 */
using UnityEngine;

public class Visualizer : MonoBehaviour {
	
	public tk2dSprite[] rockets;
	public TextMesh countryname;
	
	public string realname;
	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Each count is used up as slots fill, so the build or debuild sprite goes only on the last
	/// slot of the group that matches type, when its counter is down to 1. For example, with
	/// rocket1 = 3, building and type 0, slots 0 and 1 are normal and slot 2 is build. Counts
	/// beyond maxammount are not shown, and building wins when both flags are set.
	/// </summary>
	public void UpdateRocketCount(int rocket1, int rocket2, int rocket3, int maxammount, bool up1, bool up2, bool up3, bool building, bool debuilding, int type)
	{
		for(int i =0; i < rockets.Length;i++)
		{
			if(i < maxammount)
			{
				if(rocket1 > 0)
				{
					rockets[i].renderer.enabled = true;
					
					// up1 selects the m2 variant over the small one.
					if(building && type == 0 && rocket1 < 2)
					{
						if(up1)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m2"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-small"));
						}
					}else if(debuilding && type == 0 && rocket1 < 2)
					{
						if(up1)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m2"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-small"));
						}
					}else{
						
						if(up1)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m2"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-small"));
						}
					}	
					
					rocket1--;	
				}else if(rocket2 > 0)
				{
					rockets[i].renderer.enabled = true;
					
					if(building && type == 1 && rocket2 < 2)
					{
						if(up2)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m5"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m1"));
						}
					}else if(debuilding && type == 1 && rocket2 < 2)
					{
						if(up2)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m5"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m1"));
						}
					}else{
						
						if(up2)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m5"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m1"));
						}
					}
					
					
					
					rocket2--;
				}else if(rocket3 > 0)
				{
					rockets[i].renderer.enabled = true;
					
					if(building && type == 2 && rocket3 < 2)
					{
						if(up3)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m3"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-build-m4"));
						}
					}else if(debuilding && type == 2 && rocket3 < 2)
					{
						if(up3)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m3"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-debuild-m4"));
						}
					}else{
						
						if(up3)
						{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m3"));
						}else{
							rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-normal-m4"));
						}
					}					
					
					rocket3--;
				}else{ // if none of the rockets are bigger than zero
					rockets[i].renderer.enabled = true;
					rockets[i].SetSprite(rockets[i].GetSpriteIdByName("2a_missile-holder"));
				}
			}else{ // if I am above the max number
				rockets[i].renderer.enabled = false;
			}
		}
	}
	
	public void ChangeText(string texting)
	{
		// "reset" is a keyword that restores realname instead of being displayed.
		if(texting == "reset")
		{
			countryname.text = realname;
		} else
		{
			countryname.text = texting;
		}
	}
	
	public void DisplayMissiles(bool visible)
	{
		for(int i =0; i < rockets.Length;i++)
		{
			// Toggles whole slot objects, independently of the per-renderer flags set by
			// UpdateRocketCount.
			rockets[i].gameObject.active = visible;
		}
	}
}
