// Stand-in for the platform's tree model whose roots are put in by its maker (the older tree models).
namespace JetBrains.TreeModels
{
  public class TreeSimpleModel : TreeModel
  {
    /// <summary>The root nodes, in the order they are put in.</summary>
    public FakeBindableList<TreeModelNode> RootsUnsorted { get; } = new FakeBindableList<TreeModelNode>();

    public override System.Collections.Generic.IEnumerable<TreeModelNode> Roots => RootsUnsorted;
  }
}
