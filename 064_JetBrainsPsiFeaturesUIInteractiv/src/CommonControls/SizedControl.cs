/*
 * WinForms panel that hosts a WPF element through an EitherControl filling the panel, and reports
 * a preferred size grown by the element's rendered size.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.CrossFramework;
using JetBrains.Util.Interop;
using JetBrains.UI.Extensions;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class SizedControl : JetBrains.Application.UI.Controls.SafePanel
  {
    private readonly UIElement myWpfControl;
    private IContainer components;
    private EitherControl myHostControl;

    public SizedControl(UIElement wpfControl)
      : base(JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<IUIApplication>())
    {
      this.myWpfControl = wpfControl;
      this.myHostControl = new EitherControl(wpfControl);
      this.myHostControl.Control.Dock = DockStyle.Fill;
      this.InitializeComponent();
      this.Dock = DockStyle.Fill;
      this.Controls.Add((Control)this.myHostControl);
    }

    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
      var renderSize = this.myWpfControl.RenderSize;
      // RenderSize is in WPF device-independent units; it is converted at the current screen DPI
      // before being added to the panel's own preferred size.
      return base.GetPreferredSize(proposedSize) + renderSize.ToWinFormsSize(DpiResolution.CurrentScreenDpi);
    }

    protected override void Dispose(bool disposing)
    {
      // The container is disposed only on an explicit Dispose, not from a finalizer.
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.Text = "SizedControl";
    }
  }
}
