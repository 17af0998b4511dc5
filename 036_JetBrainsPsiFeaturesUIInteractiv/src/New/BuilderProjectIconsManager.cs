/*
 * Keeps the Icons dictionary in step with the view model data of each viewable project and tells
 * every subscriber to refresh. For each project added to viewableStates it subscribes to the
 * project's view model and, through it, to that view model's data, copying non-null data into
 * Icons. myLifetimes gives each project a chain of lifetimes, so re-adding or removing a project
 * ends the earlier subscriptions. Data changes, removals and theme changes all fire one grouping
 * event that calls Refresh after 50 ms.
 */
using System.Collections.Generic;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{

  public class BuilderProjectIconsManager
  {
    private readonly IEnumerable<IBuilderProjectIconsSubscriber> mySubscribers;
    /// <summary>
    /// Kept per project so that a repeated add or a remove can end the subscriptions made by the
    /// last add.
    /// </summary>
    private readonly Dictionary<IProject, SequentialLifetimes> myLifetimes;

    public DictionaryEvents<IProject, ProjectBuildViewModelData> Icons { get; }

    public BuilderProjectIconsManager(Lifetime lifetime,
      DictionaryEvents<IProject, ProjectBuildNodeValue> viewableStates,
      IShellLocks locks,
      ProjectStateColorHolder projectStateColorHolder,
      IEnumerable<IBuilderProjectIconsSubscriber> subscribers)
    {
      mySubscribers = subscribers;
      myLifetimes = new Dictionary<IProject, SequentialLifetimes>();
      Icons = new DictionaryEvents<IProject, ProjectBuildViewModelData>(lifetime, "myIcons");
      var refreshEvent = locks.GroupingEvents[Rgc.Guarded].CreateEvent(lifetime, "Update ProjectBuildViewModel", System.TimeSpan.FromMilliseconds(50), Refresh);
      viewableStates.AddRemove.Advise_NoAcknowledgement(lifetime, args =>
      {
        if (lifetime.IsTerminated)
        {
          return;
        }
        var proj = args.Value.Key;
        if (args.IsAdding)
        {
          if (!myLifetimes.TryGetValue(proj, out var projLifetimes))
          {
            projLifetimes = new SequentialLifetimes(lifetime);
            myLifetimes[proj] = projLifetimes;
          }
          // Starting the next lifetime ends the one from any earlier add of the same project.
          var projLifetime = projLifetimes.Next();

          // Nested subscription: when the view model is replaced, the old inner ViewModelData
          // subscription ends before the new one is made.
          var viewModelLifetimes = new SequentialLifetimes(projLifetime);
          args.Value.Value.ViewModel.Change.Advise(projLifetime, () =>
          {
            // Callbacks that arrive after the project was removed or re-added change nothing.
            if (projLifetime.IsTerminated)
            {
              return;
            }
            var projViewModel = args.Value.Value.ViewModel.Value;
            var viewModelLifetime = viewModelLifetimes.Next();
            projViewModel.ViewModelData.Change.Advise(viewModelLifetime, () =>
            {
              if (projLifetime.IsTerminated)
              {
                return;
              }
              var projData = projViewModel.ViewModelData.Value;
              // Null data leaves the project's previous entry in Icons unchanged.
              if (projData == null)
              {
                return;
              }
              Icons[proj] = projData;
              refreshEvent.FireIncoming();
            });
          });
        }
        else
        {
          if (myLifetimes.TryGetValue(proj, out var projLifetime))
          {
            projLifetime.Next();
          }
          else
          {
            // A remove with no earlier add fails the assertion. The entry is still removed from
            // Icons and a refresh is fired.
            Assertion.Fail("can't find lifetimes for project ");
          }
          Icons.Remove(proj);
          refreshEvent.FireIncoming();
        }
      });
      projectStateColorHolder.ThemeChanged.Advise(lifetime, refreshEvent.FireIncoming);
    }

    private void Refresh()
    {
      foreach (var subscriber in mySubscribers)
      {
        subscriber.Refresh(Icons);
      }
    }
  }
}
