// Stand-in for the platform's changer of the structure that the MSBuild host reads from a project: it may filter the
// project's items out, by their place on disk and in the project.
using JetBrains.Util;

namespace JetBrains.ProjectModel.ProjectsHost.MsBuild
{
  public interface IMsBuildDescriptorStructureModificator
  {
    /// <summary>True for an item that the project model leaves out.</summary>
    bool Filter(VirtualFileSystemPath physicalPath, VirtualFileSystemPath logicalPath);
  }
}
