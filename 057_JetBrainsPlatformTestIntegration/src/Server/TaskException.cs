/*
 * Serializable value that carries an exception's message and stack trace as plain strings rather
 * than the exception object itself.
 */
using System;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  [Serializable]
  public struct TaskException
  {
    readonly private string myMessage;
    readonly private string myStackTrace;

    public TaskException(string message, string stackTrace)
    {
      myMessage = message;
      myStackTrace = stackTrace;
    }

    public TaskException(Exception exception)
    {
      myMessage = exception.Message;
      myStackTrace = exception.StackTrace;
    }

    public string Message
    {
      get { return myMessage; }
    }

    public string StackTrace
    {
      get { return myStackTrace; }
    }
  }
}
