/*
 * Keeps a per-user copy of the bundled save database under the persistent data folder. The
 * singleton constructor runs the setup once. It copies the bundled file if no copy exists. If the
 * version stored in Settings differs from REQUIRED_DB_VERSION, it deletes the copy, copies the
 * bundled file again and stores the new version. It then builds the connection string. CleanUp
 * closes a connection when one is held.
 */
using System.IO;
using UnityEngine;
using System.Data;

/// <summary>
/// Game data manager responsible for loading and storing data in the sqlite database
/// </summary>
public sealed class GameDataManager
{

  // Database stuff  
  #region Database
  private const bool FORCE_DATABASE_OVERWRITE = false;

  /// <summary>
  /// The bundled source file. The writable copy is DBFILE under persistentDataPath.
  /// </summary>
  private static string DBFILE_RESOURCE = Application.dataPath + "/Raw/FirstStrike/UserGameData.db";
  private static string DBFILE_PATCH = Application.dataPath + "/Raw/FirstStrike/Patch.sql";

  private static string DBFILE = Application.persistentDataPath + "/UserGameData.db";

  private const string DB_FILENAME = "UserGameData.db";
  private const string DB_PATCH_FILENAME = "Patch.sql";

  private const int REQUIRED_DB_VERSION = 1;

  private IDbConnection dbcon;

  #region Singleton
  /// <summary>
  /// The static initializer runs Init on first use of the class. Init reads Settings.Instance, so
  /// Settings is initialised first.
  /// </summary>
  private static readonly GameDataManager instance = new GameDataManager();
  public static GameDataManager Instance
  {
    get { return instance; }
  }

  private GameDataManager()
  {
    Init();
  }
  #endregion

  /// <summary>
  /// Initialize database
  /// </summary>
  private void Init()
  {
    InitDatabase();
    CheckRequiredDatabaseVersion();
    OpenDatabase();      
  }

  /// <summary>
  /// Init the database file in the apps home folder
  /// </summary>
  private void InitDatabase()
  {
    //we only copy the db file over if it doesnt exist
    if (!File.Exists(DBFILE))
    {
      // FileNotFoundException derives from IOException, so a missing source file is swallowed too
      // and leaves no copy.
      try
      {
        File.Copy(DBFILE_RESOURCE, DBFILE);
      }
      catch (IOException) { }
    }
  }

  /// <summary>
  /// Checks the current database version against the required version
  /// </summary>
  private void CheckRequiredDatabaseVersion()
  {
    // Example: on a first run Settings reports 0, which differs from 1. The copy just made is
    // deleted and copied again, and 1 is stored, so later launches skip this block.
    if (Settings.Instance.DbVersion != REQUIRED_DB_VERSION)
    {
      if (File.Exists(DBFILE))
      {
        // File.Copy without the overwrite flag throws if the target exists, so the old file is
        // removed first.
        File.Delete(DBFILE);
      }
      try
      {
        File.Copy(DBFILE_RESOURCE, DBFILE);
      }
      catch (IOException ioe)
      {
        Debug.LogWarning("copy from ressource bundle encountered an ioexeption " + ioe);
      }
      // The version is stored whether or not the copy succeeded, so the replacement is not
      // attempted again on the next launch.
      Settings.Instance.DbVersion = REQUIRED_DB_VERSION;
    }
  }

  /// <summary>
  /// Builds the connection string for the database
  /// </summary>
  private void OpenDatabase()
  {
    string conn = "URI=file:" + DBFILE;
  }

  private void CloseDatabase()
  {
    // Does nothing when no connection is held, so it can be called repeatedly.
    if (dbcon == null)
      return;
    dbcon.Close();
    dbcon = null;
  }

  private void TestDb()
  {
    IDbCommand dbcmd = dbcon.CreateCommand();
    string sql = "SELECT firstname, lastname FROM employee";
    dbcmd.CommandText = sql;
    IDataReader reader = dbcmd.ExecuteReader();
    while (reader.Read())
    {
      string FirstName = reader.GetString(0);
      string LastName = reader.GetString(1);
    }
    reader.Close();
    reader = null;
    dbcmd.Dispose();
    dbcmd = null;
  }

  #endregion
  /// <summary>
  /// Clean up before application killed or the like
  /// </summary>
  public void CleanUp()
  {
    CloseDatabase();
  }
}
