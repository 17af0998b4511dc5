namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  /// <summary>The category of the stored model's log.</summary>
  public class StoredModelLogger
  {
  }
}
