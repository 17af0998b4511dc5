// Stand-in for the platform's controller of the older view of a tree model: the type that a controller with drag and
// drop extends.
namespace JetBrains.UI.TreeView
{
  public interface ITreeViewController
  {
  }
}
