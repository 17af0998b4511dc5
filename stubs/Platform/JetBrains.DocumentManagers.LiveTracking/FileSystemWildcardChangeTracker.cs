// Stand-in for the platform's tracker of the files that the projects' wildcards take: a file or folder made, removed or
// renamed under a project's folder (bin and obj aside) reloads the project, unless the path is one to ignore. The
// projects are those of the solution's project model; their marks come from the projects host's container.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.ProjectModel;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.Util;

namespace JetBrains.DocumentManagers.LiveTracking
{
  public abstract class FileSystemWildcardChangeTracker
  {
    protected FileSystemWildcardChangeTracker(Lifetime lifetime, ISolution solution, ILogger logger, IFileSystemTracker fileSystemTracker,
      IProjectModelEditorOperations projectModelEditorOperations, SynchronizationPoints synchronizationPoints)
    {
      ProjectsHostContainer = new Property<IComponentContainer>(lifetime, GetType().Name + "::ProjectsHostContainer");
      if (!(solution is SolutionElement element) || !(element.Projects is ListEvents<IProject> projects))
        return;
      projects.ForEachItem(lifetime, (projectLifetime, project) =>
      {
        var folder = project.ProjectFileLocation.Directory;
        if (!folder.ExistsDirectory)
          return;
        var watcher = new FileSystemWatcher(folder.FullPath) {IncludeSubdirectories = true};
        FileSystemEventHandler changed = (sender, args) => OnPathChanged(project, folder, FileSystemPath.Parse(args.FullPath));
        watcher.Created += changed;
        watcher.Deleted += changed;
        watcher.Renamed += (sender, args) => changed(sender, args);
        watcher.EnableRaisingEvents = true;
        projectLifetime.OnTermination(watcher.Dispose);
      });
    }

    public IProperty<IComponentContainer> ProjectsHostContainer { get; }

    private void OnPathChanged(IProject project, FileSystemPath folder, FileSystemPath path)
    {
      var top = path.FullPath.Substring(folder.FullPath.Length).TrimStart(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar)[0];
      if (top == "bin" || top == "obj" || IgnorePathEvent(path))
        return;
      var marks = ProjectsHostContainer.Value?.GetComponents<ISolutionMark>().SelectMany(solutionMark => solutionMark.ProjectMarks)
        .Where(mark => mark.Guid == project.Guid).ToList();
      if (marks != null && marks.Count > 0)
        OnProjectMarksToReloadOnSubtreeChanged(marks);
    }

    protected abstract void OnProjectMarksToReloadOnSubtreeChanged(ICollection<IProjectMark> projectMarks);

    protected abstract IProject TryFindProject(IProjectMark projectMark);

    protected virtual bool IgnorePathEvent(VirtualFileSystemPath path) => false;
  }
}
