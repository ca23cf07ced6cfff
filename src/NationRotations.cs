/*
 * Orbits this transform around the world origin at a radius of distance, always facing the origin,
 * so whatever is at the origin stays centred in view. RotateTo picks fixed Euler angles for an
 * alliance and starts a timed blend, and LateUpdate advances that blend in unscaled time. When
 * idlerotate is on, LateUpdate also adds a slow yaw spin. Apply turns currentrot into a pose and
 * eases distance down to 300, or pins it at 400 while truewinrotate is set. Swipes are forwarded
 * to the menu switcher only while the Select_1d menu is open.
 */
using UnityEngine;

public class NationRotations : MonoBehaviour {
    /// <summary>
    /// These hold Euler angles in degrees, with x as pitch and y as yaw; Apply only ever renders
    /// currentrot.
    /// </summary>
    Vector3 targetrot = new Vector3(0, 0, 0);
    Vector3 startrot = new Vector3(0, 0, 0);
    Vector3 currentrot = new Vector3(0, 0, 0);
    bool rotating;
    /// <summary>
    /// rotatetime is the blend length in seconds and currotatetime the real time elapsed in the
    /// current blend.
    /// </summary>
    float rotatetime;
    float currotatetime;
    /// <summary>
    /// Values above 300 are eased back down to 300 by Apply, so setting a larger distance produces
    /// a zoom-in.
    /// </summary>
    public float distance = 300;
    public float zoomspeed = 2;
    public float rotationspeed = 2;
    public bool idlerotate = true;
    public bool truewinrotate;
    private Menuswitcher menuswitcher;

    public bool[] unlockarray = new bool[11];

    public SwipeRecognizer swiper;

    void OnEnable() {
        swiper.enabled = true;
        menuswitcher = Shell.Instance.Menuswitcher; // doing this at Awake can cause a loop when we change scenes
    }

    void OnDisable() {
        swiper.enabled = false;
    }

    void LateUpdate() {
        if (rotating) {
            // The blend factor is elapsed divided by duration. For example, with a 2-second
            // duration, after 1 second t is 0.5 and currentrot sits halfway between start and
            // target.
            currentrot = Vector3.Lerp(startrot, targetrot, 1f/rotatetime * currotatetime);
            // Dividing the scaled deltaTime by timeScale recovers real elapsed time, so slow
            // motion does not slow the blend. With timeScale at 0 nothing is added, so the blend
            // freezes while paused.
            currotatetime += Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f;
            Apply();
            if (currotatetime >= rotatetime) {
                rotating = false;
                currotatetime = 0;
            }
        }
        else if (distance > 300 && idlerotate == false) {
            Apply();
        }
        if (idlerotate) {
            // The spin adds rotationspeed degrees of yaw per real second. During a RotateTo blend
            // the next frame's Lerp overwrites currentrot, so the spin only shows once the blend
            // ends.
            currentrot = new Vector3(currentrot.x, currentrot.y += Time.timeScale > 0f ? (Time.deltaTime*rotationspeed)/Time.timeScale : 0f, currentrot.z);
            Apply();
        }
    }

    void Apply() {
        float y = currentrot.y;
        float x = currentrot.x;
        transform.rotation = Quaternion.Euler(x, y, 0);
        // Stepping back from the origin along the facing direction places the object on a sphere
        // of radius distance, looking at the origin.
        transform.position = Vector3.zero - distance*transform.forward;
        if (!truewinrotate) {
            if (distance > 300) {
                // The zoom uses scaled deltaTime, unlike the rotation. For example, at zoomspeed 2
                // and 60 fps each call removes 2 × 1/60 × 30 = 1 unit.
                distance -= zoomspeed*Time.deltaTime*30;
            }
            else if (distance < 300) {
                // Overshooting below 300 snaps back to 300, and the position is recomputed so that
                // frame is not drawn at the wrong radius.
                distance = 300;
                transform.position = Vector3.zero - distance*transform.forward;
            }
        }
        else {
            // Here the position above was already computed with the previous distance, so the 400
            // radius takes effect from the next Apply.
            distance = 400;
        }
    }

    void OnSwipe(SwipeGesture gesture) {
        // Swipes in any other menu are ignored, as are straight up or down swipes.
        if (menuswitcher.currentMenu == Menuswitcher.MainMenus.Select_1d) {
            if (gesture.Direction == FingerGestures.SwipeDirection.Left || gesture.Direction == FingerGestures.SwipeDirection.LowerLeftDiagonal || gesture.Direction == FingerGestures.SwipeDirection.UpperLeftDiagonal) {
                // Left-leaning swipes call Do_SwipeR and right-leaning ones call Do_SwipeL.
                menuswitcher.Do_SwipeR();
            }
            else if (gesture.Direction == FingerGestures.SwipeDirection.Right || gesture.Direction == FingerGestures.SwipeDirection.LowerRightDiagonal || gesture.Direction == FingerGestures.SwipeDirection.UpperRightDiagonal) {
                menuswitcher.Do_SwipeL();
            }
        }
    }

    public AI.Alliance.Name RotateTo(AI.Alliance.Name desiredalliance, float duration) {
        // If the alliance has no case below, targetrot keeps its previous value and USA is
        // returned.
        AI.Alliance.Name allianceofthenation = AI.Alliance.Name.USA;

        switch (desiredalliance)
        {
            case AI.Alliance.Name.USA:
                targetrot = new Vector3(36.8f,8.3f,0);
                allianceofthenation = AI.Alliance.Name.USA;
                break;
            case AI.Alliance.Name.Brasil:
                targetrot = new Vector3(-11.200012f,323f,0);
                allianceofthenation = AI.Alliance.Name.Brasil;
                break;
            case AI.Alliance.Name.WesternEurope:
                targetrot = new Vector3(42.6f,269f,0);
                allianceofthenation = AI.Alliance.Name.WesternEurope;
                break;
            case AI.Alliance.Name.SouthAfrica:
                targetrot = new Vector3(-25.200012f,248.2f,0);
                allianceofthenation = AI.Alliance.Name.SouthAfrica;
                break;
            case AI.Alliance.Name.Russia:
                targetrot = new Vector3(55f,207.8f,0);
                allianceofthenation = AI.Alliance.Name.Russia;
                break;
            case AI.Alliance.Name.IndiaPakistan:
                targetrot = new Vector3(19.2f,194.6f,0);
                allianceofthenation = AI.Alliance.Name.IndiaPakistan;
                break;
            case AI.Alliance.Name.China:
                targetrot = new Vector3(32.2f,168.6f,0);
                allianceofthenation = AI.Alliance.Name.China;
                break;
            case AI.Alliance.Name.NorthKorea:
                targetrot = new Vector3(37.2f,145.6f,0);
                allianceofthenation = AI.Alliance.Name.NorthKorea;
                break;
            case AI.Alliance.Name.Australia:
                targetrot = new Vector3(-26.399994f,137.6f,0);
                allianceofthenation = AI.Alliance.Name.Australia;
                break;
            case AI.Alliance.Name.Israel:
                targetrot = new Vector3(33.9f,235.7f,0);
                allianceofthenation = AI.Alliance.Name.Israel;
                break;
            case AI.Alliance.Name.Iran:
                targetrot = new Vector3(32.2f,217.5f,0);
                allianceofthenation = AI.Alliance.Name.Iran;
                break;
        }
        // Resetting the elapsed time restarts the blend even if one is already running, and
        // starting from the current angles keeps the motion continuous.
        rotatetime = duration;
        currotatetime = 0;
        startrot = transform.localEulerAngles;
        // correct the angles so it doesn't go around the whole globe (half way when 360, around the whole globe when a bit more)
        if (startrot.x > 180) {
            startrot = new Vector3(startrot.x - 360, startrot.y, startrot.z);
        }
        // Shifting the start yaw by 360 keeps the yaw difference within 180 degrees. For example,
        // a start of 10 and a target of 323 gives a difference of -313, so the start becomes 370
        // and the blend turns 47 degrees instead of 313.
        if (startrot.y - targetrot.y > 180) {
            startrot = new Vector3(startrot.x, startrot.y - 360, startrot.z);
        }
        if (startrot.y - targetrot.y < -180) {
            startrot = new Vector3(startrot.x, startrot.y + 360, startrot.z);
        }
        rotating = true;
        return allianceofthenation;
    }
}
