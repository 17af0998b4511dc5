namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>What shows a node's view, which is made again when the node's view model is calculated.</summary>
  public interface IRefreshableViewModel
  {
  }
}
