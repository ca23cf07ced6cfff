/*
 * Stand-in for Unity Test Tools' UnityTest.TestResult (not in the repository): the result of one
 * integration test, as the ITestRunnerCallback methods pass it. It lives in src, next to the global
 * ITestResult it implements, because the plugin stand-ins cannot see src. Plain values, no runner.
 */
namespace UnityTest
{
	public class TestResult : ITestResult
	{
		public TestResultState ResultState { get; set; }
		public string Message { get; set; }
		public bool Executed { get; set; }
		public string Name { get; set; }
		public string FullName { get; set; }
		public double Duration { get; set; }
		public string StackTrace { get; set; }

		public bool IsSuccess
		{
			get { return ResultState == TestResultState.Success; }
		}
	}
}
