// Stand-in for the product's type of a declared element (that of an element that has one, a function's return type),
// and of a member with its type parameters substituted.
using JetBrains.Metadata.Reader.API;

namespace JetBrains.MelbeTra.Psi
{
  public static class DeclaredElementTypeEx
  {
    public static IType Type(this IClrDeclaredElement element) =>
      element is ITypeOwner owner ? owner.Type : (element as IFunction)?.ReturnType;

    /// <summary>The member's type with the instance's substitution applied; the context is for reading only.</summary>
    public static IType Type(this TypeMemberInstance instance, IModuleReferenceResolveContext resolveContext)
    {
      var type = instance.Member.Type();
      return instance.Substitution == null || type == null ? type : instance.Substitution.Apply(type);
    }
  }
}
