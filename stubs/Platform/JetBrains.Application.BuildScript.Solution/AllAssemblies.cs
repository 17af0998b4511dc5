// Stand-in for the platform's the product assemblies grouped by subplatform, found by AllAssembliesLocator.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.Application.BuildScript.Solution
{
  public abstract class AllAssemblies
  {
    protected AllAssemblies(IList<Subplatform> subplatforms)
    {
      Subplatforms = subplatforms;
    }

    public IList<Subplatform> Subplatforms { get; }

    /// <summary>Whether the sources hold the subplatform.</summary>
    public bool Has(SubplatformName name) => Subplatforms.Any(subplatform => Equals(subplatform.Name, name));

    /// <summary>The subplatform that holds an assembly of the name; null when none does. An assembly in several
    /// subplatforms is an error, handled as told (when not thrown: the first of them).</summary>
    public Subplatform FindSubplatformOfAssembly(AssemblyNameInfo assembly, OnError onError)
    {
      var found = Subplatforms.Where(subplatform => subplatform.AssemblyNames.Contains(assembly.Name)).ToList();
      if (found.Count > 1)
      {
        var message = $"The assembly {assembly.Name} is in several subplatforms: {found.Select(s => s.Name).QuoteSetIfNeeded()}.";
        if (onError == OnError.Throw)
          throw new System.InvalidOperationException(message);
        if (onError != OnError.Ignore)
          JetBrains.Util.Logging.Logger.GetLogger(typeof(AllAssemblies)).Warn(message);
      }
      return found.FirstOrDefault();
    }
  }
}
