// Stand-in for the JSON engine's manager of schemas (an engine, not rebuilt): the schemas it knows, and the dropping of
// what it has cached from the catalogs.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi.JavaScript.Services.Json
{
  public interface IJsonSchemaManager
  {
    IEnumerable<string> GetKnownSchemas();

    void FlushCaches();
  }
}
