// Stand-in for the platform's node of a live tree with a check box, shown as rich text: checked at first.
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.TreeModels.New;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class CheckedRichTextLiveTreeNode : TreeModelNode, IRichTextLiveTreeNode
  {
    public CheckedRichTextLiveTreeNode(TreeModelNode parent, object dataValue) : base(parent, dataValue)
    {
    }

    public BindableProperty<bool> IsChecked { get; } = new BindableProperty<bool>(true);

    public RichTextLiveTreeNodeViewModel ViewModel { get; } = new RichTextLiveTreeNodeViewModel();
  }
}
