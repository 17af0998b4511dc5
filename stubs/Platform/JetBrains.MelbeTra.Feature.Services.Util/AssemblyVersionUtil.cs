// Stand-in for the product's presentation of an assembly's version: its four parts, or a question mark where it is not
// known.
using JetBrains.Metadata.Utils;

namespace JetBrains.MelbeTra.Feature.Services.Util
{
  public static class AssemblyVersionUtil
  {
    public static string PresentVersion(AssemblyNameInfo assemblyName) => assemblyName.Version?.ToString() ?? "?";
  }
}
