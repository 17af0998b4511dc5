using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch
{
  /// <summary>
  /// The check of a placeholder's regular expression as the user types it, written from its callers (038's name
  /// placeholder's editor): empty is allowed, else it must parse, with case ignored unless the box is checked.
  /// </summary>
  public class RegExpValidationRule : ValidationRule
  {
    private readonly CheckBox myCaseSensitive;

    public RegExpValidationRule(CheckBox caseSensitive)
    {
      myCaseSensitive = caseSensitive;
    }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      var pattern = value as string;
      if (string.IsNullOrEmpty(pattern))
        return ValidationResult.ValidResult;
      try
      {
        new Regex(pattern, myCaseSensitive?.IsChecked == true ? RegexOptions.None : RegexOptions.IgnoreCase);
        return ValidationResult.ValidResult;
      }
      catch (ArgumentException e)
      {
        return new ValidationResult(false, e.Message);
      }
    }
  }
}
