/// <summary>
/// Gives the mission count and, for a mission number, whether it is done and its text.
/// </summary>
public interface IMissions
{
	int Size
	{
		get;
	}

	bool Done(int nr);

	string Text(int nr);
}
