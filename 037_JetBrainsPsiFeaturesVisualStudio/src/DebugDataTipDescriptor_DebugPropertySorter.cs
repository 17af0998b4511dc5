/*
 * Orders data tip nodes. DebugPropertyNodes are sorted by their property's IndexInParent, so
 * children keep the debugger's order, and other nodes use the default rich-text sorter.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.BindableLinq.Dependencies;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger;

public partial class DebugDataTipDescriptor
{
  public partial class MyAsyncLiveTreeModel
  {
    public class DebugPropertySorter : ILiveTreeModelComparer, IComparer<ITreeModelNode>
    {
      public int Compare(ITreeModelNode? x, ITreeModelNode? y)
      {
        // For example, indexes 2 and 5 give -1, so index 2 comes first.
        if (x is DebugPropertyNode xNode && y is DebugPropertyNode yNode)
          return xNode.Value.IndexInParent.CompareTo(yNode.Value.IndexInParent);
       
        // case when something else that DebugPropertyNode
        if (x is DebugPropertyNode) 
          return 1;
        // In a mixed pair, the DebugPropertyNode always sorts after the other node.
        if (y is DebugPropertyNode)
          return -1;
        
        return RichTextLiveTreeModelSorter.DefaultNoDependency.Compare(x, y);
      }

      /// <summary>
      /// Declares no dependencies for re-sorting.
      /// </summary>
      public IEnumerable<IDependencyDefinition> Dependencies => Enumerable.Empty<IDependencyDefinition>();
    }
  }
}
