/*
 * Orders NodeId values by looking up each id's view model through the supplied function and
 * comparing the two with IComparable.CompareTo; a null lookup result is reported through
 * Assertion.Fail with the id.
 */
using System;
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  public class NodeComparer<T> : IComparer<NodeId> where T : IComparable
  {
    private readonly Func<NodeId, T> myGetViewModel;

    public NodeComparer(Func<NodeId, T> getViewModel)
    {
      myGetViewModel = getViewModel;
    }

    public int Compare(NodeId x, NodeId y)
    {
      var viewModelX = myGetViewModel(x);
      var viewModelY = myGetViewModel(y);
      if (viewModelX == null)
        Assertion.Fail("null view models {0}", x);
      if (viewModelY == null)
        Assertion.Fail("null view models {0}", y);
      return viewModelX.CompareTo(viewModelY);
    }
  }
}
