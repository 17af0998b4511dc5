// Stand-in for the platform's provider of the group an item of a tree falls in; null for no group.
namespace JetBrains.Application.UI.TreeModels
{
  public interface ITreeGroupProvider<in TItem>
  {
    object ExtractGroupObject(TItem item);
  }
}
