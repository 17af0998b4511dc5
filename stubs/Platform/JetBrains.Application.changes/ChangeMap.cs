// Stand-in for the platform's map of the changes made in one notification, each under the provider that made it.
using System.Collections.Generic;

namespace JetBrains.Application.changes
{
  public class ChangeMap : IChangeMap
  {
    private readonly Dictionary<IChangeProvider, object> myChanges = new Dictionary<IChangeProvider, object>();

    internal void Add(IChangeProvider provider, object change)
    {
      myChanges[provider] = change;
    }

    /// <summary>The provider's change when it is a T, else null.</summary>
    public T GetChange<T>(IChangeProvider provider) where T : class
    {
      object change;
      return myChanges.TryGetValue(provider, out change) ? change as T : null;
    }

    public object GetChange(IChangeProvider provider) => GetChange<object>(provider);

    /// <summary>The changes that are T, whichever provider made them; null when there are none.</summary>
    public IList<T> GetChanges<T>() where T : class
    {
      var changes = new List<T>();
      foreach (var change in myChanges.Values)
        if (change is T typed)
          changes.Add(typed);
      return changes.Count == 0 ? null : changes;
    }
  }
}
