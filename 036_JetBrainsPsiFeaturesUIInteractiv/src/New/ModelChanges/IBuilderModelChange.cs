namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges
{
  /// <summary>
  /// A change of the build results tree's items, applied in a batch by the model's change manager.
  /// </summary>
  public interface IBuilderModelChange
  {
  }
}
