// Stand-in for the platform's the product assemblies of installed packages, grouped by subplatform (package).
using System.Collections.Generic;
using System.Linq;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.Application.BuildScript.Solution
{
  public sealed class AllAssembliesOnPackages : AllAssemblies
  {
    public AllAssembliesOnPackages(IList<Subplatform> subplatforms) : base(subplatforms)
    {
    }
  }
}
