/*
 * Spawns each credit line as a child text object, rotated a further step around this transform,
 * one every 0.1 seconds, and reveals its text through the menu switcher's DecodeText coroutine. An
 * empty entry adds breakstep to the angle instead and makes the next line use the white prefab, as
 * the first line does too. KillIt runs at the start of BuildCredits and when the component is
 * disabled; it destroys every child and stops the rotater.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;

public class TextCreditsBuilder : MonoBehaviour
{
	public GameObject textMaster;
	public GameObject textMasterWhite;
	public string[] credits;
	public float startrotation;
		public float currentrotation;
		public float rotationstep;
		public float breakstep;
	
	private	VectorLine	myLine;
	private	Menuswitcher menuswitcher;
	
	private bool breakstepactivated = true;
	public CreditsRotate rotater;
	
	void Awake(){
		currentrotation = startrotation;
	}
	
	// Use this for initialization
	void  Start (){
		menuswitcher = Shell.Instance.Menuswitcher;
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
		KillIt();
	}
		
	public IEnumerator BuildCredits ()
	{
		KillIt();
		if(rotater != null)
		{
			rotater.enabled= true;
		}
		currentrotation = startrotation;
		
		for(int i = 0; i < credits.Length; i++)
		{
			
			if(credits[i]!= string.Empty)
			{
				GameObject text;
				if(breakstepactivated)
				{
					text = Instantiate(textMasterWhite, transform.position,transform.rotation) as GameObject;
				}
				else
				{
					text = Instantiate(textMaster, transform.position,transform.rotation) as GameObject; 
				}
				
				text.transform.localEulerAngles = new Vector3(0,0,text.transform.localEulerAngles.z + currentrotation);
				text.transform.parent = transform;
				currentrotation += rotationstep;
				// Each prefab needs a child named TM_Text1 carrying a tk2dTextMesh.
				tk2dTextMesh tm = text.transform.Find("TM_Text1").GetComponent<tk2dTextMesh>();
				StartCoroutine( menuswitcher.DecodeText(credits[i], tm, 0.05f) );
				breakstepactivated = false;
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				currentrotation += breakstep;
				breakstepactivated = true;
			}
						
		}
	}
	
	
	public void KillIt()
	{
		breakstepactivated = true;
		if(rotater != null)
		{
			rotater.enabled= false;
		}
		foreach(Transform textchild in transform)
		{
			Destroy(textchild.gameObject);
		}
	}
}
