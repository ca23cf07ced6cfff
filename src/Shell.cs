/*
 * Acts as the one persistent controller of the game shell. Awake keeps it alive across scene loads
 * and publishes it through the static Instance. Start then picks the phone or tablet layout and
 * destroys the unused camera and radial menu, so UiCam, Menuswitcher and Radialmaster always refer
 * to the surviving set. After that it starts the save database, analytics, music and social sharing. Alert dialogs
 * are created as children of the chosen camera, AlertViewEvent reports each show and hide with
 * IsActive true or false, and CallDelayed runs actions later through coroutines on this object.
 */
using UnityEngine;
using System;
using System.Collections;

public sealed class Shell : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and null before any Shell has awoken; a later Shell replaces it.
    /// </summary>
    private static Shell _instance;
    private GameObject _viewController;
    private GameObject alertViewGO;
    private float alertViewTimescaleStore;
    private AudioSource musicplayer;
    public SoundMachine sm;
    private EvdarelCommon.PlayerPrefsCommon pPrefsCommon;
    public GameObject uiCamPhone;
    public GameObject uiCamPad;
    public GameObject radialPhone;
    public GameObject radialPad;
    public bool TESTING_ONLY_IsIPhone;

    /// <summary>
    /// Defaults to false and is only ever set to true in SetDevice, so every non-iPad generation
    /// counts as the phone layout.
    /// </summary>
    private bool _isMobileLayout;
    private GameObject _uiCam;
    private Menuswitcher _menuswitcher;
    private GameObject _radialmenu;
    private radialmaster _radialmaster;
    public event EventHandler AlertViewEvent;

    public class AlertViewEventArgs : System.EventArgs
    {
        public bool IsActive
        {
            get;
            set;
        }
    }

    #region Start & Awake

    /// <summary>
    /// Unity runs Awake for loaded objects before any Start, so Instance is already set when
    /// StartApp and other components' Start methods run.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this);
        _instance = this;
    }

    private void Start()
    {
        StartApp();
    }

    private void OnDestroy()
    {
        CleanUpApp();
    }

    #endregion

    #region Instance Methods

    private void StartApp()
    {
        SetDevice();
        pPrefsCommon = new EvdarelCommon.PlayerPrefsCommon();
        GameDataManager dataManager = GameDataManager.Instance;
        EvdarelCommon.AnalyticsCommon.startSession("YOUR_ANALYTICS_API_KEY");
        // sm must be assigned in the inspector, or this line throws and the social setup below
        // never runs.
        musicplayer = sm.MusicTrack;
        musicplayer.enabled = true;

        SocialMedia.Instance.Init();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus) {
        }
    }

    /// <summary>
    /// For example, a generation name such as iPad3Gen contains "iPad", so IndexOf does not return
    /// -1 and the pad camera and radial menu are kept. A name like iPhone5 returns -1, so the phone
    /// pair is kept. The other pair is destroyed, and the kept pair's components are cached for the
    /// getters.
    /// </summary>
    void SetDevice()
    {
        if (iPhone.generation.ToString().IndexOf("iPad") == -1) {
            _isMobileLayout = true;
        }

        if (_isMobileLayout) {
            //Phone
            Destroy(uiCamPad);
            _uiCam = uiCamPhone;
            Destroy(radialPad);
            _radialmenu = radialPhone;
        } else {
            //Pad
            Destroy(uiCamPhone);
            _uiCam = uiCamPad;
            Destroy(radialPhone);
            _radialmenu = radialPad;
        }
        // Destroy only takes effect at the end of the frame, but only the chosen camera is
        // activated here.
        _uiCam.SetActive(true);
        _menuswitcher = _uiCam.GetComponent<Menuswitcher>();
        _radialmaster = _radialmenu.GetComponent<radialmaster>();
    }

    void CleanUpApp()
    {
        GameDataManager.Instance.CleanUp();
    }

    #endregion

    #region Instance Getters

    public static Shell Instance
    {
        get {
            return _instance;
        }
    }

    public GameObject UiCam
    {
        get {
            return _uiCam;
        }
    }

    public Menuswitcher Menuswitcher
    {
        get {
            return _menuswitcher;
        }
    }

    public GameObject Radialmenu
    {
        get {
            return _radialmenu;
        }
    }

    public radialmaster Radialmaster
    {
        get {
            return _radialmaster;
        }
    }

    public bool IsMobileLayout
    {
        get {
            return _isMobileLayout;
        }
    }

    #endregion

    #region Instance Methods

    public void AskForReview()
    {
        string title = "First Strike Game";
        string message = "Please rate First Strike Game in the AppStore. Thank you!";

        string iTunesUrl = "YOUR_APP_STORE_ID";
        EtceteraBinding.askForReview(5, 72f, title, message, iTunesUrl);
    }

    /// <summary>
    /// The coroutine belongs to this object, so it stops if the shell is disabled or destroyed.
    /// WaitForSeconds counts scaled time, so with a timeScale of 0 the action waits until time
    /// resumes.
    /// </summary>
    public void CallDelayed(System.Action method, float delay)
    {
        StartCoroutine(Delayer(method, delay));
    }

    IEnumerator Delayer(System.Action method, float delay)
    {
        yield return new WaitForSeconds(delay);
        method();
    }

    #endregion

    #region Alert

    /// <summary>
    /// Only one alert exists at a time. A visible one is hidden first, so listeners get IsActive
    /// false and then true. The prefab follows the layout flag, both prefabs must carry an
    /// AlertView component, and the button label is always OK.
    /// </summary>
    public void ShowAlertView(string headline, string text, Texture2D texture, System.Action<string> buttonAction)
    {
        //Szenario: ErrorAlert shows up for message delivery and the player fails uploading the message
        if (alertViewGO) {
            HideAlertView();
        }
        alertViewTimescaleStore = Time.timeScale;

        AlertViewEventArgs e = new AlertViewEventArgs();
        e.IsActive = true;
        if (AlertViewEvent != null) {
            AlertViewEvent(this, e);
        }

        if (!_isMobileLayout) {
            alertViewGO = (GameObject)Instantiate(Resources.Load("AlertView"));
        } else {
            alertViewGO = (GameObject)Instantiate(Resources.Load("AlertViewMobile"));
        }
        // Parenting to UiCam puts the alert under the camera of the active layout, centred and one
        // unit along its local z axis.
        alertViewGO.transform.parent = (Instance.UiCam.transform);
        alertViewGO.transform.localPosition = new Vector3(0, 0, 1);

        AlertView alertContent = alertViewGO.GetComponent("AlertView") as AlertView;
        alertContent.SetContent(headline, text, "OK", texture, buttonAction);
    }

    /// <summary>
    /// Does nothing and raises no event when no alert is shown, so repeated calls are harmless. The
    /// field is cleared at once because Destroy is deferred, and the object would still test true
    /// later in the same frame.
    /// </summary>
    public void HideAlertView()
    {
        if (alertViewGO) {
            Destroy(alertViewGO);
            alertViewGO = null;
            // Lets assets that nothing references any more, such as the loaded alert prefab, be
            // released.
            Resources.UnloadUnusedAssets();

            AlertViewEventArgs e = new AlertViewEventArgs();
            e.IsActive = false;
            if (AlertViewEvent != null) {
                AlertViewEvent(this, e);
            }
        }
    }

    #endregion
}
