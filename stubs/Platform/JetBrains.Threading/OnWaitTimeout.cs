// Stand-in for the platform's choice of what a wait does when its time is up.
namespace JetBrains.Threading
{
  public enum OnWaitTimeout
  {
    Fail,
    Ignore
  }
}
