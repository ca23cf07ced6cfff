/*
 * Wraps Facebook and Twitter sharing behind one shared instance. Init must run once, as Shell does
 * at startup, to register the login and session handlers and initialise both plugins before
 * anything is posted. PostToFacebook opens a prefilled feed dialog. PostToTwitter chooses between
 * the native tweet sheet, a confirmation alert followed by a direct status update, and a login
 * dialog whose success handler retries the post. Every path records an analytics event.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public sealed class SocialMedia
{
    private const string TW_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
    private const string TW_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
    private string _fb_userId;
    private bool _fb_canUserUseFacebookComposer;
    private bool _fb_hasPublishPermission;
    private bool _fb_hasPublishActions;
    private bool _tw_canUseTweetSheet;

    #region singleton implementation

    /// <summary>
    /// The constructor is private, so the static field below is the only instance.
    /// </summary>
    SocialMedia()
    {
    }

    private static readonly SocialMedia instance = new SocialMedia();

    public static SocialMedia Instance
    {
        get {
            return instance;
        }
    }

    #endregion

    #region Init

    /// <summary>
    /// Each handler set is registered before its plugin's init call, so the handlers are already in
    /// place if init raises one of their events. Calling Init twice would register every handler
    /// twice.
    /// </summary>
    public void Init()
    {
        InitFB();
        FacebookBinding.init();
        InitTwitter();
        TwitterBinding.init(TW_CONSUMER_KEY, TW_CONSUMER_SECRET);
    }
    #endregion

    #region Public Methods
    public void PostToFacebook()
    {
        // Dictionary.Add throws on a repeated key, so each feed field may appear only once. The
        // caption is sent as an empty string.
        var args = new Dictionary<string, string>();
        args.Add("description", "First Strike Game - Play the escalation in an action-packed nuclear strategy game! http://bit.ly/1strike #firststrike");
        args.Add("link", "http://studio.example/games/first-strike/");
        args.Add("name", "First Strike Game");
        args.Add("picture", "http://studio.example/media/medialibrary/2014/01/fb_shareimage.png");
        args.Add("caption", string.Empty);


        // The analytics below run as soon as the dialog opens, so they record an attempt rather
        // than a finished post.
        FacebookBinding.showDialog("feed", args);

        EvdarelCommon.AnalyticsCommon.logEvent("SocialMedia:Facebook:Statusupdate", false);
        EvdarelCommon.AnalyticsCommon.GUASocialHit(EvdarelCommon.AnalyticsCommon.GUA_SMI_FB_STATUS, "http://studio.example/games/first-strike/");
    }

    /// <summary>
    /// Logged in with tweet sheet support, the native composer opens. Logged in without it, a
    /// Cancel/OK alert asks first and TwitterAlertHandler posts the update. Not logged in, the
    /// login dialog opens, and on success InitTwitter's handler calls this method again. The
    /// closing analytics run on every path, so a login followed by the retry logs two events.
    /// </summary>
    public void PostToTwitter()
    {
        string image = Application.streamingAssetsPath + "/SocialMedia/twitter_shareimage.png";
        if (TwitterBinding.isLoggedIn()) {
            if (_tw_canUseTweetSheet) {
                TwitterBinding.showTweetComposer("I'm playing the escalation in First Strike, an action-packed nuclear strategy game from @firststrikegame! #firststrike", image, "http://bit.ly/1strike");
            } else {
                // Subscribing here and unsubscribing in the handler ties the callback to this
                // single prompt.
                EtceteraManager.alertButtonClickedEvent += TwitterAlertHandler;
                EtceteraBinding.showAlertWithTitleMessageAndButtons("Post to Twitter?", "I'm playing the escalation in First Strike, an action-packed nuclear strategy game from @firststrikegame! #firststrike", new string[] { "Cancel", "OK" });
            }
        } else {
            TwitterBinding.showLoginDialog();
        }
        EvdarelCommon.AnalyticsCommon.logEvent("SocialMedia:Twitter:Statusupdate", false);
        EvdarelCommon.AnalyticsCommon.GUASocialHit(EvdarelCommon.AnalyticsCommon.GUA_SMI_TWITTER_STATUS, "http://bit.ly/1strike");

    }

    void TwitterAlertHandler(string button)
    {
        // The check compares the button title, so it must match the "OK" label passed to the
        // alert.
        if (button == "OK") {
            string image = Application.streamingAssetsPath + "/SocialMedia/twitter_shareimage.png";
            TwitterBinding.postStatusUpdate("I'm playing the escalation in First Strike, an action-packed nuclear strategy game from @firststrikegame! #firststrike", image);
            EvdarelCommon.AnalyticsCommon.logEvent("SocialMedia:Twitter:Statusupdate:Success", false);
            EvdarelCommon.AnalyticsCommon.GUASocialHit(EvdarelCommon.AnalyticsCommon.GUA_SMI_TWITTER_STATUS_OK, string.Empty);
        } else {
            EvdarelCommon.AnalyticsCommon.logEvent("SocialMedia:Twitter:Statusupdate:UserCancelled", false);
            EvdarelCommon.AnalyticsCommon.GUASocialHit(EvdarelCommon.AnalyticsCommon.GUA_SMI_TWITTER_STATUS_FAIL, string.Empty);
        }
        // Runs for both buttons, so the handler reacts to only one click per prompt.
        EtceteraManager.alertButtonClickedEvent -= TwitterAlertHandler;
    }
    #endregion

    #region Facebook Event Handlers

    void CompletionHandlerFB(string error, object result)
    {
        if (error != null) {
            Debug.LogError(error);
        } else {
            Prime31.Utils.logObject(result);
        }
    }

    /// <summary>
    /// Opening a session and a successful reauthorisation both refresh the two publish flags from
    /// the current permission list.
    /// </summary>
    private void InitFB()
    {
        FacebookManager.graphRequestCompletedEvent += delegate(object result) {
        };

        FacebookManager.sessionOpenedEvent += delegate() {
            _fb_hasPublishPermission = FacebookBinding.getSessionPermissions().Contains("publish_stream");
            _fb_hasPublishActions = FacebookBinding.getSessionPermissions().Contains("publish_actions");
        };

        FacebookManager.reauthorizationSucceededEvent += delegate() {
            _fb_hasPublishPermission = FacebookBinding.getSessionPermissions().Contains("publish_stream");
            _fb_hasPublishActions = FacebookBinding.getSessionPermissions().Contains("publish_actions");
        };
    }
    #endregion

    #region Twitter Event Handlers

    /// <summary>
    /// Using the tweet sheet needs both OS support and a user who can tweet. The flag is computed
    /// at startup and again after every login attempt, because logging in can change the second
    /// condition. Every successful login calls PostToTwitter right away.
    /// </summary>
    void InitTwitter()
    {
        _tw_canUseTweetSheet = TwitterBinding.isTweetSheetSupported() && TwitterBinding.canUserTweet();

        TwitterManager.loginSucceededEvent += delegate(string result) {
            _tw_canUseTweetSheet = TwitterBinding.isTweetSheetSupported() && TwitterBinding.canUserTweet();
            PostToTwitter();
        };


        TwitterManager.loginFailedEvent += delegate(string result) {
            _tw_canUseTweetSheet = TwitterBinding.isTweetSheetSupported() && TwitterBinding.canUserTweet();
            Debug.LogWarning("something went wrong logging in");
        };
    }
    #endregion
}
