// Stand-in for the platform's base of the projects host's trackers of the disk: it follows the solution file and the
// project files; a change whose content differs reloads the projects it concerns (with the solution, when the solution
// file changed). Each change that the file system tracker reports is told on Change.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers.LiveTracking;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.ProjectModel.ProjectsHost.LiveTracking
{
  public abstract class ProjectHostFileSystemChangeTrackerBase
  {
    protected ProjectHostFileSystemChangeTrackerBase(Lifetime lifetime, ILogger logger, IShellLocks locks, ISolutionMark solutionMark,
      IFileSystemTracker fileSystemTracker, FileContentTracker fileContentTracker, IImmutableEnumerable<IProjectMarkChangeProvider> providers)
    {
      Logger = logger;
      Change = new Signal<FileSystemChange>(lifetime, GetType().Name + "::Change");
      var solutionFile = FileSystemPath.Parse(solutionMark.Location.FullPath);
      var marks = solutionMark.ProjectMarks.Where(mark => !mark.IsSolutionFolder).ToList();
      var files = new[] {solutionFile}.Concat(marks.Select(mark => FileSystemPath.Parse(mark.Location.FullPath))).ToList();
      foreach (var file in files)
        fileContentTracker.HasContentChanged(file);
      var cookies = files.Select(fileSystemTracker.AdviseFileChanges).ToList();
      lifetime.OnTermination(() => fileSystemTracker.UnadviseChanges(cookies));

      fileSystemTracker.Changed.Advise(lifetime, change =>
      {
        Change.Fire(change);
        var changed = change.Deltas.Select(delta => delta.Path).Where(files.Contains).Distinct().Where(fileContentTracker.HasContentChanged).ToList();
        var projectMarks = new HashSet<IProjectMark>(marks.Where(mark => changed.Contains(FileSystemPath.Parse(mark.Location.FullPath))));
        foreach (var delta in change.Deltas)
          foreach (var provider in providers)
            projectMarks.UnionWith(provider.GetChangedProjectMarks(delta));
        if (changed.Contains(solutionFile))
          ReloadSolutionAndProjects(projectMarks);
        else if (projectMarks.Count > 0)
          ReloadProjects(projectMarks);
      });
    }

    protected ILogger Logger { get; }

    public Signal<FileSystemChange> Change { get; }

    protected abstract void ReloadProjects(HashSet<IProjectMark> projectChanges);

    protected abstract void ReloadSolutionAndProjects(HashSet<IProjectMark> projectChanges);
  }
}
