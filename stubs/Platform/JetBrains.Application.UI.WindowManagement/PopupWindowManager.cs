// Stand-in for the IDE's manager of popup windows (a host, not rebuilt): a popup holds its control, shows and hides,
// and is closed when its lifetime ends.
using System;
using System.Windows.Forms;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.WindowManagement
{
  public class PopupWindowManager
  {
    public IPopupWindow CreatePopupWindow(LifetimeDefinition lifetime, Control control, PopupWindowContext context, HideFlags hideFlags, bool takeFocus, object layouter) =>
      new PopupWindow(lifetime, control);

    /// <summary>A popup of the control in the context, closed when the lifetime ends.</summary>
    public IPopupWindow CreatePopupWindow(LifetimeDefinition lifetime, Control control, IPopupWindowContext context, HideFlags hideFlags) =>
      new PopupWindow(lifetime, control);

    public IPopupWindow CreatePopupWindow(LifetimeDefinition lifetime, Control control, IPopupWindowContext context, HideFlags hideFlags, bool takeFocus, object layouter) =>
      new PopupWindow(lifetime, control);

    /// <summary>A popup of the control in the context that the function makes, shown now, closed when the lifetime ends.</summary>
    public IPopupWindow ShowPopupWindow(Lifetime lifetime, Control control, Func<Lifetime, IPopupWindowContext> context, HideFlags hideFlags)
    {
      context(lifetime);
      var window = new PopupWindow(Lifetime.Define(lifetime), control);
      window.ShowWindow();
      return window;
    }

    private sealed class PopupWindow : IPopupWindow
    {
      private readonly LifetimeDefinition myLifetime;

      public PopupWindow(LifetimeDefinition lifetime, Control control)
      {
        myLifetime = lifetime;
        Control = control;
        lifetime.Lifetime.OnTermination(() => Closed?.Invoke(this, EventArgs.Empty));
      }

      public Control Control { get; }
      public bool Visible { get; private set; }
      public event EventHandler Closed;
      public void ShowWindow() => Visible = true;

      public void HideWindow()
      {
        Visible = false;
        myLifetime.Terminate();
      }
    }
  }
}
