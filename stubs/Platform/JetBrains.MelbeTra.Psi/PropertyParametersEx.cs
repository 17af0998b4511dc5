// Stand-in for the product's parameters of a property (an indexer's, where the property gives them) and whether it is
// the default property of its type (in C#, the indexer).
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  public static class PropertyParametersEx
  {
    extension(IProperty property)
    {
      public IList<IParameter> Parameters => (property as IParametersOwner)?.Parameters ?? new IParameter[0];

      public bool IsDefault => property.IsIndexer;
    }
  }
}
