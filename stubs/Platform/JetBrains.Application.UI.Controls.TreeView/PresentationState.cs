// Stand-in for the platform's state of a node as it is presented: selected or not.
namespace JetBrains.Application.UI.Controls.TreeView
{
  public enum PresentationState
  {
    Normal,
    Selected
  }
}
