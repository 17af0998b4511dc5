// Stand-in for the platform's live tree with check boxes: each item the filter takes has a node under the groups its
// group providers give, outer first (a provider may give several groups, and the item is under each; none gives no
// level), the siblings in the comparer's order; a node is presented when it is made, and the model is told of each child
// added.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.Util.Concurrency;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public abstract class CheckedRichTextLiveTreeModel : LiveTreeGroupModel<object>
  {
    private readonly List<CheckedRichTextLiveTreeNode> myRoots = new List<CheckedRichTextLiveTreeNode>();
    private readonly Dictionary<object, List<ITreeModelNode>> myNodesOfItems = new Dictionary<object, List<ITreeModelNode>>();
    private IEnumerable myItems;

    protected CheckedRichTextLiveTreeModel(Lifetime lifetime, ReadWriteLock @lock, IThreading threading,
      StructuredPresenter<TreeModelNode, IPresentableItem> presenter, ILiveTreeModelComparer comparer, ILiveTreeModelFilter filter)
      : base(lifetime, @lock, threading, null, null)
    {
      Presenter = presenter;
      Comparer.Value = comparer;
      Filter.Value = filter;
    }

    public StructuredPresenter<TreeModelNode, IPresentableItem> Presenter { get; }

    /// <summary>The providers of an item's groups, the outer first.</summary>
    public IList<GroupingManager.GroupObjectProvider> GroupProviders { get; set; } = new List<GroupingManager.GroupObjectProvider>();

    public IProperty<ILiveTreeModelFilter> Filter { get; } = new Property<ILiveTreeModelFilter>("CheckedRichTextLiveTreeModel.Filter");

    public IProperty<ILiveTreeModelComparer> Comparer { get; } = new Property<ILiveTreeModelComparer>("CheckedRichTextLiveTreeModel.Comparer");

    public new IEnumerable Items
    {
      get => myItems;
      set
      {
        myItems = value;
        base.Items = value;
        Rebuild();
      }
    }

    public override IEnumerable<JetBrains.TreeModels.TreeModelNode> Roots => myRoots;

    /// <summary>The nodes of the item, one under each of its groups.</summary>
    public override IEnumerable<ITreeModelNode> GetNodes(object item) =>
      myNodesOfItems.TryGetValue(item, out var nodes) ? nodes : Enumerable.Empty<ITreeModelNode>();

    protected virtual void OnChildAdded(ITreeModelNode parent, ITreeModelNode child)
    {
    }

    private void Rebuild()
    {
      myRoots.Clear();
      myNodesOfItems.Clear();
      if (myItems == null)
        return;
      foreach (var item in myItems)
      {
        var node = new CheckedRichTextLiveTreeNode(null, item);
        if (Filter.Value != null && Filter.Value.Matches(node) == LiveTreeModelFilterMatchResult.ExcludeItem)
          continue;
        foreach (var parent in GroupsOf(item))
          Add(parent, item);
      }
      Sort(myRoots);
    }

    /// <summary>The group nodes the item goes under (null: the roots), made as needed.</summary>
    private IEnumerable<CheckedRichTextLiveTreeNode> GroupsOf(object item)
    {
      IEnumerable<CheckedRichTextLiveTreeNode> parents = new CheckedRichTextLiveTreeNode[] {null};
      foreach (var provider in GroupProviders)
      {
        var group = provider(item);
        if (group == null)
          continue;
        var groups = group is IEnumerable many && !(group is string) ? many.Cast<object>().ToList() : new List<object> {group};
        parents = parents.SelectMany(parent => groups.Select(value => GroupNode(parent, value))).ToList();
      }
      return parents;
    }

    private CheckedRichTextLiveTreeNode GroupNode(CheckedRichTextLiveTreeNode parent, object group)
    {
      var siblings = parent == null ? myRoots.Cast<TreeModelNode>() : parent.Children;
      return siblings.OfType<CheckedRichTextLiveTreeNode>().FirstOrDefault(node => Equals(node.DataValue, group)) ?? Add(parent, group);
    }

    private CheckedRichTextLiveTreeNode Add(CheckedRichTextLiveTreeNode parent, object value)
    {
      var node = new CheckedRichTextLiveTreeNode(parent, value);
      var item = new PresentableItem();
      Presenter?.PresentObject(value, item, node, PresentationState.Normal);
      node.ViewModel.RichText.Value = item.RichText;
      if (parent == null)
        myRoots.Add(node);
      else
        parent.Children.Add(node);
      if (!myNodesOfItems.TryGetValue(value, out var nodes))
        myNodesOfItems[value] = nodes = new List<ITreeModelNode>();
      nodes.Add(node);
      OnChildAdded(parent, node);
      return node;
    }

    private void Sort(List<CheckedRichTextLiveTreeNode> nodes)
    {
      if (Comparer.Value != null)
        nodes.Sort(Comparer.Value.Compare);
      foreach (var node in nodes)
      {
        var children = node.Children.Cast<CheckedRichTextLiveTreeNode>().ToList();
        Sort(children);
        node.Children.Clear();
        foreach (var child in children)
          node.Children.Add(child);
      }
    }
  }
}
