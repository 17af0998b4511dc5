// Stand-in for the platform's change manager: each change that a provider reports is fired to the Changed2 handlers.
// First the providers registered without a lifetime that depend on it (through other such providers too) each
// execute the change map in the order of their dependencies, and what one gives back is put in the map as its change.
// A shell component.
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;

namespace JetBrains.Application.changes
{
  [ShellComponent]
  public class ChangeManager
  {
    public ISignal<ChangeEventArgs> Changed2 { get; } = new Signal<ChangeEventArgs>();

    private readonly List<IChangeProvider> myProviders = new List<IChangeProvider>();
    private readonly Dictionary<IChangeProvider, List<object>> myDependencies = new Dictionary<IChangeProvider, List<object>>();

    /// <summary>The provider's Execute(IChangeMap) is called with each change of what it depends on.</summary>
    public void RegisterChangeProvider(IChangeProvider provider)
    {
      lock (myProviders)
        myProviders.Add(provider);
    }

    /// <summary>The provider executes the changes of what it depends on, after that has executed them.</summary>
    public void AddDependency(IChangeProvider provider, object dependsOn)
    {
      lock (myProviders)
      {
        if (!myDependencies.TryGetValue(provider, out var dependencies))
          myDependencies[provider] = dependencies = new List<object>();
        dependencies.Add(dependsOn);
      }
    }

    /// <summary>The registered providers that depend on the changed one, in the order of their dependencies.</summary>
    private List<IChangeProvider> Dependents(IChangeProvider changed)
    {
      lock (myProviders)
      {
        var affected = new HashSet<object> {changed};
        for (var found = true; found;)
        {
          found = false;
          foreach (var provider in myProviders.Where(p => !affected.Contains(p) && DependsOn(p).Any(affected.Contains)))
            found = affected.Add(provider);
        }
        var ordered = new List<IChangeProvider>();
        var pending = myProviders.Where(affected.Contains).ToList();
        while (pending.Count > 0)
        {
          var next = pending.FirstOrDefault(p => !DependsOn(p).Any(pending.Contains)) ?? pending[0];
          pending.Remove(next);
          ordered.Add(next);
        }
        return ordered;
      }
    }

    private IEnumerable<object> DependsOn(IChangeProvider provider) =>
      myDependencies.TryGetValue(provider, out var dependencies) ? dependencies : Enumerable.Empty<object>();

    /// <summary>As RegisterChangeProvider, while the lifetime lasts.</summary>
    public void RegisterChangeProvider(JetBrains.Lifetimes.Lifetime lifetime, IChangeProvider provider)
    {
      RegisterChangeProvider(provider);
      lifetime.OnTermination(() =>
      {
        lock (myProviders)
          myProviders.Remove(provider);
      });
    }

    /// <summary>As AddDependency, while the lifetime lasts.</summary>
    public void AddDependency(JetBrains.Lifetimes.Lifetime lifetime, IChangeProvider provider, object dependsOn)
    {
      AddDependency(provider, dependsOn);
      lifetime.OnTermination(() =>
      {
        lock (myProviders)
          if (myDependencies.TryGetValue(provider, out var dependencies))
            dependencies.Remove(dependsOn);
      });
    }

    /// <summary>The executor (that shows the progress of the handlers) is for reading only.</summary>
    public void OnProviderChanged(IChangeProvider provider, object change, JetBrains.Application.Progress.ITaskExecutor executor) => OnProviderChanged(provider, change);

    public void OnProviderChanged(IChangeProvider provider, object change)
    {
      var map = new ChangeMap();
      map.Add(provider, change);
      foreach (var dependent in Dependents(provider))
      {
        // The stand-in's provider interface has no members: Execute is the one that the provider's class declares.
        var result = dependent.GetType().GetMethod("Execute", new[] {typeof(IChangeMap)})?.Invoke(dependent, new object[] {map});
        if (result != null)
          map.Add(dependent, result);
      }
      Changed2.Fire(new ChangeEventArgs(map));
    }
  }
}
