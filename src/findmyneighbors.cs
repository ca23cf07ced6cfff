/*
 * Each update, also in edit mode, rebuilds every nation's neighbors list: a nation named N is
 * paired with the mesh on the object N_NV, and two nations are neighbors when any vertex of one
 * lies within 0.1 units of a vertex of the other.
 */
using UnityEngine;
[ExecuteInEditMode]
public class findmyneighbors : MonoBehaviour {
	public MeshFilter testmesh;
	public MeshFilter[] nations = new MeshFilter[112];
	public int count;
	public Nation[] neighbors = new Nation[40];
	
	// Update is called once per frame
	public void Update () {
		nations = new MeshFilter[112];
		testmesh = null;
		neighbors = new Nation[40];
		count = 0;
		
		GameObject[] allnations = GameObject.FindGameObjectsWithTag("nation");
		nations = new MeshFilter[allnations.Length];
		for(int k =0; k < allnations.Length; k++)
		{
			nations[k] = GameObject.Find(allnations[k].name + "_NV").GetComponent<MeshFilter>();
		}

		for(int i = 0; i < nations.Length; i++)
		{
			testmesh = nations[i];
			count = 0;
			Vector3[] vertices = testmesh.sharedMesh.vertices;
			for(int j = 0; j < nations.Length; j++)
			{
				if(nations[j] != testmesh)
				{	
					// done stops further matches once a pair is counted, so each neighbor appears
					// once, though the loops still run through every vertex pair.
					bool done = false;
					Vector3[] cmpvertices = nations[j].sharedMesh.vertices;
					for(int k = 0; k < vertices.Length; k++)
					{
						for(int l = 0; l < cmpvertices.Length; l++)
						{
							if(!done)
							{
							if((cmpvertices[l]-vertices[k]).magnitude < 0.1f)
							{
									GameObject findnation = GameObject.Find(nations[j].gameObject.name.Replace("_NV",string.Empty));
									// The 40-slot buffer caps a nation at 40 neighbors.
									neighbors[count] = findnation.GetComponent<Nation>();
								count++;
								done = true;
									
							}
								}
						}
					}
				}
			}
			GameObject thisnation = GameObject.Find(testmesh.gameObject.name.Replace("_NV",string.Empty));
			Nation nat = thisnation.GetComponent<Nation>();
			nat.neighbors = new Nation[count];
			
			for(int k =0; k < count; k++)
			{
				nat.neighbors[k] = neighbors[k];
			}
		}
	}
}
