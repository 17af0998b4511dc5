// Stand-in for the platform's lifetimes of WinForms controls: a lifetime nested in the given one (or none) that
// also ends when the control is disposed.
using System.Windows.Forms;
using JetBrains.Lifetimes;

namespace JetBrains.DataFlow
{
  public static class DataFlowEx
  {
    public static Lifetime DefineWinFormsLifetime(Control control, Lifetime parent)
    {
      var definition = Lifetime.Define(parent);
      control.Disposed += (sender, args) => definition.Terminate();
      return definition.Lifetime;
    }

    /// <summary>A lifetime that ends when the control is disposed.</summary>
    public static Lifetime DefineWinFormsLifetime(Control control) => DefineWinFormsLifetime(control, Lifetime.Eternal);
  }
}
