/*
 * Keeps builder folder nodes in step with the project nodes that use them. Each project node added
 * gets a child of the component's lifetime, and BuilderFoldersHolder builds that project's folder
 * nodes under it. A 50 ms grouping event then batches requests to RefreshFolderIcons. Structure
 * changes reported by the tracker trigger RecalculateFolders, and the shared holder is cleared
 * when the component's lifetime ends.
 */
#region

using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Threading;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  public partial class BuilderFolderIconsManager : IBuilderProjectIconsSubscriber, IBuilderTreeChangeTracker
  {
    private readonly Lifetime myLifetime;
    private readonly BuilderFoldersHolder myBuilderFoldersHolder;

    /// <summary>
    /// One lifetime definition per registered project node; a key here means the node is already
    /// registered, and its lifetime scopes that project's folder nodes.
    /// </summary>
    private readonly IDictionary<ProjectBuildNodeValue, LifetimeDefinition> myProjectLifetimes;

    /// <summary>
    /// Per-project cached data, emptied on every Refresh call.
    /// </summary>
    private readonly Dictionary<IProject, ProjectBuildViewModelData> myProjectViewModels =
      new Dictionary<IProject, ProjectBuildViewModelData>();

    private readonly GroupingEvent myRefreshEvent;

    private readonly List<BuildIcon> myOrderedIcons = new List<BuildIcon>
                                                        {
                                                          BuildIcon.Running,
                                                          BuildIcon.Failed,
                                                          BuildIcon.Warnings,
                                                          BuildIcon.Green,
                                                          BuildIcon.Black,
                                                          BuildIcon.Skipped,
                                                          BuildIcon.SkippedDisabled,
                                                          BuildIcon.GrayToSkip,
                                                          BuildIcon.GrayToBuild,
                                                          BuildIcon.Gray,
                                                          BuildIcon.White,
                                                          BuildIcon.None
                                                        };

    private bool myShouldFireChanged;

    public BuilderFolderIconsManager(Lifetime lifetime, IShellLocks locks,
                                     BuilderFoldersHolder builderFoldersHolder,
                                     IBuilderSolutionStructureChangeTracker tracker)
    {
      myLifetime = lifetime;
      myProjectLifetimes = new Dictionary<ProjectBuildNodeValue, LifetimeDefinition>();

      myBuilderFoldersHolder = builderFoldersHolder;

      Changed = new SimpleSignal(lifetime, "BuilderSolutionStructureChangeTracker::Changed");

      // The grouping event collapses FireIncoming calls made within 50 ms into one
      // RefreshFolderIcons run, so a burst of added projects causes a single icon update.
      myRefreshEvent = locks.GroupingEvents[Rgc.Guarded].CreateEvent(
        lifetime, "Update ProjectBuildViewModel",
        System.TimeSpan.FromMilliseconds(50),
        RefreshFolderIcons);

      // The holder is a shell component shared beyond this solution component, so it is emptied
      // when this component's lifetime ends.
      lifetime.AddAction(builderFoldersHolder.Clear);

      // Any solution structure change reported by the tracker leads to RecalculateFolders.
      tracker.Changed.Advise(lifetime, RecalculateFolders);
    }

    public ISimpleSignal Changed { get; private set; }

    public void AddProjectViewModel(ProjectBuildNodeValue projectViewModel)
    {
      // A node added again keeps its registration: the folder nodes made under its lifetime may be
      // shared with other projects and stay in use.
      if (myProjectLifetimes.ContainsKey(projectViewModel))
      {
        // A repeat add still asks for an icon refresh, so the node's icons are recalculated.
        myRefreshEvent.FireIncoming();
        return;
      }

      // A child of the component lifetime, so it also ends when the component does.
      var projectLifetime = Lifetime.Define(myLifetime);
      myProjectLifetimes[projectViewModel] = projectLifetime;

      myBuilderFoldersHolder.AddProjectViewModel(projectLifetime.Lifetime, projectViewModel);

      myRefreshEvent.FireIncoming();
    }

    public void Refresh(DictionaryEvents<IProject, ProjectBuildViewModelData> viewModels)
    {
      // Only the cache is emptied here; the icon work happens later, in the grouped refresh.
      myProjectViewModels.Clear();

      myRefreshEvent.FireIncoming();
    }

    public void Clear()
    {
      // Empties the holder's maps but leaves myProjectLifetimes as it is.
      myBuilderFoldersHolder.Clear();
    }

    [CanBeNull]
    public IList<IProject> GetAllProjectsInFolder(BuilderFolderNodeValue builderFolderNodeValue)
    {
      List<ProjectBuildNodeValue> projects;

      // The lookup uses BuilderFolderNodeValue equality, which compares envoys, so any node for
      // the same folder finds the entry.
      if (myBuilderFoldersHolder.GetFoldersAndProjects().TryGetValue(builderFolderNodeValue, out projects))
      {
        return projects.Select(x => x.Project).ToList();
      }

      // null means no project is registered under that folder, because the holder drops folders
      // whose project list becomes empty.
      return null;
    }
  }
}
