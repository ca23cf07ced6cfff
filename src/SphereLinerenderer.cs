/*
 * Draws a yellow-to-red circle of the given radius around the object with its LineRenderer, in the
 * object's local XY plane mapped to world space. When DrawTheCircle runs as a coroutine, it adds
 * one point per theta_scale radians with a short wait between points.
 */
using UnityEngine;
using System.Collections;

public class SphereLinerenderer : MonoBehaviour {
	public Vector3 startposition;
	Color32 c1 = Color.yellow;
    Color32 c2 = Color.red;
	public float radius = 50f;
	public float theta_scale = 0.1f;
	private float frametime=0.01f;

	// Use this for initialization
	void Start () {
		startposition = transform.localPosition;
	}

	public IEnumerator DrawTheCircle(){
		int size = Mathf.RoundToInt((2.0f * Mathf.PI) / theta_scale);
		LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
		lineRenderer.SetColors(c1, c2);
		lineRenderer.SetWidth(0.3f, 0.3f);
		lineRenderer.SetVertexCount(size + 3);
		int i = 0;
		// Runs past a full turn so the line closes; a theta_scale of 0.1 gives about 66 points,
		// which is size 63 plus 3.
		for (float theta = 0; theta < (2.0f + theta_scale) * Mathf.PI; theta += theta_scale)
		{
			float y = radius * Mathf.Cos(theta);
			float x = radius * Mathf.Sin(theta);
			Vector3 pos = new Vector3(x, y, 0f);
			lineRenderer.SetPosition(i, transform.TransformPoint(pos));
			i++;
			yield return new WaitForSeconds(frametime*Time.timeScale);
		}
	}

}
