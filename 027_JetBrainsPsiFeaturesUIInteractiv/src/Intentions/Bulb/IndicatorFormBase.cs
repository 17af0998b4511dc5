/*
 * Base for small borderless popup forms that show hover state and never take focus. The window
 * styles, ShowWithoutActivation and the WM_MOUSEACTIVATE reply all keep clicks and showing from
 * activating the form. IsHot follows the pointer and triggers a repaint when it changes. Painting
 * is double-buffered and delegated to PaintImpl, and derived classes also report their size
 * through GetDesiredSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.IDE;
using JetBrains.UI;
using JetBrains.UI.Controls;
using JetBrains.UI.Extensions;
using JetBrains.UI.Extensions.WindowsFormsIntegration;
using JetBrains.UI.SrcView.Controls;
using JetBrains.UI.Utils;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util.NetFX.Media.Colors;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Bulb
{
  public abstract class IndicatorFormBase : OwnedForm, IConstrainableControl
  {
    [CanBeNull]
    protected IPopupWindow PopupWindow;

    protected bool IsHot;

    protected IndicatorFormBase([CanBeNull]IWin32Window owner, ITheming theming)
      : base(owner)
    {
      // Raised by derived classes when their content size changes (for example a DPI change), so a
      // host can measure again through GetDesiredSize.
      WantsResize = new SimpleSignal("WantsResize");
      // Set at creation and again when shown, so a window that appears under the pointer already paints as hovered
      // before any MouseEnter arrives.
      IsHot = ClientRectangle.Contains(PointToClient(MousePosition));
    }

    protected override bool ShowWithoutActivation
    {
      get { return true; }
    }

    public bool AutoActivate { get; set; }

    public ISimpleSignal WantsResize { get; }

    protected void ClosePopupWindow()
    {
      if (PopupWindow != null)
        PopupWindow.Dispose();
      PopupWindow = null;
    }

    protected override CreateParams CreateParams
    {
      get
      {
        var cp = base.CreateParams;
        // Replaces all style bits with WS_POPUP alone, giving a window with no caption or border;
        // the extended styles keep it out of the taskbar and stop it from being activated.
        cp.Style = unchecked((int) WS.POPUP);
        cp.ExStyle = unchecked((int) (WS_EX.NOACTIVATE | WS_EX.TOOLWINDOW | WS_EX.NOPARENTNOTIFY));
        return cp;
      }
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      // Recomputed on each show because the pointer may already be over the form, and no
      // MouseEnter is raised in that case.
      if (Visible)
      {
        IsHot = ClientRectangle.Contains(PointToClient(MousePosition));
        Invalidate();
      }
      base.OnVisibleChanged(e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      IsHot = true;
      Invalidate();
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      IsHot = false;
      Invalidate();
      base.OnMouseLeave(e);
    }

    protected override void WndProc(ref Message m)
    {
      var windowsMessages = (WindowsMessages) m.Msg;
      switch (windowsMessages)
      {
        case WindowsMessages.WM_ERASEBKGND:
          // ignore erasing background
          m.Result = new IntPtr(1);
          return;
        // Answering NOACTIVATE lets a click reach the form while keeping focus and caret in the
        // editor window.
        case WindowsMessages.WM_MOUSEACTIVATE:
          m.Result = new IntPtr((int) MA.NOACTIVATE);
          return;
      }
      base.WndProc(ref m);
    }

    protected abstract void PaintImpl([NotNull] IGraphicsContainer gc);

    /// <summary>
    /// The whole client area is painted off-screen and then copied, which together with the skipped
    /// background erase avoids flicker. Any exception is logged rather than thrown out of the paint
    /// message.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        using (IGraphicsContainer gc = GraphicsContainers.FromGraphicsOrControl(e.Graphics, this))
        {
          // Derived PaintImpl gets a container over the buffer's Graphics that keeps the DPI of
          // the real surface, so DPI-scaled sizes match on screen.
          Helpers.RenderBuffered(gc, ClientRectangle, g => PaintImpl(GraphicsContainers.FromGraphics(g, gc.Dpi())), false);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    public abstract Size GetDesiredSize(IGraphicsContainer gc, Size limit);

    public void SetLayout(LayoutResult layout)
    {
    }
  }
}
