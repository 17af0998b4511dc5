/*
 * Hosts a WPF view model inside a borderless, topmost WinForms pop-up owned by another window. The
 * constructor wraps the view model in a content presenter whose size changes and Escape key
 * presses are exposed as signals. Resize requests pass out through WantsResize for the layout
 * code, Escape closes the form, and the form also closes when the lifetime terminates. Sizing is
 * reported from the hosted element's preferred size, SetLayout does nothing, and AutoActivate
 * decides whether showing the pop-up takes focus.
 */
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.UI;
using JetBrains.UI.Controls;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.CrossFramework.WPF;
using JetBrains.UI.SrcView.Controls;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util;
using Framework = System.Windows;
using WinForms = System.Windows.Forms;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Views
{
  internal class PopupForm : OwnedForm, IConstrainableControl
  {
    /// <summary>
    /// Docked to fill the form; its preferred size is what GetDesiredSize reports.
    /// </summary>
    private readonly JetElementHost myContentContainer;

    /// <summary>
    /// A pop-up owned by the window given that shows the view model's view; Escape closes it, and it
    /// closes when the lifetime ends.
    /// </summary>
    public PopupForm(Lifetime lifetime, object viewModel, WinForms.IWin32Window owner,
      JetBrains.Application.UI.Components.Theming.IColorThemeManager colorThemeManager)
      : base(owner)
    {
      var presenter = new ContentPresenterWithNotifications(lifetime) {Content = viewModel};
      // The form exposes the presenter's own signal instance, so subscribers to the form hear each
      // fire from the presenter directly.
      WantsResize = presenter.WantsResize;
      presenter.EscapePressed.Advise(lifetime, Close);
      myContentContainer = new JetElementHost(presenter) {Dock = WinForms.DockStyle.Fill};
      FormBorderStyle = WinForms.FormBorderStyle.None;
      ShowInTaskbar = false;
      Controls.Add(myContentContainer);
      lifetime.OnTermination(Close);
    }

    public bool AutoActivate { get; set; }

    public ISimpleSignal WantsResize { get; private set; }

    /// <summary>
    /// Fires WantsResize when its render size or a child's desired size changes, and fires
    /// EscapePressed on an Escape key-down.
    /// </summary>
    private class ContentPresenterWithNotifications : ContentPresenter
    {
      public ContentPresenterWithNotifications(Lifetime lifetime)
      {
        WantsResize = new SimpleSignal(lifetime, "ContentPresenterWithNotifications.WantsResize");
        EscapePressed = new SimpleSignal(lifetime, "ContentPresenterWithNotifications.EscapePressed");
      }

      protected override void OnRenderSizeChanged(Framework.SizeChangedInfo sizeInfo)
      {
        // Base handling runs first so the new size is already applied when listeners react.
        base.OnRenderSizeChanged(sizeInfo);
        WantsResize.Fire();
      }

      protected override void OnChildDesiredSizeChanged(Framework.UIElement child)
      {
        base.OnChildDesiredSizeChanged(child);
        WantsResize.Fire();
      }

      protected override void OnKeyDown(KeyEventArgs e)
      {
        base.OnKeyDown(e);
        if (e.Key == System.Windows.Input.Key.Escape) EscapePressed.Fire();
      }

      public ISimpleSignal WantsResize { get; private set; }
      public ISimpleSignal EscapePressed { get; private set; }
    }

    /// <summary>
    /// The graphics container is not used; the limit goes straight to the hosting element, which
    /// measures the WPF content.
    /// </summary>
    public Size GetDesiredSize(IGraphicsContainer gc, Size limit)
    {
      return myContentContainer.GetPreferredSize(limit);
    }

    public void SetLayout(LayoutResult layout)
    {
    }

    /// <summary>
    /// Unless AutoActivate is set, the pop-up appears without taking focus from its owner.
    /// </summary>
    protected override bool ShowWithoutActivation
    {
      get { return !AutoActivate; }
    }

    protected override WinForms.CreateParams CreateParams
    {
      get
      {
        WinForms.CreateParams result = base.CreateParams;
        // In the designer the default parameters are returned with none of the pop-up styles
        // added.
        if (DesignMode) return result;

        result.ClassName = null;
        result.ClassStyle |= 0x00020000 | 0x00000800; // CS_DROPSHADOW | CS_SAVEBITS
        result.Style |= unchecked((int) 0x80000000); // WS_POPUP
        result.ExStyle |= 0x00000008 | 0x00000080; // WS_EX_TOPMOST | WS_EX_TOOLWINDOW
        return result;
      }
    }

    /// <summary>
    /// Left empty, and without a call to the base, so the form paints nothing itself and raises no
    /// Paint event; the docked host covers the client area.
    /// </summary>
    protected override void OnPaint(WinForms.PaintEventArgs args)
    {
    }
  }
}
