/*
 * Holds a tree node's visibility and expansion flags, and ToString prints both values.
 */
namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  public class NodeState
  {
    public bool Visible { get; set; }
    public bool Expanded { get; set; }

    public override string ToString()
    {
      return $"Visible: {Visible}, Expanded: {Expanded}";
    }
  }
}
