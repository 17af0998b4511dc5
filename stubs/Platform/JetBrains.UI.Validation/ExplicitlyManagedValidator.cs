// Stand-in for the platform's validator of a control that its owner updates when the state it checks changes: the check
// is a function of nothing, run on each update.
using System;
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Validation;

namespace JetBrains.UI.Validation
{
  public class ExplicitlyManagedValidator : IValidator
  {
    private readonly Func<bool> myIsValid;

    public ExplicitlyManagedValidator(Control control, ValidatorSeverity severity, JetBrains.UI.RichText.RichText message, Func<bool> isValid,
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

    public void Update() => IsValid = myIsValid();

    /// <summary>Checks at once, on the caller's thread.</summary>
    public void UpdateSync() => Update();
  }
}
