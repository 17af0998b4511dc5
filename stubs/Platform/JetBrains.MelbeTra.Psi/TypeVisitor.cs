// Stand-in for the product's visitor of a type: a declared type and its type arguments, an array's element type.
namespace JetBrains.MelbeTra.Psi
{
  public abstract class TypeVisitor
  {
    public virtual void VisitDeclaredType(IDeclaredType declaredType)
    {
      if (declaredType is ClrType clrType)
        foreach (var argument in clrType.TypeArguments)
          argument?.Accept(this);
    }

    public virtual void VisitArrayType(IArrayType arrayType) => arrayType.ElementType?.Accept(this);
  }
}
