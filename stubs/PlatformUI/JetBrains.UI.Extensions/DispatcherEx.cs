// Stand-in for the platform's helpers of WPF dispatchers: an action queued at a priority.
using System;
using System.Windows.Threading;

namespace JetBrains.UI.Extensions
{
  public static class DispatcherEx
  {
    public static DispatcherOperation BeginInvoke(Dispatcher dispatcher, DispatcherPriority priority, Action action) =>
      dispatcher.BeginInvoke(priority, action);
  }
}
