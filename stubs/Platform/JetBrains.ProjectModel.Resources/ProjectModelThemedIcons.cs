// Stand-in for the platform's icons of the project model (marks of icons: the images are the host's).

namespace JetBrains.ProjectModel.Resources
{
  public static class ProjectModelThemedIcons
  {
    public sealed class ProjectInProgress
    {
    }

    public sealed class SolutionFolder
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(SolutionFolder));
    }

    public sealed class Assembly
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Assembly));
    }
  }
}
