/*
 * Decides which build tree nodes are shown, based on five boolean settings. The constructor copies
 * the setting values into fields inside a refresh action. That action runs in a queued read lock
 * whenever a setting changes or the refresh signal fires, and it then fires changeFilterSignal
 * under the write lock. Dependencies exposes that signal so the tree knows to evaluate Matches
 * again. Matches reads only the cached fields, never the properties.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.BindableLinq.Dependencies;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.Util.Concurrency;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  class BuilderTreeFilter : ILiveTreeModelFilter
  {
    private readonly IEnumerable<IDependencyDefinition> myDependency;
    /// <summary>
    /// Cached setting values; they start as false, the C# default, and are set only inside the
    /// refresh action.
    /// </summary>
    private bool myShowProjectsWithWarningsPropertyValue;
    private bool myShowSuccededProjectsPropertyValue;
    private bool myShowSkippedProjectsPropertyValue;
    private bool myShowExludedFromBuildProjectsPropertyValue;
    private bool myShowDirtyProjectsPropertyValue;

    public BuilderTreeFilter(Lifetimes.Lifetime lt, IShellLocks locks,BuilderTreeFilterStorage showProjectsWithWarningsProperty,NoContentLockInsideReadWriteLock rwLock, ISimpleSignal onRefresh)
    {
      var changeFilterSignal = new SimpleSignal(lt, "BuilderTreeFilter: changeFilterSignal");
      var projectsWithWarningsProperty = showProjectsWithWarningsProperty.ShowProjectsWithWarningsProperty;
      var showSuccededProjectsProperty = showProjectsWithWarningsProperty.ShowSuccededProjectsProperty;
      var showSkippedProjectsProperty = showProjectsWithWarningsProperty.ShowSkippedProjectsProperty;
      var showExludedFromBuildProjectsProperty =
        showProjectsWithWarningsProperty.ShowExludedFromBuildProjectsProperty;
      var showDirtyProjectsPropertyValue = showProjectsWithWarningsProperty.ShowDirtyProjectsProperty;
      var refresh =new Action(
        () =>
      {
        locks.QueueReadLock(lt, "BuilderTreeFilter::refresh", () =>
        {
          myShowProjectsWithWarningsPropertyValue = projectsWithWarningsProperty.Value;
          myShowSuccededProjectsPropertyValue = showSuccededProjectsProperty.Value;
          myShowSkippedProjectsPropertyValue = showSkippedProjectsProperty.Value;
          myShowExludedFromBuildProjectsPropertyValue = showExludedFromBuildProjectsProperty.Value;
          myShowDirtyProjectsPropertyValue = showDirtyProjectsPropertyValue.Value;
          // The signal is fired while holding the write lock of the lock shared with the tree
          // model, after all five fields have been updated.
          using (rwLock.WriteLock.InterruptableUsing())
          {
            changeFilterSignal.Fire();
          }
        });
      });
      // All five settings share one refresh action, so a change to any of them re-reads all five
      // values.
      foreach (var property in new[] {projectsWithWarningsProperty , showSuccededProjectsProperty, showSkippedProjectsProperty, showExludedFromBuildProjectsProperty, showDirtyProjectsPropertyValue
      })
      {
        property.Change.Advise_NoAcknowledgement(lt, refresh);
      }
      onRefresh.Advise(lt, refresh);

      // The tree re-filters whenever changeFilterSignal fires.
      myDependency = new List<IDependencyDefinition>
        { Dependency.FromSignal<bool>(changeFilterSignal) };
    }

    public IEnumerable<IDependencyDefinition> Dependencies
    {
      get { return myDependency; }
    }

    /// <summary>
    /// Solution event nodes are always shown and nodes that are neither project nor build event
    /// nodes are hidden. A project without a view model or data is shown. When the dirty setting is
    /// on, a dirty project is shown whatever its state. Otherwise the state decides: None is always
    /// shown, and each other state needs its own setting. For example, a succeeded project with
    /// ShowSucceded off is hidden unless it is dirty and the dirty setting is on.
    /// </summary>
    public LiveTreeModelFilterMatchResult Matches(ITreeModelNode node)
    {
      if (node.DataValue is SolutionEventNodeValue)
      {
        return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;
      }
      
      var nodeValue = TryGetProjectBuildNodeValue(node);
      if (nodeValue == null)
        return LiveTreeModelFilterMatchResult.DoesNotMatch;

      var viewModel = nodeValue.ViewModel.Value;
      if (viewModel == null)
        return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;

      var viewModelData = viewModel.ViewModelData.Value;
      if(viewModelData == null)
        return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;
      
      if (myShowDirtyProjectsPropertyValue)
      {
        if (viewModelData.Dirty)
          return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;
      }
      
      switch (viewModelData.FilterState)
      {
        case ProjectNodeFilterState.None:
          return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;
        case ProjectNodeFilterState.WithWarnings:
          if (!myShowProjectsWithWarningsPropertyValue)
            return LiveTreeModelFilterMatchResult.DoesNotMatch;
          return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;
        case ProjectNodeFilterState.Succeded:
          if (!myShowSuccededProjectsPropertyValue)
            return LiveTreeModelFilterMatchResult.DoesNotMatch;
          return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;
        case ProjectNodeFilterState.Skipped:
          if (!myShowSkippedProjectsPropertyValue)
            return LiveTreeModelFilterMatchResult.DoesNotMatch;
          return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;
        case ProjectNodeFilterState.Excluded:
          if (!myShowExludedFromBuildProjectsPropertyValue)
            return LiveTreeModelFilterMatchResult.DoesNotMatch;
          return LiveTreeModelFilterMatchResult.MatchesAndAcceptsChildren;
        default:
          // Any filter state not listed here throws, so a new state needs its own case.
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// A build event node is judged by its parent project's value, so events are hidden or shown
    /// together with their project.
    /// </summary>
    private static ProjectBuildNodeValue TryGetProjectBuildNodeValue(ITreeModelNode node)
    {
      var projectBuildNodeValue = node.DataValue as ProjectBuildNodeValue;
      if (projectBuildNodeValue != null)
        return projectBuildNodeValue;
      var nodeValue = node.DataValue as BuildEventNodeValue;
      if (nodeValue!=null)
        return nodeValue.NodeValue;
      return null;
    }
  }
}
