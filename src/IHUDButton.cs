/// <summary>
/// A HUD button that can show a timed progress bar, be enabled or disabled, and be locked or
/// unlocked.
/// </summary>
public interface IHUDButton
{
	void ShowProgressBar(float time);

	void EnableButton();

	void DisableButton();

	void LockButton();

	void UnlockButton();
}
