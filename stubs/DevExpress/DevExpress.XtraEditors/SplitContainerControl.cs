// Stand-in for DevExpress's split container (not served): a WinForms control of two panels, side by side or one above
// the other, the fixed one keeping its size as the container is laid out.
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
  public class SplitContainerControl : Control
  {
    public SplitContainerControl()
    {
      Controls.Add(Panel1);
      Controls.Add(Panel2);
    }

    public SplitGroupPanel Panel1 { get; } = new SplitGroupPanel();

    public SplitGroupPanel Panel2 { get; } = new SplitGroupPanel();

    /// <summary>The panels side by side; else the first above the second.</summary>
    public bool Horizontal { get; set; } = true;

    public SplitFixedPanel FixedPanel { get; set; } = SplitFixedPanel.Panel1;

    public BorderStyles BorderStyle { get; set; }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);
      var size = Horizontal ? ClientSize.Width : ClientSize.Height;
      var fixedSize = FixedPanel == SplitFixedPanel.Panel2 ? (Horizontal ? Panel2.Width : Panel2.Height) : (Horizontal ? Panel1.Width : Panel1.Height);
      var first = FixedPanel == SplitFixedPanel.Panel2 ? size - fixedSize : fixedSize;
      first = System.Math.Max(Panel1.MinSize, System.Math.Min(first, size - Panel2.MinSize));
      if (Horizontal)
      {
        Panel1.SetBounds(0, 0, first, ClientSize.Height);
        Panel2.SetBounds(first, 0, size - first, ClientSize.Height);
      }
      else
      {
        Panel1.SetBounds(0, 0, ClientSize.Width, first);
        Panel2.SetBounds(0, first, ClientSize.Width, size - first);
      }
    }
  }
}
