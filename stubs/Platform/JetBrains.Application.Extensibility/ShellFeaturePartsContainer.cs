// Stand-in for the shell's container of feature parts: it makes one instance of each part of the catalog marked
// [ShellFeaturePart], through its constructor without parameters, when the parts are first asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.ComponentModel;

namespace JetBrains.Application.Extensibility
{
  public class ShellFeaturePartsContainer : IFeaturePartsContainer
  {
    private readonly Lazy<List<object>> myParts;

    public ShellFeaturePartsContainer(ShellPartCatalogSet catalogSet)
    {
      myParts = new Lazy<List<object>>(() => catalogSet.GetPartTypes(typeof(ComponentModel.ShellFeaturePartAttribute)).Select(Activator.CreateInstance).ToList());
    }

    public IEnumerable<T> GetFeatureParts<T>(Func<T, bool> condition) where T : class => myParts.Value.OfType<T>().Where(condition);
  }
}
