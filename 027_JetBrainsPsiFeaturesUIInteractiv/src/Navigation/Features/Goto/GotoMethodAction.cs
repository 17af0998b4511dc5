/*
 * Go-to-method action that plugs a method search scoped to one source file into the shared
 * file-member flow of GotoFileMemberActionBase.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Features.Navigation.Features.Goto.GoToMember;
using JetBrains.MelbeTra.Psi;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  [Action(typeof(Strings), "GotoMethodAction_Text")]
  public class GotoMethodAction : GotoFileMemberActionBase
  {
    protected override JetBrains.Application.UI.Controls.GotoByName.GotoByNameController CreateController(Lifetime lt, IPsiSourceFile psiSourceFile,
      IMainWindowPopupWindowContext mainWindowContext, IDataContext context)
    {
      // The items provider and the controller both live on lt, so they end together with the popup
      // or the solution.
      var aggregator = new GotoMethodItemsProvider(lt, psiSourceFile.GetSolution(), psiSourceFile, false);
      var controller = new GotoMethodController(lt, psiSourceFile.GetSolution(), LibrariesFlag.SolutionOnly, mainWindowContext, aggregator);
      // The caption is set after construction, on the same model the base class hands to the menu.
      controller.Model.CaptionText.Value = Strings.GotoMethodAction_CreateController_CaptionText;
      return controller;
    }
  }
}
