/*
 * Shell-wide registry of builder folder nodes and the project nodes under them, held as two
 * mirrored maps plus a set of canonical folder instances. AddProjectViewModel builds a project's
 * folder cascade and reuses any folder already known, so projects in one folder share a single
 * node. RemoveProjectViewModel removes those links and drops folders left with no projects.
 * Recalculate rebuilds every mapping for the current projects, each under a fresh lifetime.
 */
#region

using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.DataStructures;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [ShellComponent]
  public class BuilderFoldersHolder
  {
    /// <summary>
    /// Forward map that mirrors myFoldersToProjects: each folder listed for a project has that
    /// project in its own list.
    /// </summary>
    private readonly Dictionary<ProjectBuildNodeValue, List<BuilderFolderNodeValue>> myProjectsToFolders =
      new Dictionary<ProjectBuildNodeValue, List<BuilderFolderNodeValue>>();

    private readonly Dictionary<BuilderFolderNodeValue, List<ProjectBuildNodeValue>> myFoldersToProjects =
      new Dictionary<BuilderFolderNodeValue, List<ProjectBuildNodeValue>>();

    /// <summary>
    /// Canonical instance for each folder; a newly built node equal to one stored here is replaced
    /// by the stored instance.
    /// </summary>
    private readonly JetHashSet<BuilderFolderNodeValue> myFolders = new JetHashSet<BuilderFolderNodeValue>();

    public void Clear()
    {
      myProjectsToFolders.Clear();
      myFoldersToProjects.Clear();
      myFolders.Clear();
    }

    public void AddProjectViewModel(Lifetime lifetime, ProjectBuildNodeValue projectViewModel)
    {
      // The cascade's nodes are created under the given project lifetime.
      var builds = ProjectBuildNodeCascadeFactory.Build(lifetime, projectViewModel.Project);

      var folders = new List<BuilderFolderNodeValue>();
      foreach (var buildNodeValue in builds.Nodes)
      {
        BuilderFolderNodeValue orig;
        // TryGetValue returns the stored equal instance, so the folder's node is shared: projects
        // A and B under folder F both map to the same F object, along with its PresentableData.
        if (myFolders.TryGetValue(buildNodeValue, out orig))
        {
          folders.Add(orig);
        } else
        {
          folders.Add(buildNodeValue);
          myFolders.Add(buildNodeValue);
        }
      }

      foreach (var folder in folders)
      {
        List<ProjectBuildNodeValue> projects;
        if (!myFoldersToProjects.TryGetValue(folder, out projects))
        {
          projects = new List<ProjectBuildNodeValue>();
          myFoldersToProjects[folder] = projects;
        }

        projects.Add(projectViewModel);
      }

      // Replaces any folder list stored earlier for this project.
      myProjectsToFolders[projectViewModel] = folders;
    }

    public void RemoveProjectViewModel(ProjectBuildNodeValue projectViewModel)
    {
      List<BuilderFolderNodeValue> folders;
      if (!myProjectsToFolders.TryGetValue(projectViewModel, out folders))
      {
        Assertion.Fail("project doesn't exist");
        return;
      }

      myProjectsToFolders.Remove(projectViewModel);

      var removeFolders = new List<BuilderFolderNodeValue>();

      foreach (var folder in folders)
      {
        List<ProjectBuildNodeValue> projects;
        if (!myFoldersToProjects.TryGetValue(folder, out projects))
        {
          Assertion.Fail("folder doesn't exist");
          return;
        }

        projects.Remove(projectViewModel);

        // A folder is dropped only when its last project goes, e.g. removing A from F, which B
        // also uses, keeps F.
        if (!projects.Any())
        {
          removeFolders.Add(folder);
        }
      }

      foreach (var folder in removeFolders)
      {
        myFoldersToProjects.Remove(folder);
        myFolders.Remove(folder);
      }
    }

    public void Recalculate(Lifetime baseLifetime, IDictionary<ProjectBuildNodeValue, LifetimeDefinition> lifetimes)
    {
      // The keys are copied first because Clear empties the dictionary they come from.
      var keys = myProjectsToFolders.Keys.ToList();

      Clear();

      foreach (var projectViewModel in keys)
      {
        // Each project gets a new child of baseLifetime, written into the caller's dictionary and
        // overwriting the entry for the same key.
        var projectLifetime = Lifetime.Define(baseLifetime);

        lifetimes[projectViewModel] = projectLifetime;
        AddProjectViewModel(projectLifetime.Lifetime, projectViewModel);
      }
    }

    [CanBeNull]
    public List<BuilderFolderNodeValue> GetNodesForProject(ProjectBuildNodeValue projectViewModel)
    {
      List<BuilderFolderNodeValue> folders;
      if (!myProjectsToFolders.TryGetValue(projectViewModel, out folders))
      {
        return null;
      }

      // An empty list is reported as null, so callers only need a null check.
      return !folders.Any() ? null : folders;
    }

    public IEnumerable<ProjectBuildNodeValue> GetAllProjectNodes()
    {
      // Returns the live key collection, which changes with later adds and removes.
      return myProjectsToFolders.Keys;
    }

    public Dictionary<BuilderFolderNodeValue, List<ProjectBuildNodeValue>> GetFoldersAndProjects()
    {
      // Returns the internal map itself, so callers see its live state.
      return myFoldersToProjects;
    }
  }
}
