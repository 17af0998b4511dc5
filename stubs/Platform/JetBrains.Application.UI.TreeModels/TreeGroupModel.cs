// Stand-in for the platform's tree model of items in groups: each item is put under the node of its group of each group
// provider in turn (an item of no group stays where it is); the nodes of a level are in the comparer's order.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.UI.TreeModels
{
  public class TreeGroupModel<TItem> : TreeModel
  {
    public IList<ITreeGroupProvider<TItem>> GroupProviders { get; set; } = new List<ITreeGroupProvider<TItem>>();

    public IEnumerable<TItem> Items { get; set; } = Enumerable.Empty<TItem>();

    public IComparer<TreeModelNode> Comparer { get; set; }

    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots
    {
      get
      {
        var roots = new List<TreeModelNode>();
        foreach (var item in Items)
        {
          TreeModelNode parent = null;
          foreach (var provider in GroupProviders)
          {
            var group = provider.ExtractGroupObject(item);
            if (group == null)
              continue;
            var siblings = parent?.Children ?? roots;
            parent = siblings.FirstOrDefault(node => Equals(node.DataValue, group)) ?? Add(siblings, new TreeModelNode(parent, group));
          }
          Add(parent?.Children ?? roots, new TreeModelNode(parent, item));
        }
        if (Comparer != null)
          Sort(roots);
        return roots;
      }
    }

    private static TreeModelNode Add(IList<TreeModelNode> siblings, TreeModelNode node)
    {
      siblings.Add(node);
      return node;
    }

    private void Sort(IList<TreeModelNode> nodes)
    {
      var sorted = nodes.OrderBy(node => node, Comparer).ToList();
      nodes.Clear();
      foreach (var node in sorted)
      {
        nodes.Add(node);
        Sort(node.Children);
      }
    }
  }
}
