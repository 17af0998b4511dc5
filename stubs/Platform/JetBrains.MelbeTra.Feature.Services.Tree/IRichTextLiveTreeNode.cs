// Stand-in for the platform's node of a live tree that presents its value as rich text.
namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public interface IRichTextLiveTreeNode
  {
    RichTextLiveTreeNodeViewModel ViewModel { get; }
  }
}
