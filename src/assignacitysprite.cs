/*
 * Each update, also in edit mode, pairs temp-tagged objects with the manager's cities by index:
 * the city takes the object's tk2dSprite, and the object gets the city's pose and the name CTY_
 * plus the city's.
 */
using UnityEngine;

[ExecuteInEditMode]
public class assignacitysprite : MonoBehaviour {
	public city[] allcities;
	public citymanager	manag;
	
	// Update is called once per frame
	public void Update () {
		print(manag.allcities.Length);
		allcities = new city[manag.allcities.Length];

		for(int i = 0; i < allcities.Length; i++)
		{
			allcities[i] = manag.allcities[i];
		}
		
		GameObject[] temp = GameObject.FindGameObjectsWithTag("temp");
		for(int i = 0; i < temp.Length && i < allcities.Length; i++)
		{
			allcities[i].citysprite = temp[i].GetComponent<tk2dSprite>();
			temp[i].transform.position = allcities[i].transform.position;
			temp[i].transform.rotation = allcities[i].transform.rotation;
			temp[i].name = "CTY_" + allcities[i].gameObject.name;
		}
	}
}
