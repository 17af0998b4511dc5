// Stand-in for the product's test of whether a type is void.
namespace JetBrains.MelbeTra.Psi
{
  public static class TypeVoidEx
  {
    public static bool IsVoid(this IType type) => type?.GetClrName()?.FullName == "System.Void";
  }
}
