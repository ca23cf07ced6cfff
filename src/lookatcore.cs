/*
 * Every update, also in edit mode, turns each temp-tagged object to face target, with world up as
 * the up hint.
 */
using UnityEngine;

[ExecuteInEditMode]
public class lookatcore : MonoBehaviour {
	public Transform[]	turnedobjects;
	public Transform	target;
	// Update is called once per frame
	public void Update () {
		GameObject[] allturned = GameObject.FindGameObjectsWithTag("temp");
		for(int i =0; i < allturned.Length; i++)
		{
			allturned[i].transform.LookAt(target.position, Vector3.up);
		}
	}
}
