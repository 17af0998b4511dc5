/*
 * Exception carrying a test failure reason, optionally wrapping the exception that caused it.
 */
using System;

namespace JetBrains.TestFramework.Utils
{
  public class TestFailureException : Exception
  {
    public TestFailureException(string reason) : base(reason)
    {
    }

    public TestFailureException(string reason, Exception innerException) : base(reason, innerException)
    {
    }
  }
}
