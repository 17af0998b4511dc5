// Stand-in for the platform's tracking of the views connected to one model each: of the views connected to a model, the
// one connected last owns it (its property is true, the others' false); when it goes, the one before owns it again.
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.UI.DataFlow
{
  public class ModelViewSingleConnectionTracker<TModel, TView>
  {
    private readonly Dictionary<TModel, List<(TView View, IProperty<bool> Owns)>> myConnections = new Dictionary<TModel, List<(TView, IProperty<bool>)>>();
    private readonly IShellLocks myLocks;

    public ModelViewSingleConnectionTracker(Lifetime lifetime, ILogger logger, IShellLocks locks)
    {
      myLocks = locks;
    }

    /// <summary>Connects the view to the model while the lifetime lasts; true while the view owns the model.</summary>
    public IProperty<bool> RegisterConnection(Lifetime lifetime, TModel model, TView view)
    {
      myLocks.AssertMainThread();
      var owns = new Property<bool>("ModelViewSingleConnectionTracker.Owns", false);
      if (!myConnections.TryGetValue(model, out var views))
        myConnections[model] = views = new List<(TView, IProperty<bool>)>();
      views.Add((view, owns));
      Update(views);
      lifetime.OnTermination(() =>
      {
        views.RemoveAll(connection => ReferenceEquals(connection.Owns, owns));
        owns.Value = false;
        Update(views);
        if (views.Count == 0)
          myConnections.Remove(model);
      });
      return owns;
    }

    private static void Update(List<(TView View, IProperty<bool> Owns)> views)
    {
      for (var i = 0; i < views.Count; i++)
        views[i].Owns.Value = i == views.Count - 1;
    }
  }
}
