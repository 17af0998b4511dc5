/*
 * Collects the distinct models of one type from a tree browser's selection, including every
 * descendant of each selected node.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Collections;
using JetBrains.Util;
using JetBrains.Util.DataStructures.Collections;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation
{
  public static class TreeBrowserSelectionHelper
  {
    /// <summary>
    /// This is a lazy iterator, so nothing is read from the context until enumeration starts.
    /// Missing TREE_MODEL_NODES data yields an empty sequence. Models are compared by reference, so
    /// a model reached twice is yielded once. For example, if child C is selected along with its
    /// parent P, whose descendants already include C, C comes out only once.
    /// </summary>
    [NotNull]
    public static IEnumerable<T> GetSelectedItems<T>(IDataContext context) where T : class
    {
      var nodes = context.GetData(TreeModelBrowser.TREE_MODEL_NODES);
      if (nodes == null) yield break;

      var checkStrategy = new JetHashSet<T>(ReferenceEqualityComparer<T>.Default);

      // Perf: materializing the selected nodes inside the brackets avoids a significant overhead.
      using (nodes.FirstOrDefault().GetBrackets())
        foreach (var node in nodes.SelectMany(n => n.GetSelfAndDescendants()))
          if (node.DataValue is T model && checkStrategy.Add(model))
            yield return model;
    }
  }
}
