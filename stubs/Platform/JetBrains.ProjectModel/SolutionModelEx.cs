// Stand-in for the platform's project model of an open solution as its components use it: the components of the
// solution's instance, its project of miscellaneous files, its files and projects by location, and its transactions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JetBrains.Application.Components;
using JetBrains.Application.Progress;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public static class SolutionModelEx
  {
    private static readonly ConditionalWeakTable<ISolution, IComponentContainer> ourContainers = new ConditionalWeakTable<ISolution, IComponentContainer>();
    private static readonly ConditionalWeakTable<ISolution, MiscFilesProjectFolder> ourMiscFiles = new ConditionalWeakTable<ISolution, MiscFilesProjectFolder>();

    /// <summary>The solution's components are those of the container from now on.</summary>
    public static void AttachComponentContainer(ISolution solution, IComponentContainer container)
    {
      ourContainers.Remove(solution);
      ourContainers.Add(solution, container);
    }

    /// <summary>The container of the solution's components; null when it has none.</summary>
    public static IComponentContainer TryGetComponentContainer(ISolution solution) =>
      ourContainers.TryGetValue(solution, out var container) ? container : null;

    extension(ISolution solution)
    {
      /// <summary>The one component of the type in the solution's container.</summary>
      public T GetComponent<T>() where T : class
      {
        if (!ourContainers.TryGetValue(solution, out var container))
          throw new InvalidOperationException("The solution has no component container.");
        return container.GetComponents<T>().Single();
      }

      /// <summary>The one component of the type in the solution's container; null when it has none or no container.</summary>
      public T TryGetComponent<T>() where T : class =>
        ourContainers.TryGetValue(solution, out var container) ? container.GetComponents<T>().SingleOrDefault() : null;

      /// <summary>The project of the files outside the solution's projects.</summary>
      public IProjectFolder MiscFilesProject => ourMiscFiles.GetValue(solution, _ => new MiscFilesProjectFolder());

      /// <summary>The project files of the location: the projects' own files, the files in their folders and the
      /// miscellaneous files.</summary>
      public IEnumerable<IProjectFile> FindProjectItemsByLocation(FileSystemPath location)
      {
        var projects = (solution as Impl.SolutionElement)?.Projects ?? (IEnumerable<IProject>) Array.Empty<IProject>();
        return projects.Select(project => project.ProjectFile).Concat(projects.SelectMany(project => project.GetAllProjectFiles()))
          .Concat(solution.MiscFilesProject.Files)
          .Where(file => file != null && file.Location.Equals(location)).ToList();
      }

      /// <summary>The project whose project file is at the location; null for none.</summary>
      public IProject FindProjectByProjectFilePath(VirtualFileSystemPath location) =>
        ((solution as Impl.SolutionElement)?.Projects ?? (IEnumerable<IProject>) Array.Empty<IProject>())
        .FirstOrDefault(project => Equals((VirtualFileSystemPath) project.ProjectFileLocation, location));

      /// <summary>A transaction of the solution's project model; the name is for reading only.</summary>
      public ProjectModelTransactionCookie CreateTransactionCookie(DefaultAction defaultAction, string name, IProgressIndicator progress) =>
        new ProjectModelTransactionCookie(defaultAction, name);
    }

    /// <summary>Throws when there is no file; the stand-ins' project model drops no file, so each one stays valid.</summary>
    public static void AssertIsValid(this IProjectFile file)
    {
      if (file == null)
        throw new ArgumentNullException(nameof(file), "No project file.");
    }
  }
}
