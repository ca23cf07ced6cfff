/*
 * Spawns the superweapon an AI chose in its tech tree. A holder object goes under the AI's emblem;
 * a TSAR rocket is built under a separate path object aimed from the emblem at the hit point and
 * registered with RocketMap. A stealth bomber is launched and then parented under the holder.
 */
using AI;
using UnityEngine;

public class SuperWeaponBaseBuilder : MonoBehaviour
{
	/// <summary>
	/// Index 0 is the TSAR rocket prefab, index 1 the stealth bomber.
	/// </summary>
	public GameObject[] superWeaponPrefabs;

	public void RequestSuperWeapon (Vector3 hitpoint, Nation epicenter, AI.Subcommandante ai)
	{
		Transform emblem = ai.Wrapper.emblem.gameObject.transform;
		
		GameObject superWeaponPlatform = new GameObject ("SuperWeaponBase");
		superWeaponPlatform.transform.parent = emblem;
		superWeaponPlatform.transform.localPosition = Vector3.zero;
		superWeaponPlatform.transform.localRotation = Quaternion.identity;
		if (ai.TechTree.ChosenSuperWeapon == TechTreeSuperWeapon.WeaponTypes.TSAR) {
			superWeaponPlatform.transform.LookAt (hitpoint, emblem.position.normalized);
			GameObject rocketGO = new GameObject ("Rocketpath");
			rocketGO.transform.position = superWeaponPlatform.transform.position;
			rocketGO.transform.rotation = superWeaponPlatform.transform.rotation;
			
			GameObject weaponGO = Instantiate (superWeaponPrefabs [0], superWeaponPlatform.transform.position, superWeaponPlatform.transform.rotation) as GameObject;
			weaponGO.transform.parent = rocketGO.transform;
			Rocket rg = weaponGO.GetComponent <Rocket> ();
			// The alliance's first nation is passed as the firing nation.
			rg.LaunchTo (hitpoint, ai.DME.Alliance.Nations [0], epicenter);
			rocketGO.transform.parent = GameObject.Find ("Introrocketlauncher").transform;
			
			RocketMap.Instance.ReportRocketLaunch (rg, ai.DME.Alliance.Nations [0], epicenter, hitpoint);
		} else if (ai.TechTree.ChosenSuperWeapon == TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER) {
			GameObject sb = Instantiate (superWeaponPrefabs [1], this.transform.position, this.transform.rotation) as GameObject;
			StealthBomber weaponScript = sb.GetComponent<StealthBomber> ();
			weaponScript.LaunchTo (hitpoint, ai.DME.Alliance.Nations [0], epicenter);
			// Weapon.Destroy removes a weapon's parent, so the bomber takes the holder with it.
			weaponScript.transform.parent = superWeaponPlatform.transform;
		}
	}

}
