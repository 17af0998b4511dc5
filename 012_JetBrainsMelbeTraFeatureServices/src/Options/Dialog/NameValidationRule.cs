/*
 * WPF validation rule that rejects a value that is null, not a string, empty or whitespace only,
 * such as "   ", with "Name cannot be empty".
 */
using System.Globalization;
using System.Windows.Controls;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Options.Dialog
{
  internal class NameValidationRule : ValidationRule
  {
    public override ValidationResult Validate(object value, CultureInfo cultureInfo) =>
      string.IsNullOrWhiteSpace(value as string)
        ? new ValidationResult(false, "Name cannot be empty")
        : new ValidationResult(true, null);
  }
}
