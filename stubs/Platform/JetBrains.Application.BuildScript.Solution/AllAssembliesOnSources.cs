// Stand-in for the platform's the product assemblies on sources, grouped by subplatform.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.Application.BuildScript.Solution
{
  public sealed class AllAssembliesOnSources : AllAssemblies
  {
    public AllAssembliesOnSources(IList<Subplatform> subplatforms) : base(subplatforms)
    {
    }
  }
}
