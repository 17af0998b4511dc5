// Stand-in for the platform's walk over a tree model: each node, before its children.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser
{
  public static class TreeModelIteratorHelper
  {
    public static IEnumerable<TreeModelNode> Enumerate(TreeModel model)
    {
      var stack = new Stack<TreeModelNode>(model.Roots.OfType<TreeModelNode>().Reverse());
      while (stack.Count > 0)
      {
        var node = stack.Pop();
        yield return node;
        for (var i = node.Children.Count - 1; i >= 0; i--)
          stack.Push(node.Children[i]);
      }
    }
  }
}
