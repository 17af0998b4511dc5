/*
 * Keeps the original exception from a serious-level log event so a test can check it. Expect runs
 * an action, then ValidateAndClear checks the kept exception's type and clears it.
 * AssertNoExceptions fails while one is still kept.
 */
using System;
using JetBrains.Diagnostics;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.TestFramework.Utils
{
  public class TestExceptionListener : ILogEventListener
  {
    private Exception myException;

    public void AssertNoExceptions()
    {
      if(myException != null)
        throw new AssertionException("Unexpected exception:" + myException);
    }

    public void Expect<T>(System.Action action)
    {
      action();
      ValidateAndClear<T>();
    }

    public void ValidateAndClear<T>()
    {
      if(myException == null)
        throw new AssertionException("No exception");

      if(!(myException is T))
        throw new AssertionException(typeof (T) + " exception expected while got " + myException.GetType());

      myException = null;
    }

    public ILayout Layout { get; set; }

    public void OnLogEvent(LogEvent logEvent)
    {
      if(LoggingLevelEx.IsSeriousError(logEvent.Level))
      {
        // Only one exception is kept at a time, so a second serious event before the first is
        // validated fails the test at once.
        if(myException != null)
          throw new AssertionException("Can't store exception while unhandled exists:" + myException);
        myException = logEvent.OriginalException;
      }
    }
  }
}
