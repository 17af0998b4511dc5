// Stand-in for the navigation engine's action that opens a go-to popup of declared elements (an engine, not rebuilt):
// the popup's controller comes from the subclass, for a lifetime that ends with the solution or when the popup closes;
// the popup is shown over the active window, and its items go to the find results under the subclass's title.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Navigation.Features.FindResultsBrowser;
using JetBrains.MelbeTra.Features.Navigation.Features.GoToHierarchy;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.UI.Controls.GotoByName;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public abstract class GotoDeclaredElementAction : IExecutableAction
  {
    public virtual bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.CheckAllNotNull(ProjectModelDataConstants.SOLUTION);

    public virtual void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;
      var locks = context.GetComponent<IShellLocks>();
      var definition = Lifetime.Define(solution.GetSolutionLifetimes().UntilSolutionCloseLifetime, "GotoDeclaredElementAction");
      var controller = CreateController(definition.Lifetime, solution, locks, context);
      (controller as GotoSearchController)?.EnableShow(definition,
        new GotoToFindResultFactory(solution, null, GotoDeclaredElementsDescriptorFactory.Instance), true);
      new GotoByNameMenu(context.GetComponent<GotoByNameMenuComponent>(), definition, controller.Model,
        context.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow(), context.GetData(GotoByNameDataConstants.CurrentSearchText));
    }

    protected abstract GotoByNameController CreateController(Lifetime lifetime, ISolution solution, IShellLocks locks, IDataContext context);

    /// <summary>Makes the controller of the popup that opens next.</summary>
    protected virtual Func<Lifetime, GotoByNameController> GetCurrectContextControllerFactory(Lifetime lifetime, ISolution solution,
      IShellLocks locks, IDataContext context) =>
      lt => CreateController(lt, solution, locks, context);

    /// <summary>The title of the find results that show the popup's items for the filter.</summary>
    protected virtual string GetShowInFindResultsTitle(GotoByNameController controller, string filterString) =>
      $"Declarations matching '{filterString}'";
  }
}
