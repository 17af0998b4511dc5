/*
 * Validates a name typed into a WPF binding: null is rejected first, then a zero-length string,
 * then text NamingUtil.IsIdentifier refuses, each with its own message; anything else passes with
 * no error content.
 */
using System.Globalization;
using System.Windows.Controls;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.Util.Extension;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls
{
  public class EmptyInputRule : ValidationRule
  {
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      if (value is null)
      {
        return new ValidationResult(false, "Validation error. Name required.");
      }

      var strValue = value as string;
      if (strValue is {Length: 0})
        return new ValidationResult(false, "Name can not be an empty string");

      if (!NamingUtil.IsIdentifier(strValue))
        return new ValidationResult(false, "Name is not a valid identifier");

      return new ValidationResult(true, null);
    }
  }
}
