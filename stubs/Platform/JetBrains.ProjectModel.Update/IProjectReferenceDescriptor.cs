// Stand-in for the platform's description of a reference of a project (to an assembly, a project or an SDK).
using JetBrains.Metadata.Reader.API;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public interface IProjectReferenceDescriptor
  {
    TargetFrameworkId TargetFrameworkId { get; }

    string Name { get; }

    /// <summary>The assembly, project file or SDK that is referred to.</summary>
    FileSystemPath Location { get; }
  }
}
