/*
 * Go-to-file action: it reuses the declared-element search's flow and supplies only the
 * controller. That controller is a file search restricted to solution code, and each initializer
 * registered on the solution then adjusts it from the data context before the controller is
 * returned.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Psi.ActionExtensions;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  /// <summary>
  /// Searches the solution's files by name; the controller's initializers set it up from the context, as for the other
  /// searches of the solution.
  /// </summary>
  [ActionWithPsiContext(typeof(Strings), "GoToFile_Text", Id = 44, Kind = CompilationContextKind.DeclaredElementAndOrFile)]
  public class GotoFileAction : GotoDeclaredElementAction
  {
    protected override GotoByNameController CreateController(Lifetime lifetime, ISolution solution, IShellLocks locks, IDataContext context)
    {
      // LibrariesFlag.SolutionOnly keeps library files out of the results.
      var controller = GotoFileController.Create(lifetime, solution, LibrariesFlag.SolutionOnly, locks,
        solution.GetComponent<IMainWindowPopupWindowContext>());
      // Every initializer gets the same controller and context, so their adjustments are already
      // in place when the base class receives the controller.
      foreach (var initializer in solution.GetComponents<IGotoControllerInitializer>())
        initializer.Initialize(context, controller);
      return controller;
    }
  }
}
