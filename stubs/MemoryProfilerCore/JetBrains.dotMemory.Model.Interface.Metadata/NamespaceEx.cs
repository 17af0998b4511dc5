// Stand-in for the memory profiler's helpers of dotted namespace names.
using System.Collections.Generic;

namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public static class NamespaceEx
  {
    /// <summary>"System.Collections" gives ["System", "Collections"].</summary>
    public static IReadOnlyCollection<string> SplitNamespace(this string @namespace) => @namespace.Split('.');

    public static string JoinNamespace(this IEnumerable<string> parts) => string.Join(".", parts);

    public static string JoinNamespace(this NamespaceName @namespace) => string.Join(".", @namespace.Parts);
  }
}
