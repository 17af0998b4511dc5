/*
 * Lazily creates the tree view model for the project changes tracker. Binding code reads
 * TreeViewModel, which starts creation and returns null the first time. Refresh then builds the
 * tree view model under the shell locks and raises a property change. This makes the binding read
 * the property again and get the instance.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.TreeListView;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel
{
  public class ProjectChangingReasonTrackerViewModel : ObservableAutomation
  {
    private readonly Lifetime myLifetime;
    private readonly IShellLocks myLocks;
    private readonly ISolution mySolution;
    private readonly IProjectChangingReasonStorage myProjectChangingReasonStorage;

    /// <summary>
    /// Stays null until the first Refresh callback runs, and is then reused for the lifetime of
    /// this object.
    /// </summary>
    private ProjectChangingReasonTrackerTreeViewModel myViewModel;

    public ProjectChangingReasonTrackerViewModel(Lifetime lifetime, IShellLocks locks, ISolution solution,
      IProjectChangingReasonStorage projectChangingReasonStorage)
    {
      myLifetime = lifetime;
      myLocks = locks;
      mySolution = solution;
      myProjectChangingReasonStorage = projectChangingReasonStorage;
    }

    public ProjectChangingReasonTrackerTreeViewModel TreeViewModel
    {
      get
      {
        if (myViewModel != null)
        {
          return myViewModel;
        }

        // Schedules creation and returns null; the PropertyChanged raised by Refresh makes the
        // binding ask again.
        Refresh();
        return null;
      }
    }

    public void Refresh()
    {
      // ExecuteOrQueue runs the callback now or queues it, bound to myLifetime, so nothing runs
      // after that lifetime ends.
      myLocks.ExecuteOrQueue(
        myLifetime, "ProjectChangingReasonTrackerViewModel::Refresh",
        () =>
      {
        // Repeated Refresh calls keep the existing instance and only re-raise the change
        // notification.
        if (myViewModel == null)
        {
          myViewModel = new ProjectChangingReasonTrackerTreeViewModel(myLifetime, myLocks, mySolution,
            myProjectChangingReasonStorage);
        }

        OnPropertyChanged(nameof(TreeViewModel));
      });
    }
  }
}
