// Stand-in for the platform's node of an asynchronous live tree, a view model that views show: its view model (that its
// value is presented into), and its children, which its model builds when the node is expanded.
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Feature.Services.Tree.Async
{
  public class NodeWithAsyncChildren : LiveTreeNode<IRichTextLiveTreeNode>, IAutomation
  {
    private IRichTextTreeNodeViewModel myViewModel;

    public NodeWithAsyncChildren(RichTextLiveTreeModel model, object dataItem, IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent)
      : base(model, dataItem)
    {
      Children = new AsyncNodeChildren(this, model as AsyncLiveTreeModel);
    }

    public new AsyncNodeChildren Children { get; }

    /// <summary>Whether the node's children have been built.</summary>
    public bool Evaluated { get; internal set; }

    protected virtual IRichTextTreeNodeViewModel CreateViewModel() => new RichTextTreeNodeViewModel();

    public IRichTextTreeNodeViewModel ViewModel => myViewModel ?? (myViewModel = CreateViewModel());
  }
}
