// Stand-in for WPF's rule that a binding checks a value by (Mono has no WPF), for the tests' output only: the check of a
// value, as the binding asks for it.
using System.Globalization;

namespace System.Windows.Controls
{
  public abstract class ValidationRule
  {
    public abstract ValidationResult Validate(object value, CultureInfo cultureInfo);
  }
}
