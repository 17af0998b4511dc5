// Stand-in for the platform's modes of selecting the rows of a tree grid.
namespace JetBrains.UI.Controls.TreeGrid.Revised
{
  public enum SelectionMode
  {
    Single,
    Multiple,
    NonSelectable
  }
}
