// Stand-in for the platform's test of a generated file: one whose name has a generated file's suffix (e.g. A.Designer.cs,
// A.g.cs, A.generated.cs).
using System;
using System.Linq;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.GeneratedCode
{
  public static class GeneratedFileEx
  {
    private static readonly string[] ourSuffixes = {".designer", ".g", ".g.i", ".generated"};

    public static bool IsGeneratedFile(this IProjectFile projectFile)
    {
      var name = projectFile.Location.NameWithoutExtension;
      return ourSuffixes.Any(suffix => name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
    }
  }
}
