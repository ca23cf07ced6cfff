/*
 * Draws one radial line segment around the screen centre, running from an inner to an outer radius
 * at an angle held as a fraction of a full turn, and can spin it each physics step. Awake converts
 * the sizes to pixels once and can randomize speed, length and starting angle. DrawIt then builds
 * the line from the current angle, and FixedUpdate advances that angle while animated is set.
 */
using UnityEngine;
using Vectrosity;

public class VectorLineMakerTD : MonoBehaviour {

    public float insideradius;
    public float outsideradius;
    public float linethick;
    public Material linemat;
    public bool continous;
    public bool texscale;
    public float texscalenr;
    private Vector2[] linepoints;
    private Vector2 center;
    private VectorLine myLine;
    private float newlinethick;
    private float newinsideradius;
    private float newoutsideradius;
    public bool animated;
    public float anglespeed;
    private float rotation;
    public bool hastext;
    public string dosplaytext;
    public bool israndom;

    void Awake()
    {
        newlinethick = linethick  / 640 * Screen.height;
        newinsideradius = insideradius / 640 * Screen.height;
        newoutsideradius = outsideradius / 640 * Screen.height;
        linepoints = new Vector2[2];
        if (israndom)
        {
            // With israndom, anglespeed ends between half and one and a half times its set value,
            // the outer radius is pulled a random part of the way toward the inner one, and the
            // start angle falls anywhere in the first turn.
            anglespeed = (anglespeed / 2) + anglespeed * Random.value;
            newoutsideradius = newoutsideradius + (newinsideradius - newoutsideradius) * Random.value;
            rotation = Random.value;
        }
        
    }
    void OnEnable()
    {
        DrawIt();
    }
    void OnDisable()
    {
        KillIt();
    }
    void FixedUpdate()
    {
        if (animated)
        {
            // rotation counts turns, hence the factor 2π; with anglespeed 0.5 and a fixedDeltaTime
            // of 0.02, each step adds 0.01 turn, giving one full turn every two seconds.
            rotation = rotation + anglespeed * Time.fixedDeltaTime;
            linepoints[0] = new Vector2(center.x + newinsideradius * Mathf.Cos(rotation * 2 * Mathf.PI), center.y + newinsideradius * Mathf.Sin(rotation * 2 * Mathf.PI));
            linepoints[1] = new Vector2(center.x + newoutsideradius * Mathf.Cos(rotation * 2 * Mathf.PI), center.y + newoutsideradius * Mathf.Sin(rotation * 2 * Mathf.PI));
            myLine.Draw();
        }
    }
    public void DrawIt()
    {
        linepoints = new Vector2[2];
        center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        linepoints[0] = new Vector2(center.x + newinsideradius * Mathf.Cos(rotation * 2 * Mathf.PI), center.y + newinsideradius * Mathf.Sin(rotation * 2 * Mathf.PI));
        linepoints[1] = new Vector2(center.x + newoutsideradius * Mathf.Cos(rotation * 2 * Mathf.PI), center.y + newoutsideradius * Mathf.Sin(rotation * 2 * Mathf.PI));
        myLine = new VectorLine("Straight", linepoints, Color.white, linemat, newlinethick, LineType.Discrete, Joins.None);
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
