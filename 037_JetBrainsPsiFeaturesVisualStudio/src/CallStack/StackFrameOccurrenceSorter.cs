/*
 * Orders tree nodes that hold a StackFrameOccurrence by Index in ascending order, and declares no
 * dependencies.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.BindableLinq.Dependencies;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class StackFrameOccurrenceSorter : ILiveTreeModelComparer
  {
    public int Compare(ITreeModelNode x, ITreeModelNode y)
    {
      var xOccurrence = x.DataValue as StackFrameOccurrence;
      var yOccurrence = y.DataValue as StackFrameOccurrence;
      // Equal references, including two nulls, compare equal. A node without an occurrence sorts
      // after every node that has one. For indexes 2 and 0, 2.CompareTo(0) is positive, so index 0
      // comes first.
      if (xOccurrence == yOccurrence)
        return 0;
      if (xOccurrence == null)
        return 1;
      if (yOccurrence == null)
        return -1;
      return xOccurrence.Index.CompareTo(yOccurrence.Index);
    }

    public IEnumerable<IDependencyDefinition> Dependencies
    {
      get { return EmptyList<IDependencyDefinition>.InstanceList; }
    }
  }
}
