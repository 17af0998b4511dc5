// Stand-in for DevExpress's handler of a tree list's focus moving to another node (not served).
namespace DevExpress.XtraTreeList
{
  public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
}
