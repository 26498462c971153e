// Stand-in for UnityEngine.Assertions: the scripts only import the namespace; Assert checks for real and
// throws an AssertionException when a check fails.
using System;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
	}

	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null) { if (!condition) throw new AssertionException("Value was False", message); }
	}
}
