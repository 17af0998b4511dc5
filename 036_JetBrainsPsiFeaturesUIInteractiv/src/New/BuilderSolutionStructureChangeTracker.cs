/*
 * Watches the solution's project-model changes and raises the throttled Changed signal when a
 * project or project folder appears among the changed entries. The change manager calls Execute
 * with each change map; a match fires a grouping event, whose callback fires Changed.
 */
using System;
using JetBrains.Application.changes;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [SolutionComponent]
  internal class BuilderSolutionStructureChangeTracker : IChangeProvider, IBuilderSolutionStructureChangeTracker
  {
    private readonly ISolution mySolution;
    private readonly GroupingEvent myRefreshEvent;

    public BuilderSolutionStructureChangeTracker(Lifetime lifetime, ISolution solution, IShellLocks locks, ChangeManager changeManager)
    {
      mySolution = solution;
      Changed = new SimpleSignal(lifetime, "BuilderSolutionStructureChangeTracker::Changed");

      // Calls to FireIncoming that arrive within one second are grouped, so a burst of model edits
      // yields a single Changed.Fire.
      myRefreshEvent = locks.GroupingEvents[Rgc.Guarded].CreateEvent(lifetime, "Update ProjectBuildViewModel", TimeSpan.FromSeconds(1), () => Changed.Fire());

      changeManager.RegisterChangeProvider(lifetime, this);
      // Registering the solution as a dependency lets Execute find a ProjectModelChange keyed by
      // mySolution.
      changeManager.AddDependency(lifetime, this, solution);
    }

    public ISimpleSignal Changed { get; }

    public object Execute(IChangeMap changeMap)
    {
      {
        var change = (ProjectModelChange)changeMap.GetChange<ProjectModelChange>(mySolution);
        if (change == null)
          return null;

        var hasChanged = false;
        change.Accept(new RecursiveProjectModelChangeDeltaVisitor(c =>
        {
          // Once one match is found, later deltas are skipped.
          if (hasChanged)
            return;

          // Deltas flagged only as subtree changes are ignored.
          if (c.IsSubtreeChanged)
            return;

          var isProject = c.ProjectModelElement is IProject;
          var isProjectFolder = c.ProjectModelElement is IProjectFolder;

          if (isProject || isProjectFolder)
          {
            hasChanged = true;
          }
        }, null));

        if (hasChanged)
          myRefreshEvent.FireIncoming();
      }
      // Execute returns null on every path.
      return null;
    }
  }
}
