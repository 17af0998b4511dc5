// Stand-in for DevExpress's options of a tree list's selection (not served).
namespace DevExpress.XtraTreeList
{
  public class TreeListOptionsSelection
  {
    public bool MultiSelect { get; set; }
  }
}
