using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// The child mode of the graph editor that finds the items at a location: through the hit
  /// enumerator set on it, else the one of the context it was installed in (the graph control's).
  /// </summary>
  public class CanvasHelper : InputModeBase
  {
    private IHitEnumerator<IModelItem> hitTestEnumerator;

    /// <summary>The hit enumerator in use: the one set, else the context's.</summary>
    public IHitEnumerator<IModelItem> GetHitTestEnumerator()
    {
      if (hitTestEnumerator != null || InputModeContext == null)
      {
        return hitTestEnumerator;
      }
      return InputModeContext.Lookup(typeof(IHitEnumerator<IModelItem>)) as IHitEnumerator<IModelItem>;
    }

    public void SetHitTestEnumerator(IHitEnumerator<IModelItem> enumerator)
    {
      hitTestEnumerator = enumerator;
    }

    /// <summary>The context that hit tests run in: the one this mode was installed in.</summary>
    public IInputModeContext CreateHitTestContext()
    {
      return InputModeContext;
    }

    /// <summary>
    /// The topmost hit item of the first of the <paramref name="tests"/> that any hit item is of,
    /// that passes the predicate.
    /// </summary>
    public IModelItem GetItemAt(PointD location, GraphItemTypes[] tests, Predicate<IModelItem> predicate, IInputModeContext context)
    {
      List<IModelItem> hits = GetHits(location, predicate, context);
      foreach (GraphItemTypes test in tests)
      {
        foreach (IModelItem item in hits)
        {
          if (test.Is(item))
          {
            return item;
          }
        }
      }
      return null;
    }

    /// <summary>The hit items of any of the <paramref name="tests"/> that pass the predicate, topmost first.</summary>
    public IEnumerable<IModelItem> GetItemsAt(PointD location, GraphItemTypes[] tests, Predicate<IModelItem> predicate, IInputModeContext context)
    {
      return GetHits(location, predicate, context).Where(item => tests.Any(test => test.Is(item))).ToList();
    }

    /// <summary>
    /// Installs the helper in the context of the next hit test; its callers install it anew for each query,
    /// so it leaves the context it was installed in first.
    /// </summary>
    public override void Install(IInputModeContext context)
    {
      Uninstall();
      base.Install(context);
    }

    /// <summary>Uninstalls this mode from the context it was installed in.</summary>
    public void Uninstall()
    {
      if (InputModeContext != null)
      {
        Uninstall(InputModeContext);
      }
    }

    private List<IModelItem> GetHits(PointD location, Predicate<IModelItem> predicate, IInputModeContext context)
    {
      IHitEnumerator<IModelItem> enumerator = hitTestEnumerator
        ?? (context != null ? context.Lookup(typeof(IHitEnumerator<IModelItem>)) as IHitEnumerator<IModelItem> : null)
        ?? GetHitTestEnumerator();
      if (enumerator == null)
      {
        return new List<IModelItem>();
      }
      return enumerator.EnumerateHits(location).Where(item => predicate == null || predicate(item)).ToList();
    }
  }
}
