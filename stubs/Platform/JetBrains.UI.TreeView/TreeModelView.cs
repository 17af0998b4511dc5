// Stand-in for the platform's older WinForms view of a tree model (a host control, not rebuilt): the type that the tree
// view's visitors, export and highlighters name.
using System.Windows.Forms;

namespace JetBrains.UI.TreeView
{
  public class TreeModelView : Control
  {
  }
}
