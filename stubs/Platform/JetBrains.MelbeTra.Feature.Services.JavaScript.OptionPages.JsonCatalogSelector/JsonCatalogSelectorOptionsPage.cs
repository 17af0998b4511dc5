// Stand-in for the JavaScript options' page of the catalogs of JSON schemas: the help topic of the page.
namespace JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonCatalogSelector
{
  public static class JsonCatalogSelectorOptionsPage
  {
    public const string OptionsPageHelpId = "JsonCatalogSelectorOptionsPage";
  }
}
