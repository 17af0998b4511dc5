// Stand-in for the product's marks of a structure tree's nodes, as the tree models' modifiers: the node repeats one
// above it.
using JetBrains.Application.UI.TreeModels;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public static class StructureNodeModifiers
  {
    public const TreeModelNodeModifiers RecursionIndicator = TreeModelNodeModifiers.RecursionIndicator;
  }
}
