// Stand-in for the IDE's helper that shows a list of elements, and the children of each, as a tree control: each
// element's line is made when the element comes, and its children are followed while it stays in its list.
using System;
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.IDE.UI.Extensions
{
  public static class BeTreeEx
  {
    /// <summary>The tree of the roots and their children. The line of an element is made from the element, the line it
    /// had before (null), whether it is new (true), the lifetime of the element in its list, and its parent (the default
    /// for a root).</summary>
    public static BeControl GetBeTree<T>(this IListEvents<T> roots, Lifetime lifetime,
      Func<T, List<BeControl>, bool, Lifetime, T, List<BeControl>> presentLine, Func<T, IListEvents<T>> childrenGetter,
      TreeConfiguration configuration)
    {
      void Follow(IListEvents<T> elements, Lifetime listLifetime, T parent) =>
        elements.ForEachItem(listLifetime, (elementLifetime, element) =>
        {
          presentLine(element, null, true, elementLifetime, parent);
          Follow(childrenGetter(element), elementLifetime, element);
        });
      Follow(roots, lifetime, default);
      return new BeControl();
    }
  }
}
