// Stand-in for the platform's validator of a control's text: the check is a function of the text (the live text of an
// edit that keeps one, else the control's own), run on each update.
using System;
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Validation;
using JetBrains.DataFlow;

namespace JetBrains.UI.Validation
{
  public class TextValidatorReentrantSafe : IValidator
  {
    private readonly Func<string, bool> myIsValid;

    public TextValidatorReentrantSafe(Control control, ValidatorSeverity severity, JetBrains.UI.RichText.RichText message, Func<string, bool> isValid,
      IShellLocks locks, IWindowsHookManager windowsHookManager, IUIApplication environment)
    {
      Control = control;
      Severity = severity;
      Message = message;
      myIsValid = isValid;
    }

    public Control Control { get; }

    public ValidatorSeverity Severity { get; }

    public JetBrains.UI.RichText.RichText Message { get; protected set; }

    public bool IsValid { get; private set; } = true;

    public void Update() => IsValid = myIsValid(GetText(Control));

    private static string GetText(Control control)
    {
      var liveText = control?.GetType().GetProperty("Text", typeof(IProperty<string>));
      if (liveText != null)
        return ((IProperty<string>) liveText.GetValue(control)).Value;
      return control?.Text;
    }
  }
}
