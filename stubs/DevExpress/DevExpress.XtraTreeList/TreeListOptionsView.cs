// Stand-in for DevExpress's options of how a tree list looks (not served): the stand-in draws nothing, it keeps them.
namespace DevExpress.XtraTreeList
{
  public class TreeListOptionsView
  {
    public bool ShowButtons { get; set; } = true;
    public bool ShowRoot { get; set; } = true;
    public bool AutoWidth { get; set; } = true;
    public bool ShowColumns { get; set; } = true;
    public bool ShowIndicator { get; set; } = true;
    public bool ShowHorzLines { get; set; } = true;
    public bool ShowVertLines { get; set; } = true;
    public bool ShowFocusedFrame { get; set; } = true;
  }
}
