using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Creates the markup of a static member: the member's type and its name.
  /// </summary>
  internal static class StaticExtensionFactory
  {
    [NotNull]
    public static MarkupExtension Create([NotNull] MemberInfo member)
    {
      return new StaticExtension { MemberType = member.DeclaringType, Member = member.Name };
    }
  }
}
