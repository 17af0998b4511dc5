// Stand-in for the product's C# view of members: a primary constructor, an indexer.
namespace JetBrains.MelbeTra.Psi.CSharp.Util
{
  public static class CSharpMemberKindEx
  {
    public static bool IsPrimary(this IConstructor constructor) => constructor.IsPrimary;

    public static bool IsCSharpIndexer(this IProperty property) => property.IsIndexer;
  }
}
