/*
 * A scene component that stays alive across scene loads and exposes itself through a static
 * Instance assigned in Awake. It declares user events and converts between DateTime and Unix
 * seconds. Instance stays null until some scene object has run Awake; a later instance removes
 * itself while the first one lives.
 */
using System;
using System.Runtime.Remoting;
using UnityEngine;


/// <summary>
/// Class responsible for server operations and features
/// the class is a singleton and must be instantiated once per scene
/// for example on the menu scene to work properly
/// </summary>
public class ServerManager : MonoBehaviour
{
  #region consts
  /// <summary>
  /// The Unix epoch: midnight UTC of 1 January 1970, paired with DateTime.UtcNow.
  /// </summary>
  private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

  // security secret
  private const string SECRET = "YOUR_SERVER_SECRET";
  // server access
  private const string SERVER = "http://anapiurl.";

  // API Calls
  // Users
  private const string API_PLAYER = "player/";
  // Score
  private const string API_HIGHSCORE = "highscore/";

  // time which has to elapse till a connection error is assumed
  private const float SERVER_TIMEOUT = 40;

  // Error messages
  private const string TEXT_ERROR_TITLE = "SERVER ERROR";
  private const string TEXT_ERROR_TEXT = "There seems to be a problem with your username. If it persists, please reregister.";
  private const string TEXT_ERROR_BTN_TRY_LATER = "Try Later";
  private const string TEXT_ERROR_BTN_TRY_REREGISTER = "Reregister";
  #endregion

  #region fields
  private static ServerManager _instance;
  #endregion

  // user
  public event EventHandler UserDataUpdated;
  public event EventHandler UserDataUpdateFailed;
  public event EventHandler UserCreated; 
  public event EventHandler UserCreationFailed;
  
  private void Awake() {
    // The scene loaded again brings a second manager: the one kept alive stays.
    if (_instance != null && _instance != this) {
      Destroy(this);
      return;
    }
    _instance = this;

    // Applied to the component, this keeps the whole GameObject across scene loads.
    DontDestroyOnLoad(this);
  }

  public static ServerManager Instance
  {
    get { return _instance; }
  }
    
  #region helpers
  /// <summary>
  /// Gets the time since 1970 in seconds
  /// </summary>
  public static double GetCurrentUnixTimestampSeconds()
  {
    // The result is a double with a fractional part, not a whole number of seconds.
    return (DateTime.UtcNow - UnixEpoch).TotalSeconds;
  }

  /// <summary>
  /// Creates a DateTime from a UnixTimestamp
  /// </summary>
  public static DateTime DateTimeFromUnixTimestampSeconds(double seconds)
  {
    // Example: 86400 gives 2 January 1970 at 00:00 UTC.
    return UnixEpoch.AddSeconds(seconds);
  }

  #endregion


}
