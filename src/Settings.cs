/*
 * Holds app-wide constants and persists the database version in PlayerPrefsCommon. The singleton
 * constructor loads the stored version, writing and saving 0 when the key is absent. Setting
 * DbVersion updates the cached field and saves at once. GameDataManager compares this value with
 * its required version to decide whether to replace its database.
 */
using EvdarelCommon;


/// <summary>
/// Settings manager managing a settings entry for every user
/// </summary>
public sealed class Settings
{
  #region debug settings
  private const bool FORCE_PlayerPrefsCommon_CLEANING = false;
  #endregion

  #region usersettings
  public const bool USE_ICLOUD_SHORTCUTS = false;

  // setting used to determine whether database patching should be performed
  private const int DB_VERSION = 1;

  public const int ASK_FOR_REVIEW_LAUNCH_COUNT = 5;
  public const float ASK_FOR_REVIEW_HOURS_BETWEEN = 72;
  public const string APP_STORE_ID = "YOUR_APP_STORE_ID";
  #endregion

  #region playerprefskeywords
  public const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";
  public const string PP_DB_VERSION_KEY = "DB_VERSION";
  #endregion

  // db version variable
  private int _dbVersion;

  #region Singleton
  private static readonly Settings instance = new Settings();

  private Settings() 
  {
    InitPlayerPrefsCommon();
  }

  public static Settings Instance
  {
    get 
    { 
        return instance; 
    }
    
  }
  #endregion

  public void InitPlayerPrefsCommon() {
    // A missing key yields 0, which never equals a positive required version, so a first run
    // always triggers the database replacement.
    if (PlayerPrefsCommon.HasKey(PP_DB_VERSION_KEY))
      _dbVersion = PlayerPrefsCommon.GetInt(PP_DB_VERSION_KEY, 0);
    else {
      _dbVersion = 0;
      PlayerPrefsCommon.SetInt(PP_DB_VERSION_KEY, _dbVersion);
      PlayerPrefsCommon.Save();
    }
  }


  public int DbVersion {
    get { return _dbVersion; }
    // Saving on every set keeps the stored version even if the app is killed right afterwards.
    set {
      _dbVersion = value;
      PlayerPrefsCommon.SetInt(PP_DB_VERSION_KEY, _dbVersion);
      PlayerPrefsCommon.Save();
    }
  }
}
