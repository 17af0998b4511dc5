/*
 * Lets one thread record an exception and wakes a waiting thread through an auto-reset event.
 */
using System;
using System.Threading;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  internal class RunnerExceptionHolder
  {
    private readonly AutoResetEvent myExceptionReceivedEvent = new AutoResetEvent(false);
    private int myExceptionReceivedFlag;

    public void SetException(Exception exception)
    {
      // The exception is stored first, so it is already in place when the flag or the event
      // reports it.
      TaskException = exception;
      Interlocked.Exchange(ref myExceptionReceivedFlag, 1);
      myExceptionReceivedEvent.Set();
    }

    public bool IsExceptionReceived
    {
      // The AutoResetEvent resets after it releases one waiter, but this flag stays at 1, so it
      // still reports the exception afterwards.
      get { return myExceptionReceivedFlag == 1; }
    }

    public AutoResetEvent ExceptionReceivedEvent
    {
      get { return myExceptionReceivedEvent; }
    }

    public Exception TaskException { get; private set; }
  }
}
