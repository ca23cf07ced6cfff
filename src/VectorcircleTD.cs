/*
 * Draws a ring centred on the screen, with radius and thickness scaled to screen height. It is
 * built on enable, destroyed on disable and, when animated is set, turned each physics step in
 * FixedUpdate.
 */
using UnityEngine;
using Vectrosity;

public class VectorcircleTD : MonoBehaviour {
    private VectorLine myLine;
    public Material lineMat;
    private Vector2[] linePoints;
    public float lineradius = 4;
    private float newlineradius;
    public float linethick = 5;
    private float newlinethick;
    public bool continous;
    public bool texscale;
    public float texscaleNr = 10;
    public bool animated;
    public float rotatespeed;
    public float rotation;

    void Awake(){
        
    }
    void OnEnable(){
        DrawIt();
    }
    void OnDisable(){
        KillIt();
    }
    void FixedUpdate(){
        if (animated)
        {
            // FixedUpdate relies on DrawIt having run in OnEnable, which sets myLine and
            // newlineradius. rotation grows by rotatespeed per second and is passed to MakeCircle
            // to turn the points.
            rotation = rotation + rotatespeed * Time.fixedDeltaTime;
            myLine.MakeCircle(new Vector2(Screen.width / 2f, Screen.height / 2f), newlineradius, 50, rotation);
            myLine.Draw();
        }
    }
    public void DrawIt(){
        // A continuous line of 50 segments needs 51 points, which matches the segment count passed
        // to MakeCircle.
        linePoints = new Vector2[51];
        newlineradius = lineradius / 640 * Screen.height;
        newlinethick = linethick / 640 * Screen.height;
        myLine = new VectorLine("line1", linePoints, Color.white, lineMat, newlinethick, LineType.Continuous, Joins.None);
        myLine.MakeCircle(new Vector2(Screen.width/2f,Screen.height/2f), newlineradius,50);
        if (continous)
        {
            myLine.continuousTexture = true;
        }

        if (texscale)
        {
            myLine.SetTextureScale(texscaleNr);
        }
        myLine.Draw();
    }
    public void KillIt(){
        VectorLine.Destroy(ref myLine);
    }
}
