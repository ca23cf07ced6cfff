/*
 * Tagged debug output to the log. Global on purpose: GameOver calls Logger.Debug without a
 * namespace.
 */
public static class Logger
{
	public static void Debug(string tag, string message)
	{
		UnityEngine.Debug.Log("[" + tag + "] " + message);
	}
}
