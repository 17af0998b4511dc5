// Stand-in for the platform's lifetime of a WinForms control, called on the control: as DataFlowEx's.
using System.Windows.Forms;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class WinFormsLifetimeEx
  {
    public static Lifetime DefineWinFormsLifetime(this Control control, Lifetime parent) => DataFlowEx.DefineWinFormsLifetime(control, parent);

    /// <summary>The control's lifetime, not nested in another.</summary>
    public static Lifetime DefineWinFormsLifetime(this Control control) => DataFlowEx.DefineWinFormsLifetime(control);
  }
}
