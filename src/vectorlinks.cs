/*
 * Draws one cyan Vectrosity line through a copy of the given points, redrawn automatically each
 * frame, and destroys it on request.
 */
using UnityEngine;
using Vectrosity;

public class vectorlinks : MonoBehaviour {

	public VectorLine myLine;
	public float linethick = 5f;
	public Vector3[] linePoints = new Vector3[2];
	public Material lineMat;
	public Transform[] targets;

	// Use this for initialization
	void Start () {
	}
	
	public void DrawTheLine(Vector3[] vectorarray){
	linePoints= new Vector3[vectorarray.Length];
	
	for(int i=0;i<linePoints.Length;i++){
	linePoints[i]=vectorarray[i];
	}
	
	// Each call builds a new line and stores it in myLine.
	myLine = new VectorLine("MyLine", linePoints, Color.cyan, lineMat, linethick);
	
	myLine.Draw3DAuto();
	}
	
	public void DestroyTheLine(){
	VectorLine.Destroy(ref myLine);
	}
}
