// Stand-in for the platform's catalog set of the environment's parts: the types of the catalog that bear
// [EnvironmentComponent].
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;

namespace JetBrains.Application.Environment
{
  public sealed class EnvironmentPartCatalogSet
  {
    public EnvironmentPartCatalogSet(ComponentCatalog catalog)
    {
      Components = catalog.PartTypes.Where(type => type.IsDefined(typeof(EnvironmentComponentAttribute), false) && !type.IsAbstract).ToList();
    }

    public IList<Type> Components { get; }
  }
}
