// Stand-in for the platform's validators of the fields of WinForms dialogs (the host shows their messages): the
// validators of each form, kept while the form lives.
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.Application;

namespace JetBrains.Application.UI.Validation
{
  [ShellComponent]
  public class FormValidators
  {
    private readonly ConditionalWeakTable<Control, ControlValidators> myValidators = new ConditionalWeakTable<Control, ControlValidators>();

    /// <summary>The validators of the control's form (of the control itself while it is in none).</summary>
    public ControlValidators GetOrCreate(Control control) =>
      myValidators.GetValue(control.FindForm() ?? control, _ => new ControlValidators());
  }
}
