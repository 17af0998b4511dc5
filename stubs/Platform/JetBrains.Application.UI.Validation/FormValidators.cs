// Stand-in for the platform's validators of the fields of WinForms dialogs (the host shows their messages).
using JetBrains.Application;

namespace JetBrains.Application.UI.Validation
{
  [ShellComponent]
  public class FormValidators
  {
  }
}
