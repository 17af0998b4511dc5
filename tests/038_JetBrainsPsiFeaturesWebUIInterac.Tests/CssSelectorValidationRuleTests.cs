using System;
using System.Globalization;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Web.StructuralSearch;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html.UI;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Tests
{
  public class CssSelectorValidationRuleTests
  {
    // The CSS engine parses a selector: here, one whose brackets are closed; a selector of "!" fails the parser.
    private sealed class CssSelectorSupport : IHtmlStructuralSearchCssSelectorSupport
    {
      public bool Validate(string selector) =>
        selector == "!" ? throw new FormatException(selector) : selector.Split('[').Length == selector.Split(']').Length;
    }

    [Test]
    public void ThePlaceholdersSelectorIsCheckedByTheCssSupportOfTheShell()
    {
      var lifetime = new LifetimeDefinition();
      var rule = new CssSelectorValidationRule();

      // The placeholder editor's binding checks each value the user types through the rule.
      Shell.Start(new ComponentContainer(lifetime.Lifetime, "Shell"));
      Assert.That(rule.Validate("div", CultureInfo.InvariantCulture).ErrorContent, Is.EqualTo("CSS support is switched off, cannot parse CSS selector"));
      Assert.That(rule.Validate("", CultureInfo.InvariantCulture).IsValid, Is.True);

      Shell.Start(new ComponentContainer(lifetime.Lifetime, "Shell").Register(new CssSelectorSupport()));
      Assert.That(rule.Validate("div.item[title]", CultureInfo.InvariantCulture).IsValid, Is.True);
      foreach (var selector in new[] {"div[title", "!"})
      {
        var result = rule.Validate(selector, CultureInfo.InvariantCulture);
        Assert.That((result.IsValid, result.ErrorContent), Is.EqualTo((false, "Cannot parse CSS selector")));
      }
      lifetime.Terminate();
    }
  }
}
