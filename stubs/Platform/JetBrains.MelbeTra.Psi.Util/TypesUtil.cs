// Stand-in for the product's helpers of the code model's types: whether a type is an interface's.
namespace JetBrains.MelbeTra.Psi.Util
{
  public static class TypesUtil
  {
    public static bool IsInterfaceType(IDeclaredType type) => type.GetTypeElement() is IInterface;
  }
}
