// Stand-in for the features' view of a node of a live tree that groups others: shown as the rich text node is.
namespace JetBrains.PsiFeatures.UIInteractive.Core.Tree.NewGroupingTree
{
  public class CompositeRichTextLiveTreeNodeView : RichTextLiveTreeNodeView
  {
  }
}
