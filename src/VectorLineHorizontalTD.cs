/*
 * Draws one straight line between two screen points given in a 960 by 640 reference layout; the
 * line is created on enable and destroyed on disable.
 */
using UnityEngine;
using Vectrosity;

public class VectorLineHorizontalTD : MonoBehaviour {
	public float start_width;
    public float start_height;
    public float end_width;
    public float end_height;
    public float linethick;
    public Material linemat;
    public bool continous;
    public bool texscale;
    public float texscalenr;
    private Vector2[] linepoints;
    private VectorLine myLine;
    void Awake () {
        // Scaling overwrites the public fields once, so after Awake they hold pixels and later
        // re-enables reuse them without rescaling. x scales by width and y by height, so a
        // start_width of 480 lands at mid-screen on any display.
        start_width = start_width / 960 * Screen.width;
        start_height = start_height / 640 * Screen.height;
        end_width = end_width / 960 * Screen.width;
        end_height = end_height / 640 * Screen.height;
        linepoints = new Vector2[2];
    }
    void OnEnable()
    {
        DrawIt();
    }
    void OnDisable()
    {
        KillIt();
    }
    public void DrawIt()
    {
        linepoints = new Vector2[2];
        linepoints[0] = new Vector2(start_width, start_height);
        linepoints[1] = new Vector2(end_width, end_height);
        myLine = new VectorLine("Straight", linepoints, Color.white, linemat, linethick, LineType.Discrete, Joins.None);
        if (continous)
        {
            myLine.continuousTexture = true;
        }

        if (texscale)
        {
            myLine.SetTextureScale(texscalenr);
        }
        myLine.Draw();
    }
    public void KillIt()
    {
        VectorLine.Destroy(ref myLine);
    }
}
