// Stand-in for the platform's helpers of WinForms controls: a control set up in place as it is made.
using System;
using System.Windows.Forms;

namespace JetBrains.UI.Controls.Utils
{
  public static class WinFormsControlEx
  {
    /// <summary>Runs the action on the control and hands the control on.</summary>
    public static TControl With<TControl>(this TControl control, Action<TControl> action) where TControl : Control
    {
      action(control);
      return control;
    }
  }
}
