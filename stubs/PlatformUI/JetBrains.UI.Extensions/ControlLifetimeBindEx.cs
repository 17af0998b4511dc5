// Stand-in for the platform's binding of a WinForms control to a lifetime, in a call chain: the control, disposed when
// the lifetime ends.
using System.Windows.Forms;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class ControlLifetimeBindEx
  {
    public static TControl BindToLifetime<TControl>(this TControl control, Lifetime lifetime) where TControl : Control
    {
      lifetime.OnTermination(control.Dispose);
      return control;
    }
  }
}
