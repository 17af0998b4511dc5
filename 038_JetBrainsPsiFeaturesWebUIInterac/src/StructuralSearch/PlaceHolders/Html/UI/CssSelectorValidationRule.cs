/*
 * WPF validation rule that accepts text only if the registered CSS-selector support can parse it
 * as a selector.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html.UI
{
  using System;
  using System.Globalization;
  using System.Windows.Controls;
  using JetBrains.MelbeTra.Feature.Services.Web.StructuralSearch;
  using JetBrains.MelbeTra.Psi;

  public class CssSelectorValidationRule : ValidationRule
  {
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      var s = value as string;
      // Null, non-string and empty input all count as valid.
      if (string.IsNullOrEmpty(s))
        return ValidationResult.ValidResult; // Assume empty is allowed

      try
      {
        // The component may be absent, for example when CSS support is off, and then every
        // non-empty value fails.
        var support = PsiShared.TryGetComponent<IHtmlStructuralSearchCssSelectorSupport>();
        if (support == null)
          return new ValidationResult(false, "CSS support is switched off, cannot parse CSS selector");

        return support.Validate(s) ? ValidationResult.ValidResult
          : new ValidationResult(false, "Cannot parse CSS selector");
      }
      catch (Exception)
      {
        return new ValidationResult(false, "Cannot parse CSS selector");
      }
    }
  }
}
