using JetBrains.Annotations;
using JetBrains.dotMemory.Model.Interface.Metadata;

namespace JetBrains.dotMemoryUnit.Server.Writer.Formatting
{
  public static class TypeNameFormatting
  {
    /// <summary>
    /// The name of the type's declaration with its namespace, without generic arguments, as the test side writes it.
    /// </summary>
    [NotNull]
    public static string GetFullName([NotNull] this IRuntimeRegularType type)
    {
      return type.Declaration.GetFullyQualifiedName();
    }
  }
}
