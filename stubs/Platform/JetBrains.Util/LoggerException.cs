// Stand-in for the platform's exception made of a logged error: the message, with the logged exception inside.
using System;

namespace JetBrains.Util
{
  public class LoggerException : Exception
  {
    public LoggerException(string message, Exception innerException) : base(message, innerException)
    {
    }
  }
}
