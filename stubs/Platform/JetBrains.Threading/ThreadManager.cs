// Stand-in for the platform's thread manager: each task runs on a background thread of its own; what it throws is logged.
using System;
using System.Threading;
using JetBrains.Util.Logging;

namespace JetBrains.Threading
{
  public class ThreadManager
  {
    public void ExecuteTask(Action task, ApartmentState apartmentState = ApartmentState.Unknown)
    {
      var thread = new Thread(() =>
      {
        try
        {
          task();
        }
        catch (Exception exception)
        {
          Logger.LogExceptionSilently(exception);
        }
      }) {IsBackground = true};
      if (apartmentState != ApartmentState.Unknown)
        thread.SetApartmentState(apartmentState);
      thread.Start();
    }
  }
}
