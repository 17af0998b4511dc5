// Stand-in for the platform's structured storage: named values and named child storages, read back into the objects saved in it.
using System.Collections.Generic;

namespace JetBrains.Util.Storage.StructuredStorage
{
  public interface IStructuredStorage
  {
    /// <summary>The value saved under the name, or null.</summary>
    string GetValue(string name);

    /// <summary>The child storages saved under the name, in order.</summary>
    IEnumerable<IStructuredStorage> GetChildren(string name);
  }
}
