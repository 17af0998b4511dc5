// Stand-in for the JSON engine's manager of schemas (an engine, not rebuilt): the address of the public schema store's
// catalog, which is always listed.
namespace JetBrains.MelbeTra.Psi.JavaScript.Impl.Services.Json.Schema
{
  public static class JsonSchemaManager
  {
    public const string SchemaStoreCatalogUrl = "https://www.schemastore.org/api/json/catalog.json";
  }
}
