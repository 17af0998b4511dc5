/*
 * Provides tree-browser actions that enable, disable, delete or toggle the selected breakpoint
 * occurrences, all applied through IBreakpointsSynchronizer. It also provides a solution component
 * that refreshes search-result trees when breakpoints are added or removed. Each action's Update
 * makes it available only when the selection holds a breakpoint it can act on, and Execute copies
 * the selection to a list before changing anything. NotifyBreakpointChangesProvider records the
 * file location of each changed breakpoint in a lock-guarded set and coalesces bursts of changes
 * through a 100 ms grouping event. It then runs a low-priority background pass that finds
 * occurrences in those files and updates their tree nodes under a read lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Resources;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Psi.SourceGenerators;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Concurrency;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation
{
  /// <summary>
  /// Shared logic for the enable and disable actions, where DesiredState is the state each selected
  /// breakpoint should end up in.
  /// </summary>
  public abstract class SetEnabledBreakpointActionBase : IExecutableAction
  {
    // MelbeTra disable once MemberCanBePrivate.Global
    public abstract bool DesiredState { get; }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return GetSelectedBreakpoints(context).Any();
    }

    private IEnumerable<BreakpointOccurrence> GetSelectedBreakpoints(IDataContext context)
    {
      // Keeps only breakpoints whose Enabled is the opposite of DesiredState. Disable is therefore
      // offered only if some selected breakpoint is enabled, and only those breakpoints are
      // changed.
      return TreeBrowserSelectionHelper.GetSelectedItems<BreakpointOccurrence>(context).Where(b => b.Breakpoint.Enabled == !DesiredState);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The lazy filter depends on Enabled, so the selection is copied to a list before SetEnabled
      // runs, fixing the set acted on.
      var breakpoints = GetSelectedBreakpoints(context).ToList();
      // Update does not check for this component, and the result is used without a null test.
      var synchronizer = context.TryGetComponent<IBreakpointsSynchronizer>();
      foreach (var breakpoint in breakpoints)
        synchronizer.SetEnabled(breakpoint.Breakpoint, DesiredState);
    }
  }

  [Action(typeof (Strings), nameof(Strings.DisableActionText))]
  public class DisableBreakpointAction : SetEnabledBreakpointActionBase
  {
    public override bool DesiredState => false;
  }

  [Action(typeof (Strings), nameof(Strings.EnableActionText))]
  public class EnableBreakpointAction : SetEnabledBreakpointActionBase
  {
    public override bool DesiredState => true;
  }

  [Action(typeof (Strings), nameof(Strings.DeleteActionText))]
  public class DeleteBreakpointAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return GetSelectedBreakpoints(context).Any();
    }

    /// <summary>
    /// Deletion applies to every selected breakpoint, whatever its enabled state.
    /// </summary>
    private IEnumerable<BreakpointOccurrence> GetSelectedBreakpoints(IDataContext context)
    {
      return TreeBrowserSelectionHelper.GetSelectedItems<BreakpointOccurrence>(context);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var breakpoints = GetSelectedBreakpoints(context).ToList();
      var synchronizer = context.TryGetComponent<IBreakpointsSynchronizer>();
      foreach (var breakpoint in breakpoints)
        synchronizer.Delete(breakpoint.Breakpoint);
    }
  }

  [Action(typeof (Strings), nameof(Strings.ToggleActionText))]
  public class ToggleBreakpointAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return GetSelectedBreakpoints(context).Any();
    }

    private IEnumerable<BreakpointOccurrence> GetSelectedBreakpoints(IDataContext context)
    {
      return TreeBrowserSelectionHelper.GetSelectedItems<BreakpointOccurrence>(context);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var breakpoints = GetSelectedBreakpoints(context).ToList();
      var synchronizer = context.TryGetComponent<IBreakpointsSynchronizer>();
      // Majority vote: each enabled breakpoint adds 1 and each disabled one subtracts 1. Example:
      // 2 enabled and 1 disabled give sum 1, so all become disabled. A 1/1 tie gives 0, which also
      // disables. Only a disabled majority (sum < 0) enables all.
      var sum = 0;
      foreach (var breakpoint in breakpoints)
        sum += breakpoint.Breakpoint.Enabled ? 1 : -1;

      var newValue = sum < 0;
      foreach (var breakpoint in breakpoints)
        synchronizer.SetEnabled(breakpoint.Breakpoint, newValue);
    }
  }

  [SolutionComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class NotifyBreakpointChangesProvider
  {
    private readonly ISolution mySolution;

    public NotifyBreakpointChangesProvider(
      Lifetime lifetime, ISolution solution, IBreakpointsSynchronizer synchronizer, SearchDescriptorRegistrations registrations)
    {
      mySolution = solution;
      // Each Next() terminates the lifetime handed out before it. A newer batch of changes
      // therefore cancels an UpdatePresentation pass that is still running.
      var seqLifetime = new SequentialLifetimes(lifetime);
      // Change notifications arriving within 100 ms are collapsed into one handler call, which
      // starts a fresh low-priority background pass over a snapshot of the current search
      // descriptors.
      var groupingEvent = solution.Locks.GroupingEvents.CreateEvent(
        lifetime, "DesriptorNotification.Breakpooints",
        TimeSpan.FromMilliseconds(100), Rgc.Invariant,
        () =>
        {
          var nextLifetime = seqLifetime.Next();
          solution.Locks.Tasks.StartNew(nextLifetime, Scheduling.FreeThreaded, TaskPriority.Low, () =>
            UpdatePresentation(nextLifetime, registrations.SearchDescriptors.ToList()));
        });

      // Every add or remove triggers the grouping event and records the breakpoint's file
      // location, under myLock, for the next pass.
      synchronizer.All.AddRemove.Advise(lifetime, e =>
      {
        groupingEvent.Incoming.Fire();
        lock (myLock)
          myBag.Add(e.Value.Location);
      });
    }

    /// <summary>
    /// Runs one refresh pass over the descriptors, invalidating tree nodes for occurrences in files
    /// whose breakpoints changed.
    /// </summary>
    private void UpdatePresentation(Lifetime nextLifetime, List<SearchDescriptor> snapshot)
    {
      using var cookie = ReadLockCookie.Create();
      HashSet<VirtualFileSystemPath> current;
      // The pending set is swapped out under the lock, so events arriving during this pass go into
      // a fresh set for the next pass.
      lock (myLock)
      {
        current = myBag;
        myBag = new HashSet<VirtualFileSystemPath>();
      }

      var invalidate = new List<System.Action>();
      foreach (var descriptor in snapshot)
      {
        // On cancellation, the unprocessed paths are merged back into myBag so that the newer pass
        // still covers them.
        if (nextLifetime.IsTerminated)
        {
          lock (myLock)
            myBag.UnionWith(current);
          return;
        }
        // The descriptor's read lock is held while its items are scanned and is released at the
        // end of this loop iteration.
        using var _ = descriptor.RwLock.ReadLock.Using();
        if (descriptor.Model is not RichTextLiveTreeModel model)
          continue;
        foreach (var rangeOccurrence in descriptor.BindableItems.OfType<RangeOccurrence>())
        {
          var projectFile = rangeOccurrence.GetProjectFile();
          // An occurrence matches by its project file location or, failing that, by the navigation
          // path of a source-generator output file.
          if (projectFile == null || !current.Contains(projectFile.Location))
          {
            if (rangeOccurrence.SourceFile is not ISourceGeneratorOutputFile generatorFile)
              continue;
            var generatorPath = generatorFile.NavigationPath;
            if (generatorPath == null || !current.Contains(generatorPath))
              continue;
          }

          // Node updates are only collected here and run later in one batch, after every
          // descriptor has been scanned.
          foreach (var node in model.GetNodes(rangeOccurrence))
          {
            var node1 = node;
            invalidate.Add(() => model.UpdateItem(node1));
          }
        }
      }

      // everything is collected - updating all nodes
      if (invalidate.Count > 0 && !nextLifetime.IsTerminated)
      {
        // The queued updates are tied to nextLifetime, so they are dropped if a newer pass has
        // started by the time they would run.
        mySolution.Locks.ExecuteOrQueueReadLock(nextLifetime, "RepresentItems", () =>
        {
          foreach (var update in invalidate)
            update();
        });
      }

      // The processed paths are discarded, and myBag already holds the newer set.
      current.Clear();
    }

    /// <summary>
    /// Locations awaiting the next refresh pass. The reference is swapped rather than shared, and
    /// both reads and writes go through myLock.
    /// </summary>
    private HashSet<VirtualFileSystemPath> myBag = new();
    private readonly object myLock = new();
  }
}
