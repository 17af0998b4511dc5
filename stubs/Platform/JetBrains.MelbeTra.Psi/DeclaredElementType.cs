// Stand-in for the language engine's kind of a declared element (a class, a property of a style sheet, ...): its name.
namespace JetBrains.MelbeTra.Psi
{
  public abstract class DeclaredElementType
  {
    protected DeclaredElementType(string name) => Name = name;

    public string Name { get; }

    public override string ToString() => Name;
  }
}
