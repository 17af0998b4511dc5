/*
 * Supplies the controller that lists the members of one source file, searching solution code only
 * and titled from resources. The base class picks the file and the popup context and passes them
 * in.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Features.Navigation.Features.Goto.GoToMember;
using JetBrains.MelbeTra.Psi;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto
{
  /// <summary>
  /// Lists the members of the file in the editor (or the project file selected), in solution code only.
  /// </summary>
  [Action(typeof(Strings), "GotoFileMemberAction_Text", Id = 45)]
  public class GotoFileMemberAction : GotoFileMemberActionBase
  {
    protected override GotoByNameController CreateController(Lifetime lt, IPsiSourceFile psiSourceFile,
      IMainWindowPopupWindowContext mainWindowContext, IDataContext context)
    {
      // The solution comes from the source file itself, not from the data context.
      var controller = new GotoFileMemberController(lt, psiSourceFile.GetSolution(), LibrariesFlag.SolutionOnly, mainWindowContext, psiSourceFile);
      // The caption is set after construction; per Strings, it is null if the resources lack this
      // key.
      controller.Model.CaptionText.Value = Strings.GotoFileMemberAction_CaptionText;
      return controller;
    }
  }
}
