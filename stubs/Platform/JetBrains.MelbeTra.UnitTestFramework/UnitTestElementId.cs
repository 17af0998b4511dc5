// Stand-in for the unit test framework's id of a test: the project and the target framework it is in.
using JetBrains.ProjectModel;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public class UnitTestElementId
  {
    public UnitTestElementId(IProject project, TargetFrameworkId targetFrameworkId)
    {
      Project = project;
      TargetFrameworkId = targetFrameworkId;
      ProjectId = project?.GetPersistentID();
    }

    /// <summary>The project's persistent id, kept when the project goes.</summary>
    public string ProjectId { get; }

    public IProject Project { get; }

    public TargetFrameworkId TargetFrameworkId { get; }
  }
}
