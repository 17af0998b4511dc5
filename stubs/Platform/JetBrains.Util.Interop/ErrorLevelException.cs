// Stand-in for the platform's exception of a child process that ended with a non-zero exit code.
using System;

namespace JetBrains.Util.Interop
{
  public class ErrorLevelException : Exception
  {
    public ErrorLevelException(int errorLevel) : base($"The process exited with code {errorLevel}.")
    {
      ErrorLevel = errorLevel;
    }

    public int ErrorLevel { get; }

    public static void ThrowIfNonZero(int errorLevel)
    {
      if (errorLevel != 0)
        throw new ErrorLevelException(errorLevel);
    }
  }
}
