/// <summary>
/// Read-only outcome of one integration test: state, message, timing, names and stack trace.
/// </summary>
public interface ITestResult
{
	UnityTest.TestResultState ResultState { get; }
	string Message { get; }
	bool Executed { get; }
	string Name { get; }
	string FullName { get; }
	bool IsSuccess { get; }
	double Duration { get; }
	string StackTrace { get; }
}

namespace UnityTest
{
	public enum TestResultState
	{
		/// <summary>
		/// Zero, so it is the default for an unset state.
		/// </summary>
		Inconclusive = 0,
		NotRunnable,
		Skipped,
		Ignored,
		Success,
		Failure,
		Error,
		Cancelled
	}
}
