/*
 * Drives one on-screen progress bar and its row of missile icons. Start records the filling bar's
 * full width as the 100% reference and hides everything. Activate picks the background and bonus
 * icon for a purpose, shows the bar and empties it, and Updatepercentage then scales the filling.
 * The two rocket-count methods fill the icon slots in order: group-1 missiles, then group 2, then
 * group 3, then empty holders up to the capacity, hiding the rest.
 */
using UnityEngine;

public class Progressbar : MonoBehaviour {

	//ProgressBar types
	public tk2dSlicedSprite back;			//Background of the bar, animated when building
	/// <summary>
	/// Its width when Start runs is taken as the full, 100% width of the bar.
	/// </summary>
	public tk2dSlicedSprite front;			//Filling bar for progressbar
	public tk2dSprite bonusicon;			//Special icon to display sometimes (research, expansion and cooldown)
	/// <summary>
	/// Each entry is one icon slot, filled front to back by the rocket-count methods.
	/// </summary>
	public tk2dSprite[] rockets;			//Rockets for the missile progressbars

	//Other Variables
	private float hundredpercent;

	//Start is called at the beginning of the game
	void Start () {
		// This must be read before any call to Updatepercentage shrinks the bar, or the reference
		// width would be wrong.
		hundredpercent = front.dimensions.x;
		Deactivate ();
	}
	
	/// <summary>
	/// Sets the filling width to a fraction of the full width, so perc is expected in 0..1. For
	/// example, a full width of 200 and perc 0.25 give a width of 50. Values outside that range are
	/// not clamped.
	/// </summary>
	public void Updatepercentage( float perc ) {
		front.dimensions = new Vector2 (hundredpercent * perc, front.dimensions.y);
	}

	//Activate type of Progress bar
	public void Activate ( string purpose ) {
		// An unrecognised purpose changes no sprites but still shows the bar and resets it. The
		// build and debuild cases leave the rocket icons as they are.
		if (purpose == "build") {
			back.spriteId = back.GetSpriteIdByName ("2a_loadingbar-missilebuild");
			bonusicon.renderer.enabled = false;
		}
		
		else if (purpose == "debuild") {
			back.spriteId = back.GetSpriteIdByName ("2a_loadingbar-missiledebuild");
			bonusicon.renderer.enabled = false;
		
		} else if (purpose == "research") {
			back.spriteId = back.GetSpriteIdByName ("2a_loadingbar-research");
			bonusicon.spriteId = bonusicon.GetSpriteIdByName ("2a_loadingbar-researchicon");
			bonusicon.renderer.enabled = true;
			DeactivateRocketCount();
		
		} else if (purpose == "expand") {
			back.spriteId = back.GetSpriteIdByName ("2a_loadingbar-expand");
			bonusicon.spriteId = bonusicon.GetSpriteIdByName ("2a_loadingbar-expandicon");
			bonusicon.renderer.enabled = true;
			DeactivateRocketCount();
		
		} else if (purpose == "cooldown") {
			// Cooldown reuses the debuild background and the expand icon.
			back.spriteId = back.GetSpriteIdByName ("2a_loadingbar-missiledebuild");
			bonusicon.spriteId = bonusicon.GetSpriteIdByName ("2a_loadingbar-expandicon");
			bonusicon.renderer.enabled = true;
			DeactivateRocketCount();

		} 
		

		//Universal visibility initialisation
		front.renderer.enabled=true;
		// Both layers are made visible before the filling is reset to zero width below.
		back.renderer.enabled=true;

		//Universal Initialization
		Updatepercentage (0);
	}

	//Deactivate progressbar
	public void Deactivate () {
		// The rocket icons are left untouched here.
		bonusicon.renderer.enabled = false;
		
		//Back and front
		front.renderer.enabled=false;
		back.renderer.enabled=false;
	}

	/// <summary>
	/// Only the renderers are turned off, so the rocket objects stay active. DisplayMissiles works
	/// differently.
	/// </summary>
	private void DeactivateRocketCount (){
		for (int x = 0; x < rockets.Length; x++) {
			rockets[x].renderer.enabled = false;
		}
	}

	/// <summary>
	/// Switches whole rocket objects on or off, not just their renderers, so it overrides what the
	/// count methods set.
	/// </summary>
	public void DisplayMissiles(bool visible){
		for (int x = 0; x < rockets.Length; x++) {
			rockets[x].gameObject.active = visible;
		}
	}

	/// <summary>
	/// The counts are local copies, used up one per slot, so the caller's values don't change.
	/// Counts beyond maxammount are not shown. The up flags pick the alternate sprite for each
	/// group. Example: with rocket1=1, rocket2=2, rocket3=0, maxammount=4 and five slots, slot 0 is
	/// group 1, slots 1–2 are group 2, slot 3 is a holder, and slot 4 is hidden.
	/// </summary>
	public void UpdateRocketCount( int rocket1, int rocket2, int rocket3, int maxammount, 
	                              bool up1, bool up2, bool up3, bool building, bool debuilding, int type ){ 

		//1 has to be up (m2 sprite)
		//2 doenst have to be up (m1)
		//3 up (currently) has to be up (m3ori m5)
		for (int x = 0; x < rockets.Length; x++) {
			if (x < maxammount) {
				if (rocket1 > 0) {
					rockets[x].renderer.enabled = true;
					// A group's build sprite needs type to match that group and the remaining
					// count to be below 2. So only the group's last slot shows it: with rocket1=3,
					// slots 0 and 1 are normal and slot 2 is building.
					if (building && type == 0 && rocket1 <2 ){
						if ( up1){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m2"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-small"));
						}
					} else if (debuilding && type == 0 && rocket1 <2){
						if ( up1){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m2"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-small"));
						}
					} else {
						if (up1){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m2"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-small"));
						}
					}
					rocket1--;
				
				}else if (rocket2 > 0) {
					rockets [x].renderer.enabled = true;
					if (building && type == 1 && rocket2 < 2){
						if ( up2){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m5"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m1"));
						}
					} else if (debuilding && type == 1 && rocket2<2){
						if ( up2){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m5"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m1"));
						}

					
					} else {
						if (up2){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m5"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m1"));
						}
					}
					rocket2--;
				
				}else if (rocket3 > 0) {
					rockets [x].renderer.enabled = true;
					if (building && type == 2 && rocket3 < 2){
						if ( up3){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m3"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m4"));
						}
					} else if (debuilding && type == 2 && rocket3<2){
						if ( up3){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m3"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m4"));
						}
					} else {
						if (up3){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m3"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m4"));
						}
					}
					rocket3--;

				//If there is no missile: place the holder
				} else {
					rockets[x].renderer.enabled=true;
					rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-holder"));
				}
			} else {
				// Slots at or beyond maxammount are hidden.
				rockets[x].renderer.enabled=false;
			}
		}
	}

	
	/// <summary>
	/// This is the same slot walk as UpdateRocketCount, except for the group-1 build test.
	/// </summary>
	public void UpdateDualRocketCount( int rocket1, int rocket2, int rocket3, int maxammount, 
	                               bool up1, bool up2, bool up3, bool building, bool debuilding, int type ){ 
		//1 has to be up (m2 sprite)
		//2 doenst have to be up (m1)
		//3 up (currently) has to be up (m3ori m5)
		for (int x = 0; x < rockets.Length; x++) {
			if (x < maxammount) {
				if (rocket1 > 0) {
					rockets[x].renderer.enabled = true;
					// A limit of 3 here, not 2, marks the last two group-1 slots as building. With
					// rocket1=3, slot 0 is normal and slots 1 and 2 show the build sprite.
					if (building && type == 0 && rocket1 <3 ){
						if ( up1){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m2"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-small"));
						}
					} else if (debuilding && type == 0 && rocket1 <2){
						if ( up1){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m2"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-small"));
						}
					} else {
						if (up1){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m2"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-small"));
						}
					}
					rocket1--;
					
				}else if (rocket2 > 0) {
					rockets [x].renderer.enabled = true;
					// Groups 2 and 3 keep the single-slot build rule.
					if (building && type == 1 && rocket2 < 2){
						if ( up2){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m5"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m1"));
						}
					} else if (debuilding && type == 1 && rocket2<2){
						if ( up2){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m5"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m1"));
						}
						
						
					} else {
						if (up2){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m5"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m1"));
						}
					}
					rocket2--;
					
				}else if (rocket3 > 0) {
					rockets [x].renderer.enabled = true;
					if (building && type == 2 && rocket3 < 2){
						if ( up3){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m3"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-build-m4"));
						}
					} else if (debuilding && type == 2 && rocket3<2){
						if ( up3){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m3"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-debuild-m4"));
						}
					} else {
						if (up3){
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m3"));
						} else {
							rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-normal-m4"));
						}
					}
					rocket3--;
					
					//If there is no missile: place the holder
				} else {
					rockets[x].renderer.enabled=true;
					rockets[x].SetSprite (rockets[x].GetSpriteIdByName ("2a_missile-holder"));
				}
			} else {
				// Slots past capacity are hidden, as in UpdateRocketCount.
				rockets[x].renderer.enabled=false;
			}
		}
	}
}
