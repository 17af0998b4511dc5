// Stand-in for the platform's properties of a project's reference.
namespace JetBrains.ProjectModel.Properties
{
  public interface IProjectReferenceProperties
  {
    bool CopyLocal { get; }

    string AliasList { get; }

    bool EmbedInteropTypes { get; }
  }
}
