/*
 * Everything the runner asks of a test object: grouping, timeout, ignoring, platform exclusion,
 * and how exceptions and assertions count.
 */
using System;
using UnityEngine;

namespace UnityTest
{
	/// <summary>
	/// IComparable lets the runner sort components among themselves.
	/// </summary>
	public interface ITestComponent : IComparable<ITestComponent>
	{
		void EnableTest(bool enable);
		bool IsTestGroup();
		GameObject gameObject { get; }
		string Name { get; }
		ITestComponent GetTestGroup();
		bool IsExceptionExpected(string exceptionType);
		bool ShouldSucceedOnException();
		double GetTimeout();
		bool IsIgnored();
		bool ShouldSucceedOnAssertions();
		bool IsExludedOnThisPlatform();
	}
}
