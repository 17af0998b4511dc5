// Stand-in for WPF's result of a validation rule's check (Mono has no WPF), for the tests' output only: whether the value
// is valid, and the error shown if not.
namespace System.Windows.Controls
{
  public class ValidationResult
  {
    public ValidationResult(bool isValid, object errorContent)
    {
      IsValid = isValid;
      ErrorContent = errorContent;
    }

    public bool IsValid { get; }

    public object ErrorContent { get; }

    public static ValidationResult ValidResult { get; } = new ValidationResult(true, null);
  }
}
