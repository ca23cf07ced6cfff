/*
 * Draws a Vectrosity circle of 50 segments around the object's forward axis; it is created on
 * enable, destroyed on disable, and rebuilt each frame at the current position and radius.
 */
using UnityEngine;
using Vectrosity;

public class vectorcircle : MonoBehaviour {

	bool activated=false;
	
	public float lineradius = 4f;
	public float linethick = 5f;
	public Material lineMat;
	public bool skaletexture = true;
	public float scaler = 1f;

	private VectorLine myLine;
	Vector3[] linePoints;
	/// <summary>
	/// Radius captured in Start; AdjustRadius scales from it so calls do not compound, so 4 times
	/// 1.35 gives 5.4.
	/// </summary>
	private float originalradius;

	// Use this for initialization
	void Start () {
	originalradius=lineradius;	
	}
	
	// Update is called once per frame
	void Update () {
		if(activated){
		myLine.MakeCircle(transform.position, transform.forward, lineradius,50);	
		}
	}
	
	void OnEnable() {
	DrawIt();
	}
	
	void OnDisable() {
	KillIt();
	}
	
	public void DrawIt(){
	// 51 points hold the 50 segments of the closed circle.
	linePoints = new Vector3[51];

	myLine = new VectorLine("Circle", linePoints, Color.white, lineMat, linethick, LineType.Continuous, Joins.Fill);
	myLine.MakeCircle(transform.position, transform.forward, lineradius,50);
	
	if(skaletexture){
	myLine.SetTextureScale(scaler);
	}
	
	myLine.Draw3DAuto();
	activated=true;
	}
	
	public void KillIt(){
	VectorLine.Destroy(ref myLine);
	activated=false;			
	}
	
	public void AdjustRadius(float adjuster){
	lineradius=originalradius*adjuster;
	
	if(myLine!=null){
	myLine.MakeCircle(transform.position, transform.forward, lineradius,50);
	myLine.Draw3D();
	}
	}
}
