using UnityEngine;

[ExecuteInEditMode]
public class getmyprogressbar : MonoBehaviour
{
	public Nation[] allnations = new Nation[150];
		
		// Update is called once per frame
		public void Update () {
			
		
		GameObject[] allnatobj = GameObject.FindGameObjectsWithTag("nation");
			
		for(int k =0; k < allnatobj.Length; k++)
		{
			allnations[k] = allnatobj[k].GetComponent<Nation>();
		}
		
		for(int i = 0; i < allnations.Length; i++)
		{
			if(allnations[i] != null)
			{
				// a bar this has already renamed is found by its new name
				Transform bar = allnations[i].transform.Find("Progressbar") ?? allnations[i].transform.Find("PGB_" + allnations[i].gameObject.name);
				allnations[i].buildprogress = bar.GetComponent<Progressbar>();
				allnations[i].buildprogress.gameObject.name = "PGB_" + allnations[i].gameObject.name;
			}
		}
	}
}
