// Stand-in for the platform's running of an action on a WPF dispatcher after a delay, at a priority.
using System;
using System.Windows.Threading;

namespace JetBrains.Application.UI.Extensions
{
  public static class DispatcherDelayInvokeEx
  {
    public static void DelayInvoke(this Dispatcher dispatcher, DispatcherPriority priority, Action action, TimeSpan delay)
    {
      var timer = new DispatcherTimer(delay, priority, (sender, args) => { }, dispatcher);
      timer.Tick += (sender, args) =>
      {
        timer.Stop();
        action();
      };
      timer.Start();
    }
  }
}
