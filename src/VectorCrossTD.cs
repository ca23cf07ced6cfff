/*
 * Draws a screen-space plus sign made of two separate lines, placed at an offset from one chosen
 * screen corner and sized relative to screen height. OnEnable builds and draws both lines through
 * DrawIt, and OnDisable destroys them through KillIt. The cross therefore exists only while the
 * component is enabled, and each enable rebuilds it from the current inspector values and screen
 * size.
 */
using UnityEngine;
using Vectrosity;

public class VectorCrossTD : MonoBehaviour {
    public enum Orientation { lowerleft, lowerright, upperleft, upperright}
    public Orientation orentate;
    public float linethick = 5f;
    public float linelenght = 10f;
	private VectorLine myLine1;
    private VectorLine myLine2;
    public Vector2 crossoffset;
    public Material lineMat;
    private Vector2[] linePoints1;
    private Vector2[] linePoints2;
    public bool continous;
    public bool texscale;
    public float texscaleNr = 10f;
    public bool animated;
    public float rotatespeed;
    public float rotation;
    
    void Start () {
        
    }
    void OnEnable(){
        DrawIt();
    }
    void OnDisable(){
        KillIt();
    }
    public void DrawIt(){
        // Lengths, thickness and offset are authored for a 640-pixel-high screen and scaled by
        // height alone, so the cross keeps its shape on any aspect ratio; for example linelenght
        // 10 on a 1080-pixel-high screen gives 10 / 640 * 1080 = 16.875 pixels.
        float newlinelenght = linelenght / 640f * Screen.height;
        float newlinethick = linethick / 640f * Screen.height;
        Vector2 newcrossoffset = new Vector2(crossoffset.x / 640f * Screen.height, crossoffset.y / 640f * Screen.height);
        linePoints1 = new Vector2[2];
        linePoints2 = new Vector2[2];
        // Each arm reaches newlinelenght to either side of the centre, so its full length is twice
        // that. Right corners measure x inward from Screen.width and upper corners measure y down
        // from Screen.height, because screen y grows upward from the bottom edge.
        switch (orentate)
        {
            case Orientation.lowerleft:
                linePoints1[0] = new Vector2(newcrossoffset.x - newlinelenght, newcrossoffset.y);
                linePoints1[1] = new Vector2(newcrossoffset.x + newlinelenght, newcrossoffset.y);
                linePoints2[0] = new Vector2(newcrossoffset.x, newcrossoffset.y - newlinelenght);
                linePoints2[1] = new Vector2(newcrossoffset.x, newcrossoffset.y + newlinelenght);
                break;
            case Orientation.lowerright:
                linePoints1[0] = new Vector2(Screen.width - newcrossoffset.x - newlinelenght, newcrossoffset.y);
                linePoints1[1] = new Vector2(Screen.width - newcrossoffset.x + newlinelenght, newcrossoffset.y);
                linePoints2[0] = new Vector2(Screen.width - newcrossoffset.x, newcrossoffset.y - newlinelenght);
                linePoints2[1] = new Vector2(Screen.width - newcrossoffset.x, newcrossoffset.y + newlinelenght);
                break;
            case Orientation.upperleft:
                linePoints1[0] = new Vector2(newcrossoffset.x - newlinelenght, Screen.height - newcrossoffset.y);
                linePoints1[1] = new Vector2(newcrossoffset.x + newlinelenght, Screen.height - newcrossoffset.y);
                linePoints2[0] = new Vector2(newcrossoffset.x, Screen.height - newcrossoffset.y - newlinelenght);
                linePoints2[1] = new Vector2(newcrossoffset.x, Screen.height - newcrossoffset.y + newlinelenght);
                break;
            case Orientation.upperright:
                linePoints1[0] = new Vector2(Screen.width - newcrossoffset.x - newlinelenght, Screen.height - newcrossoffset.y);
                linePoints1[1] = new Vector2(Screen.width - newcrossoffset.x + newlinelenght, Screen.height - newcrossoffset.y);
                linePoints2[0] = new Vector2(Screen.width - newcrossoffset.x, Screen.height - newcrossoffset.y - newlinelenght);
                linePoints2[1] = new Vector2(Screen.width - newcrossoffset.x, Screen.height - newcrossoffset.y + newlinelenght);
                break;

        }
        // Each line is Discrete with two points, which gives exactly one segment, and its
        // thickness uses the same height scaling as the points.
        myLine1 = new VectorLine("Straight1", linePoints1, Color.white, lineMat, newlinethick, LineType.Discrete, Joins.None);
        myLine2 = new VectorLine("Straight2", linePoints2, Color.white, lineMat, newlinethick, LineType.Discrete, Joins.None);
        if (continous)
        {
            myLine1.continuousTexture = true;
            myLine2.continuousTexture = true;
        }
        // Both optional texture settings are applied before the first Draw call.
        if (texscale)
        {
            myLine1.SetTextureScale(texscaleNr);
            myLine2.SetTextureScale(texscaleNr);
        }
        myLine1.Draw();
        myLine2.Draw();
    }
    /// <summary>
    /// Called from OnDisable; because every DrawIt creates new lines, skipping this before a later
    /// enable would leave the earlier pair on screen beside the new one.
    /// </summary>
    public void KillIt()
    {
        VectorLine.Destroy(ref myLine1);
        VectorLine.Destroy(ref myLine2);
    }
}
