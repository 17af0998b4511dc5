using System;
using JetBrains.Application.UI.Validation;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Validators
{
  /// <summary>
  /// Marks a text field of a dialog whose text must be a valid name: the message shown, and its severity, when it is not.
  /// Written from its caller (064's VB extract method page).
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class TextIsValidNameAttribute : Attribute
  {
    public TextIsValidNameAttribute(string message, ValidatorSeverity severity)
    {
      Message = message;
      Severity = severity;
    }

    public string Message { get; }

    public ValidatorSeverity Severity { get; }
  }
}
