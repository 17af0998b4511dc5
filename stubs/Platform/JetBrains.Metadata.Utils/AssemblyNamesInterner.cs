// Stand-in for the platform's interner of assembly names: one instance for each name and version.
using System.Collections.Generic;
using JetBrains.Application;

namespace JetBrains.Metadata.Utils
{
  [ShellComponent]
  public class AssemblyNamesInterner
  {
    private readonly Dictionary<string, AssemblyNameInfo> myNames = new Dictionary<string, AssemblyNameInfo>(System.StringComparer.OrdinalIgnoreCase);

    public AssemblyNameInfo Intern(AssemblyNameInfo name)
    {
      lock (myNames)
      {
        if (myNames.TryGetValue(name.ToString(), out var interned))
          return interned;
        myNames[name.ToString()] = name;
        return name;
      }
    }
  }
}
