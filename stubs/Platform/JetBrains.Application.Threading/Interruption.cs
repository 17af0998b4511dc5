// Stand-in for the platform's interruption of the current activity: the check throws once the activity that runs on this
// thread is to stop.
namespace JetBrains.Application.Threading
{
  public sealed class Interruption
  {
    public static Interruption Current { get; } = new Interruption();

    public void CheckAndThrow() => InterruptableActivityCookie.CheckAndThrow();
  }
}
