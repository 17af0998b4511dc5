// Stand-in for the command-line mapper's filter: an option, command, group member, enum member or example marked with
// a filter exists only where the filter says it is supported.
using System;
using System.Linq;
using System.Reflection;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
  public abstract class GlobalOptionFilterBaseAttribute : Attribute
  {
    protected abstract bool IsSupported();

    internal bool Supported => IsSupported();

    /// <summary>True when every filter on the member supports it.</summary>
    internal static bool Allows(MemberInfo member) =>
      member.GetCustomAttributes(typeof(GlobalOptionFilterBaseAttribute), true).Cast<GlobalOptionFilterBaseAttribute>().All(f => f.Supported);
  }
}
