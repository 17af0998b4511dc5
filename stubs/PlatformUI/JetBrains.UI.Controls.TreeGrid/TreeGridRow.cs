// Stand-in for the platform's row of a tree grid, whose data context is its item.
using System.Windows.Controls;

namespace JetBrains.UI.Controls.TreeGrid
{
  public class TreeGridRow : ContentControl
  {
  }
}
