// Stand-in for the platform's subplatform: its name and the names of its assemblies.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Metadata.Utils;
using JetBrains.Util;

namespace JetBrains.Application.BuildScript.Solution
{
  public sealed class Subplatform
  {
    public Subplatform(SubplatformName name, IEnumerable<string> assemblyNames)
    {
      Name = name;
      AssemblyNames = new HashSet<string>(assemblyNames, System.StringComparer.OrdinalIgnoreCase);
    }

    public SubplatformName Name { get; }

    public ISet<string> AssemblyNames { get; }

    public override string ToString() => Name.ToString();
  }
}
