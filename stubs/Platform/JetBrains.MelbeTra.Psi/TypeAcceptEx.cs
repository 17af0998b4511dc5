// Stand-in for the product's walks over a type: a visitor taken by an array or a declared type, and the type that an
// array is made of (an array's element type, at any depth; the type itself for a declared type).
namespace JetBrains.MelbeTra.Psi
{
  public static class TypeAcceptEx
  {
    public static void Accept(this IType type, TypeVisitor visitor)
    {
      if (type is IArrayType arrayType)
        visitor.VisitArrayType(arrayType);
      else if (type is IDeclaredType declaredType)
        visitor.VisitDeclaredType(declaredType);
    }

    public static IDeclaredType GetScalarType(this IType type) =>
      type is IArrayType arrayType ? arrayType.ElementType?.GetScalarType() : type as IDeclaredType;
  }
}
