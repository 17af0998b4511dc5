// Stand-in for the XAML language engine's helpers of references: the type that an object element makes.
using JetBrains.MelbeTra.Psi.Xaml.Tree;

namespace JetBrains.MelbeTra.Psi.Xaml.Impl.Util
{
  public static class ReferenceUtil
  {
    public static IDeclaredType GetType(IXamlObjectElement element) => element.Type;
  }
}
