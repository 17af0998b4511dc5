/*
 * Supplies the tree model behind the predictive data tip, plugging a custom sorter into
 * AsyncLiveTreeModel and choosing a node type for each data value. Calculating placeholders become
 * composite rich-text nodes, recursive values become eagerly expanded wrapped nodes, and
 * everything else becomes a PredictiveModelNode.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.BindableLinq.Dependencies;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.Async;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Feature.Services.UI.AsyncTreeBrowser;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal class PredictiveAsyncLiveTreeModel : AsyncLiveTreeModel
  {
    public PredictiveAsyncLiveTreeModel(Lifetime lifetime, [NotNull] ReadWriteLock rwLock,
      StructuredPresenter<TreeModelNode, IPresentableItem> presenter,
      [NotNull] ITreeModelAdapter treeModelAdapter, [NotNull] IShellLocks locks,
      [NotNull] IFreeThreadedThrottlingGroupingEventFactory freeThreadedThrottlingGroupingEventFactory,
      [CanBeNull] INodeChildrenUpdaterFactory nodeChildrenUpdaterFactory = null)
      : base(lifetime, rwLock, presenter, treeModelAdapter, locks, freeThreadedThrottlingGroupingEventFactory, new PredictiveNodeSorter(), nodeChildrenUpdaterFactory)
    {
    }

    protected override ITreeModelNode CreateNode(object data)
    {
      if (data is CalculatingNodeValue)
      {
        return new CompositeRichTextLiveTreeNode(this, data, myThrottlingGroupingEvent);
      }
      
      var recursiveNodeValue = data as RecursiveNodeValue;
      if (recursiveNodeValue != null)
      {
        // The recursive wrapper is replaced by a node for its DataValue; its children are
        // evaluated at once and it is forced to show an expand/collapse icon.
        var node = CreateMeaningfullNode(this, new WrappedNodeValue(recursiveNodeValue.DataValue), myThrottlingGroupingEvent);
        node.Children.Evaluate();
        ((TreeModelNode)node).Modifiers = TreeModelNodeModifiers.ExpandCollapseIcon;
        return node;
      }

      return new PredictiveModelNode(this, data, myThrottlingGroupingEvent);
    }
  }

  /// <summary>
  /// Orders non-index nodes before index nodes, since false.CompareTo(true) is -1; within the same
  /// kind, nodes whose evaluations are IVSPredictiveEvaluation follow their property's
  /// IndexInParent. A pair where either node is not a PredictiveModelNode, or either evaluation is
  /// of another kind, falls to the default rich-text sorter.
  /// </summary>
  class PredictiveNodeSorter : ILiveTreeModelComparer
  {
    public IEnumerable<IDependencyDefinition> Dependencies { get { return Enumerable.Empty<IDependencyDefinition>(); } }

    public int Compare(ITreeModelNode x, ITreeModelNode y)
    {
      var px = x as PredictiveModelNode;
      if (px != null)
      {
        var currentIsIndex = px.IsIndex;

        var py = y as PredictiveModelNode;
        if (py != null)
        {
          var otherIsIndex = py.IsIndex;
          if (currentIsIndex != otherIsIndex)
            return currentIsIndex.CompareTo(otherIsIndex);

          if (px.GetImplementation() is IVSPredictiveEvaluation pdx && py.GetImplementation() is IVSPredictiveEvaluation pdy)
          {
            var vx = pdx.Property;
            var vy = pdy.Property;
            return vx.IndexInParent.CompareTo(vy.IndexInParent);
          }
        }
      }

      return RichTextLiveTreeModelSorter.DefaultNoDependency.Compare(x, y);
    }
  }
}
