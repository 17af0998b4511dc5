// Stand-in for the solution's container of feature parts: it makes one instance of each part of the catalog marked
// [SolutionFeaturePart], through its constructor without parameters, when the parts are first asked for (asked for by
// its own type: the components that take the shell's container of feature parts keep taking that one).
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Catalogs;

namespace JetBrains.ProjectModel
{
  [SolutionComponent]
  public class SolutionFeaturePartsContainer
  {
    private readonly Lazy<List<object>> myParts;

    public SolutionFeaturePartsContainer(ShellPartCatalogSet catalogSet)
    {
      myParts = new Lazy<List<object>>(() => catalogSet.GetPartTypes(typeof(SolutionFeaturePartAttribute)).Select(Activator.CreateInstance).ToList());
    }

    public IEnumerable<T> GetFeatureParts<T>(Func<T, bool> condition) where T : class => myParts.Value.OfType<T>().Where(condition);
  }
}
