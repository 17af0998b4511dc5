// Stand-in for the platform's manager of components that take the host's messages loop (a host part, not rebuilt): the
// component that tracks them, and the action it takes on them, while a lifetime lasts.
using JetBrains.Application;
using JetBrains.Lifetimes;

namespace JetBrains.UI.MsoComponentManager.JetComponentManager
{
  [ShellComponent]
  public class JetComponentManager
  {
    /// <summary>The action of the component tracking the messages now; null for none.</summary>
    public ComponentAction TrackingComponent { get; private set; }

    public void SetTrackingComponent(Lifetime lifetime, ComponentAction action)
    {
      TrackingComponent = action;
      lifetime.OnTermination(() =>
      {
        if (TrackingComponent == action)
          TrackingComponent = null;
      });
    }

    /// <summary>What a tracking component does with the messages it takes.</summary>
    public sealed class ComponentAction
    {
      public ComponentAction(string name) => Name = name;

      public string Name { get; }

      public override string ToString() => Name;
    }
  }
}
