// Stand-in for the product's component of a tuple type: its type, and its name where it has one.
namespace JetBrains.MelbeTra.Psi
{
  public sealed class TupleTypeComponent
  {
    public TupleTypeComponent(IType type, string name)
    {
      Type = type;
      Name = name;
    }

    public IType Type { get; }

    /// <summary>Null for an unnamed component.</summary>
    public string Name { get; }
  }
}
