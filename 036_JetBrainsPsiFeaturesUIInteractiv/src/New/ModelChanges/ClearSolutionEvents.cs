namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges
{
  /// <summary>The events of the solution shown are removed.</summary>
  public class ClearSolutionEvents : IBuilderModelChange
  {
  }
}
