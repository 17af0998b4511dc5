// Stand-in for the platform's older WinForms view of a tree model (a host control, not rebuilt): a DevExpress tree list
// whose nodes show the model's; the tree view's visitors, export, helpers and highlighters name it.
using DevExpress.XtraTreeList;

namespace JetBrains.UI.TreeView
{
  public class TreeModelView : TreeList
  {
  }
}
