// Stand-in for the platform's signals between a helper process and the one that started it: named events by which the
// helper tells it is up and is told to abort.
using System.Threading;

namespace JetBrains.Util.ExternalProcess
{
  public static class ExternalProcess
  {
    /// <summary>The event that the starter sets to abort the helper of the name.</summary>
    public static EventWaitHandle CreateAbortUpEvent(string name) => new EventWaitHandle(false, EventResetMode.ManualReset, "Abort." + name);

    /// <summary>The event that the helper of the name sets when it is up.</summary>
    public static EventWaitHandle CreateProcessUpEvent(string name) => new EventWaitHandle(false, EventResetMode.ManualReset, "Up." + name);
  }
}
