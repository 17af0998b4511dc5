// Stand-in for the platform's folder of a project's references as the IDE shows it: the project and the folder's kind.
namespace JetBrains.ProjectModel.model2.References
{
  public sealed class ReferencesFolder
  {
    public ReferencesFolder(IProject project, string kind)
    {
      Project = project;
      Kind = kind;
    }

    public IProject Project { get; }

    public string Kind { get; }
  }
}
