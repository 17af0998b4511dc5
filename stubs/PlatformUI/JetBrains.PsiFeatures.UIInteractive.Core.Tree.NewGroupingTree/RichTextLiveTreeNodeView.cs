// Stand-in for the features' view of a node of a live tree shown as rich text: the stand-in shows its plain text.
using System.Windows.Controls;
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tree.NewGroupingTree
{
  public class RichTextLiveTreeNodeView : TextBlock
  {
    public RichTextLiveTreeNodeView()
    {
      DataContextChanged += (sender, args) => Text = (args.NewValue as IRichTextLiveTreeNode)?.ViewModel.RichText.Value?.Text;
    }
  }
}
