// Stand-in for the platform's choice of what a call does on an error.
namespace JetBrains.Util
{
  public enum OnError
  {
    Throw,
    LogException,
    LogExceptionSilently,
    Ignore
  }
}
