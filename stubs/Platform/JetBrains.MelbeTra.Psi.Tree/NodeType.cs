// Stand-in for the product's type of a code model tree's node or token, known by its name.
namespace JetBrains.MelbeTra.Psi.Tree
{
  public class NodeType
  {
    public NodeType(string name)
    {
      Name = name;
    }

    public string Name { get; }

    public override string ToString() => Name;
  }
}
