using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.Options;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;
using JetBrains.PsiFeatures.Web.UIInteractive.OptionPages.JavaScript.JsonFeatureSelector;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Tests
{
  public class JsonFeatureSelectorOptionsViewTests
  {
    private sealed class SchemaManager : IJsonSchemaManager
    {
      public IEnumerable<string> GetKnownSchemas() => new[] {"package.json", "tsconfig.json"};

      public void FlushCaches()
      {
      }
    }

    [Test]
    public void TheFeaturesPageSavesTheRulesToTheSettingsAndReadsThemBack()
    {
      // The options dialog gives the page its settings; the view is made over them as the page's adapted view makes it.
      var settings = new OptionsSettingsSmartContext();
      var view = new JsonFeatureSelectorOptionsView(settings, null, new SchemaManager());
      Assert.That(view.Remove.CanExecute(null), Is.False);

      view.Add.Execute(null);
      var rule = view.Infos.Single();
      Assert.That(rule.KnownSchemas.Select(s => s.Name), Is.EqualTo(new[] {"[none]", "package.json", "tsconfig.json"}));
      rule.FileMask = "*.json";
      rule.Schema = "package.json";
      rule.IsEnabled = true;

      // The page opened again shows the rule as it was saved.
      var reopened = new JsonFeatureSelectorOptionsView(settings, null, new SchemaManager());
      var saved = reopened.Infos.Single();
      Assert.That((saved.Id, saved.IsEnabled, saved.FileMask, saved.Schema), Is.EqualTo((rule.Id, true, "*.json", "package.json")));

      reopened.Selected = saved;
      Assert.That(reopened.Remove.CanExecute(null), Is.True);
      reopened.Remove.Execute(null);
      Assert.That(reopened.Infos, Is.Empty);
      Assert.That(new JsonFeatureSelectorOptionsView(settings, null, new SchemaManager()).Infos, Is.Empty);
    }
  }
}
