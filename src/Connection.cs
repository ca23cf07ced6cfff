/*
 * Reports false only when Unity says the device has no network route at all. Any carrier or local
 * network state counts as available, without proving that a server answers.
 */
using UnityEngine;

/// <summary>
/// Class helping to find out whether there is a connection to the internet available at the moment
/// </summary>
public static class Connection
{
  /// <summary>
  /// Gets a value indicating whether there is any internet connection available
  /// </summary>
  public static bool InternetAvailable
  {
    get
    {
      if (Application.internetReachability == NetworkReachability.NotReachable)
      {
        return false;
      }
      return true;
    }
  }
}
