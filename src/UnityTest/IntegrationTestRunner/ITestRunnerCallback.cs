/*
 * Callbacks a test runner raises over a run's lifecycle, each reporting progress through
 * TestResult entries.
 */
using System.Collections.Generic;

namespace UnityTest.IntegrationTestRunner
{
	public interface ITestRunnerCallback
	{
		void RunStarted(string platform, List<TestResult> testsToRun);
		void RunFinished(List<TestResult> testResults);
		void TestStarted(TestResult test);
		void TestFinished(TestResult test);
		/// <summary>
		/// Receives the tests left unrun when a run stops early.
		/// </summary>
		void TestRunInterrupted(List<TestResult> testsNotRun);
	}
}
