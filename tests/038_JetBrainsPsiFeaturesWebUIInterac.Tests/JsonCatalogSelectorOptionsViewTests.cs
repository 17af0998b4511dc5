using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.JavaScript.Impl.Services.Json.Schema;
using JetBrains.MelbeTra.Psi.JavaScript.Impl.Services.Json.Schema.SchemaStore;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;
using JetBrains.PsiFeatures.Web.UIInteractive.OptionPages.JavaScript.JsonCatalogSelector;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Tests
{
  public class JsonCatalogSelectorOptionsViewTests
  {
    private sealed class SchemaManager : IJsonSchemaManager
    {
      public int Flushed;

      public IEnumerable<string> GetKnownSchemas() => new string[0];

      public void FlushCaches() => Flushed++;
    }

    private static string[] Saved(OptionsSettingsSmartContext settings) =>
      settings.EnumIndexedKeys<int, SchemaCatalogSettingsKey>(null, SettingsOptimization.OptimizeDefault).OrderBy(p => p.First).Select(p => p.Second.Url).ToArray();

    [Test]
    public void TheCatalogsPageListsTheCatalogsByPriorityAndSavesThemInItsOrder()
    {
      var settings = new OptionsSettingsSmartContext();
      var key = (SettingsIndexedKey) settings.Schema.GetKey<SchemaCatalogSettingsKey>();
      var catalogs = new[] {(JsonSchemaManager.SchemaStoreCatalogUrl, 0), ("b.json", 5), ("a.json", 2)};
      for (var index = 0; index < catalogs.Length; index++)
      {
        var indices = new Dictionary<SettingsKey, object> {{key, index}};
        settings.CreateIndexedKey(key, indices);
        settings.SetValue((SchemaCatalogSettingsKey k) => k.Url, catalogs[index].Item1, indices);
        settings.SetValue((SchemaCatalogSettingsKey k) => k.Priority, catalogs[index].Item2, indices);
      }
      var manager = new SchemaManager();
      var view = new JsonCatalogSelectorOptionsView(settings, null, manager, null, null, Lifetime.Eternal, null);
      Assert.That(view.Infos.Select(i => i.Source), Is.EqualTo(new[] {JsonSchemaManager.SchemaStoreCatalogUrl, "a.json", "b.json"}));

      // The schema store's catalog can be moved, but not edited or removed.
      view.Selected = view.Infos[0];
      Assert.That((view.Edit.CanExecute(null), view.Remove.CanExecute(null), view.MoveUp.CanExecute(null), view.MoveDown.CanExecute(null)),
        Is.EqualTo((false, false, false, true)));

      view.Selected = view.Infos[2];
      Assert.That(view.MoveDown.CanExecute(null), Is.False);
      view.MoveUp.Execute(null);
      Assert.That(Saved(settings), Is.EqualTo(new[] {JsonSchemaManager.SchemaStoreCatalogUrl, "b.json", "a.json"}));

      // A removed catalog's slot is dropped, and the engine drops what it cached of the catalogs.
      view.Remove.Execute(null);
      Assert.That(Saved(settings), Is.EqualTo(new[] {JsonSchemaManager.SchemaStoreCatalogUrl, "a.json"}));
      Assert.That(manager.Flushed, Is.EqualTo(2));
    }
  }
}
