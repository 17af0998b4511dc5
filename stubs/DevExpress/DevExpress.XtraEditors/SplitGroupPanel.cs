// Stand-in for DevExpress's panel of a split container (not served): a WinForms control with its smallest size, caption
// and border.
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
  public class SplitGroupPanel : Control
  {
    public int MinSize { get; set; }

    public bool ShowCaption { get; set; }

    public BorderStyles BorderStyle { get; set; }
  }
}
