// Stand-in for the profilers' data pipe helper that tells when a pipe gets its first subscriber and loses its last.
using System;

namespace JetBrains.Common.Util.DataPipes
{
  public static class MiscEx
  {
    public static IDataProvider<T> TrackActivation<T>(IDataController<T> controller, Action<bool> action)
    {
      ((DataController<T>) controller).TrackActivation(action);
      return controller;
    }
  }
}
