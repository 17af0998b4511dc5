namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New.ModelChanges
{
  /// <summary>The build events shown under a project are removed.</summary>
  public class BuilderModelDeleteChildrenChange : IBuilderModelChange
  {
    public BuilderModelDeleteChildrenChange(ProjectBuildNodeValue parent)
    {
      Parent = parent;
    }

    public ProjectBuildNodeValue Parent { get; }
  }
}
