// Stand-in for the platform's binding of a WinForms control to a lifetime: the control is disposed when the lifetime ends.
using System.Windows.Forms;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class ControlLifetimeEx
  {
    public static void BindToLifetime(this Control control, Lifetime lifetime) => lifetime.OnTermination(control.Dispose);
  }
}
