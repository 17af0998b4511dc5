// Stand-in for the platform's project file, folder and kind that a project's descriptor tells: those it was made with
// (a descriptor of a project's GUID alone tells none).
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Search
{
  public static class ProjectSearchDescriptorLocationEx
  {
    extension(IProjectSearchDescriptor descriptor)
    {
      /// <summary>Empty when the descriptor tells none.</summary>
      public VirtualFileSystemPath ProjectFileLocation => descriptor switch
      {
        ProjectSearchDescriptor search => search.ProjectFileLocation,
        ProjectDescriptor project when project.ProjectFile != null => project.ProjectFile.Location.FullPath.ParseVirtualPathSafe(InteractionContext.SolutionContext),
        _ => VirtualFileSystemPath.Empty
      };

      /// <summary>Empty when the descriptor tells none.</summary>
      public VirtualFileSystemPath ProjectLocation => descriptor switch
      {
        ProjectSearchDescriptor search => search.ProjectLocation,
        ProjectDescriptor project when !project.Location.IsEmpty => project.Location.FullPath.ParseVirtualPathSafe(InteractionContext.SolutionContext),
        _ => VirtualFileSystemPath.Empty
      };

      public ProjectKind ProjectKind => descriptor switch
      {
        ProjectSearchDescriptor search => search.ProjectKind,
        ProjectDescriptor project when project.ProjectProperties != null => project.ProjectProperties.ProjectKind,
        _ => default(ProjectKind)
      };
    }
  }
}
