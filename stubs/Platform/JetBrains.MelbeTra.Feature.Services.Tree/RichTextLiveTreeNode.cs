// Stand-in for the platform's node of a rich text live tree: its value presented by the model's presenter.
using JetBrains.Application.UI.BindableLinq.Aggregators;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels.New;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class RichTextLiveTreeNode : LiveTreeModelNode, IRichTextLiveTreeNode
  {
    public RichTextLiveTreeNode(RichTextLiveTreeModel model, object dataValue, IFreeThreadedThrottlingGroupingEvent throttlingGroupingEvent) : base(dataValue)
    {
      var item = new PresentableItem();
      model.Presenter?.PresentObject(dataValue, item, null, PresentationState.Normal);
      ViewModel.RichText.Value = item.RichText;
    }

    public RichTextLiveTreeNodeViewModel ViewModel { get; } = new RichTextLiveTreeNodeViewModel();
  }
}
