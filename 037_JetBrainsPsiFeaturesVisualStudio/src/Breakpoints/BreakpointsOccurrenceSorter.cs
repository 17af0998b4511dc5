/*
 * Orders nodes of the breakpoints tree: the default rich-text sorter decides first, and only when
 * it ties are two breakpoint occurrences compared by document line.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.BindableLinq.Dependencies;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints {
  public class BreakpointsOccurrenceSorter :  ILiveTreeModelComparer {
    public int Compare(ITreeModelNode x, ITreeModelNode y) {
      if (x == y) {
        return 0;
      }
      // The same reference, including two nulls, compares equal; a null x sorts after everything
      // else.
      if (x == null) {
        return 1;
      }

      int lastComparision = RichTextLiveTreeModelSorter.DefaultNoDependency.Compare(x, y);
      if (lastComparision != 0) {
        return lastComparision;
      }

      var bx = x.DataValue as BreakpointOccurrence;
      var by = y.DataValue as BreakpointOccurrence;
      if (bx != null && by != null) {
        var xline = (int)bx.Breakpoint.DocCoords.Line;
        var yline = (int)by.Breakpoint.DocCoords.Line;
        return xline.CompareTo(yline);
      }

      return 0;
    }

    public IEnumerable<IDependencyDefinition> Dependencies {
      get { return EmptyList<IDependencyDefinition>.InstanceList; }
    }
  }
}
