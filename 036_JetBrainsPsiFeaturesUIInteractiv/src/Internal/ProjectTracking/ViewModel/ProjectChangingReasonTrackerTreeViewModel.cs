/*
 * Holds the data for the project-change reason tree. It owns a cleanable tree model and the
 * descriptor that displays it. It fills the model from the reason storage once on construction and
 * again whenever the descriptor requests a refresh. It ends the descriptor's lifetime when its own
 * lifetime ends. Locks is exposed for the view, which uses its reentrancy guard when building the
 * panel.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.TreeListView;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using System.Linq;


namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel
{
  public class ProjectChangingReasonTrackerTreeViewModel : ObservableAutomation
  {
    private readonly Lifetime myLifetime;
    private readonly ISolution mySolution;
    private readonly IProjectChangingReasonStorage myProjectChangingReasonStorage;
    private ProjectsChangingTrackerDescriptor myDescriptor;
    private readonly TreeSimpleCleanableModel myTreeModel;

    public ProjectChangingReasonTrackerTreeViewModel(Lifetime lifetime, IShellLocks locks, ISolution solution,
      IProjectChangingReasonStorage projectChangingReasonStorage)
    {
      myLifetime = lifetime;
      mySolution = solution;
      myProjectChangingReasonStorage = projectChangingReasonStorage;
      Locks = locks;

      myTreeModel = new TreeSimpleCleanableModel();
      myDescriptor = new ProjectsChangingTrackerDescriptor(myLifetime, mySolution, myTreeModel);

      // Terminates the descriptor's own lifetime definition together with this view model.
      myLifetime.AddAction(
        () =>
        {
          myDescriptor.LifetimeDefinition.Terminate();
        });

      myDescriptor.RefreshRequested.Advise(lifetime, Calculate);
      // Initial fill; later fills come only through RefreshRequested.
      Calculate();
    }

    public ProjectsChangingTrackerDescriptor Descriptor => myDescriptor;

    public IShellLocks Locks { get; }

    public void Calculate()
    {
      // The model is rebuilt from scratch on each call rather than updated in place.
      myTreeModel.Clean();
      var data = myProjectChangingReasonStorage.GetCurrentReasons();
      // Infos for projects B, A, A become root A with two children and root B with one child,
      // since groups are sorted by project name.
      var grouping = data.ProjectsInfo.GroupBy(x => x.ProjectInfo.Project).OrderBy(x => x.Key.Name);
      foreach (var projectChangingInfos in grouping)
      {
        myTreeModel.Insert(null, projectChangingInfos.Key);
        foreach (var projectChangingInfo in projectChangingInfos)
          myTreeModel.Insert(projectChangingInfos.Key, projectChangingInfo);
      }

      // Asks the descriptor to refresh the presentation after the model has been rebuilt.
      myDescriptor.Update(UpdateKind.Presentation);
    }
  }
}
