// Stand-in for the platform's helpers that tell a project's kind and its output folder.
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel.Properties.JavaScriptMetroStyle;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.ProjectModel
{
  public static class ProjectExtensions
  {
    /// <summary>False: the stand-ins' solutions have no project of their own.</summary>
    public static bool IsSolutionProject(this IProject project) => false;

    /// <summary>False: the stand-ins keep the miscellaneous files in a folder that is no project.</summary>
    public static bool IsMiscFilesProject(this IProject project) => false;

    public static bool IsVCXProject(this IProject project) => project.ProjectProperties is Properties.VCXProj.VCXProjectProperties;

    /// <summary>True for a project of .NET (Core), by its target platform.</summary>
    public static bool IsDotNetCoreProject(this IProject project) =>
      project.ProjectProperties?.PlatformId?.ToString().StartsWith(".NETCoreApp") == true;

    extension(IProject project)
    {
      /// <summary>The target framework of the project's platform; none without one.</summary>
      public IReadOnlyList<TargetFrameworkId> TargetFrameworkIds =>
        project.ProjectProperties?.PlatformId is Application.platforms.PlatformID platform
          ? new[] {TargetFrameworkId.Create(platform.ToString())}
          : new TargetFrameworkId[0];

      /// <summary>True unless the project is unloaded.</summary>
      public bool IsOpened => (project as Impl.ProjectImpl)?.IsOpened ?? true;
    }

    /// <summary>The last description of the project; null for a project that the updater didn't make.</summary>
    public static Update.IProjectDescriptor GetProjectDescriptor(this IProject project) => (project as Impl.ProjectImpl)?.Descriptor;

    /// <summary>Takes the project out of its solution.</summary>
    public static void DoRemove(this IProject project) => (project as Impl.ProjectImpl)?.Solution?.Projects.Remove(project);

    public static void SetIsRoslynUsedToObtainReferences(this IProject project, bool isRoslynUsed)
    {
      if (project is Impl.ProjectImpl impl)
        impl.IsRoslynUsedToObtainReferences = isRoslynUsed;
    }

    /// <summary>The project's reference to the module of the name; null when it has none.</summary>
    public static IProjectToModuleReference TryFindModuleReference(this IProject project, string name) =>
      (project as Impl.ProjectImpl)?.References.Where(reference => reference.First.Name == name)
        .Select(reference => (IProjectToModuleReference) new ProjectToModuleReference(reference.First, project)).FirstOrDefault();

    /// <summary>The project's reference that the descriptor names; null when it has none.</summary>
    public static IProjectToModuleReference TryFindModuleReference(this IProject project, Search.IProjectToModuleReferenceSearchDescriptor descriptor) =>
      project.TryFindModuleReference(descriptor.Reference);

    /// <summary>True for a Windows Store app written in JavaScript.</summary>
    public static bool IsWinJSProjectKind(this IProject project) => project.ProjectProperties is JavaScriptMetroStyleProjectProperties;

    /// <summary>The output folder of the active configuration, below the project's folder; empty without one.</summary>
    public static FileSystemPath GetOutputDirectory(this IProject project, TargetFrameworkId targetFrameworkId)
    {
      var relative = project.ProjectProperties?.GetActiveConfigurations<ManagedProjectConfigurationBase>().FirstOrDefault()?.RelativeOutputDirectory;
      return string.IsNullOrEmpty(relative) ? FileSystemPath.Empty : project.ProjectFileLocation.Directory.Combine(relative);
    }
  }
}
