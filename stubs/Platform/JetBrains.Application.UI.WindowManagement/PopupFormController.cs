// Stand-in for the platform's controller of a popup form (the host places and hides popups, not rebuilt): it shows the
// form, and the form's lifetime ends when the form closes; the form closes when that lifetime ends.
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.WindowManagement
{
  public sealed class PopupFormController
  {
    private readonly LifetimeDefinition myLifetimeDefinition;
    private readonly Form myForm;

    public PopupFormController(LifetimeDefinition lifetimeDefinition, Form form, IPopupWindowContext context, HideFlags hideFlags,
      bool flag, PopupWindowMutex mutex, IIsApplicationActiveState isApplicationActiveState, IWindowsHookManager windowsHookManager,
      PopupWindowManager popupWindowManager)
    {
      myLifetimeDefinition = lifetimeDefinition;
      myForm = form;
    }

    public FormHideMethod HideMethod { get; set; }

    public void ShowWindow()
    {
      myForm.FormClosed += (sender, args) => myLifetimeDefinition.Terminate();
      myLifetimeDefinition.Lifetime.OnTermination(() =>
      {
        if (!myForm.IsDisposed)
          myForm.Close();
      });
      myForm.Show();
    }
  }
}
