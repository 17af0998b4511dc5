// Stand-in for the platform's point that work waits at while it has a reason to wait, each reason standing while its
// lifetime lasts.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.SynchronizationPoint
{
  public class SynchronizationPoint
  {
    private readonly List<string> myReasons = new List<string>();

    public SynchronizationPoint(string name)
    {
      Name = name;
      IsReady = new Property<bool>(name + "::IsReady", true);
    }

    public string Name { get; }

    /// <summary>True while no reason stands.</summary>
    public IProperty<bool> IsReady { get; }

    public void AddReason(Lifetime lifetime, string reason)
    {
      lock (myReasons)
        myReasons.Add(reason);
      IsReady.Value = false;
      lifetime.OnTermination(() =>
      {
        bool ready;
        lock (myReasons)
        {
          myReasons.Remove(reason);
          ready = myReasons.Count == 0;
        }
        if (ready)
          IsReady.Value = true;
      });
    }
  }
}
