// Stand-in for the platform's points that work waits at until their reasons to wait are gone, by name.
using System.Collections.Generic;

namespace JetBrains.Application.SynchronizationPoint
{
  [ShellComponent]
  public class SynchronizationPoints
  {
    private readonly Dictionary<string, SynchronizationPoint> myPoints = new Dictionary<string, SynchronizationPoint>();

    public SynchronizationPoint GetOrCreateSyncPoint(string name)
    {
      lock (myPoints)
      {
        if (!myPoints.TryGetValue(name, out var point))
          myPoints[name] = point = new SynchronizationPoint(name);
        return point;
      }
    }
  }
}
