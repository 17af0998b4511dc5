/*
 * Text-search variant of GotoDeclaredElementAction: it supplies a GotoTextController for the popup
 * and the title used when the popup's results go to find results.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Features.Navigation.Features.FindResultsBrowser;
using JetBrains.MelbeTra.Features.Navigation.Features.GoToHierarchy;
using JetBrains.MelbeTra.Features.Navigation.Features.GoToText;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ActionExtensions;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  [ActionWithPsiContext(
    typeof (Strings), "GoToText_Text",
    Id = 355, Kind = CompilationContextKind.DeclaredElementAndOrFile)]
  public class GotoTextAction : GotoDeclaredElementAction
  {
    /// <summary>
    /// Builds the controller on a new model tied to the same lifetime and takes the popup context
    /// from the solution's components. Each IGotoControllerInitializer of the solution then adjusts
    /// the controller, in the order they are returned, before it is handed back.
    /// </summary>
    protected override GotoByNameController CreateController(Lifetime lifetime, ISolution solution,
      IShellLocks locks, IDataContext context)
    {
      var controller = GotoTextController.Create(lifetime, solution,
        LibrariesFlag.SolutionOnly, locks, new GotoByNameModel(lifetime),
        solution.GetComponent<IMainWindowPopupWindowContext>());
      foreach (var initializer in solution.GetComponents<IGotoControllerInitializer>())
        initializer.Initialize(context, controller);

      return controller;
    }

    /// <summary>
    /// The controller argument is ignored; only the filter text shapes the title.
    /// </summary>
    protected override string GetShowInFindResultsTitle(GotoByNameController controller, string filterString)
    {
      return GetShowInFindResultsTitle(filterString);
    }

    /// <summary>
    /// For filter "Foo" this yields Collecting files containing 'Foo'; a null filter gives empty
    /// quotes, because interpolation writes null as nothing.
    /// </summary>
    internal static string GetShowInFindResultsTitle(string filterString)
    {
      return $"Collecting files containing '{filterString}'";
    }
  }
}
