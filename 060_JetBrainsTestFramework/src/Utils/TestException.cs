/*
 * Lets a test assert that an action throws a given exception type. Expect runs the action and
 * strips LoggerException and plain Exception wrappers from the exception. If what is left matches,
 * it is returned; if not, the original exception is rethrown. If the action throws nothing,
 * ThrowExpectedException raises a TestException.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Diagnostics;
using JetBrains.Util;

namespace JetBrains.TestFramework.Utils
{
  public class TestException : ApplicationException
  {
    public TestException(string message)
      : base(message)
    {
    }

    public static TException Expect<TException>([InstantHandle] Action action) where TException : Exception
    {
      if(typeof(TException) == typeof(Exception))
        throw new InvalidOperationException("Please specify a specific exception instead of “any”.");
      // Rejects LoggerException and every type it can be assigned to, since the unwrapping loop
      // below removes such wrappers before the type check.
      if(typeof(TException).IsAssignableFrom(typeof(LoggerException)))
        throw new InvalidOperationException("The Logger Exception cannot be expected. It's unwrapped to reveal the inner exception when caught.");
      try
      {
        action();
      }
      catch(Exception x)
      {
        // Example: a LoggerException wrapping an Exception that wraps an ArgumentException unwraps
        // twice to the ArgumentException; unwrapping stops at a wrapper with no inner exception.
        while((x is LoggerException || x.GetType() == typeof(Exception)) && x.InnerException != null)
          x = x.InnerException;

        if(x is TException)
        {
          return (TException)x;
        }
        else
        {
          throw;
        }
      }
      ThrowExpectedException(typeof(TException));
      throw new InvalidOperationException("Should have thrown.");
    }

    public static void ThrowExpectedException(Type typeException)
    {
      throw new TestException("The code was expected to throw an exception of type " + typeException + ".");
    }
  }
}
