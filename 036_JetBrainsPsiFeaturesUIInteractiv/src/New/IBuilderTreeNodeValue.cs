namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// The value of a node of the build results tree (a project, a folder, a build event, a solution event), by which the
  /// tree groups its nodes.
  /// </summary>
  public interface IBuilderTreeNodeValue
  {
  }
}
