// Stand-in for the platform's controller of the older view of a tree model: the type that a controller with drag and
// drop extends; whether the view's actions run under the reentrancy guard.
namespace JetBrains.UI.TreeView
{
  public interface ITreeViewController
  {
    bool GuardActions { get; }
  }
}
