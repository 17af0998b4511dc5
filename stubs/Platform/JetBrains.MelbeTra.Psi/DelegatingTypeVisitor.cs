// Stand-in for the product's visitor of a type that hands each declared type in it (the type, its type arguments, an
// array's element type) to a processor.
namespace JetBrains.MelbeTra.Psi
{
  public class DelegatingTypeVisitor : TypeVisitor
  {
    public delegate void DeclaredTypeProcessor(IDeclaredType declaredType);

    public DeclaredTypeProcessor ProcessDeclaredType { get; set; }

    public override void VisitDeclaredType(IDeclaredType declaredType)
    {
      ProcessDeclaredType?.Invoke(declaredType);
      base.VisitDeclaredType(declaredType);
    }
  }
}
