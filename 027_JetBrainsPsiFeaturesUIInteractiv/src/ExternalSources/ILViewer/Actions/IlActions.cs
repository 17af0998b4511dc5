/*
 * Declares the IL Code action, which navigates through NavigateToIlViewerContextNavigationProvider
 * and is appended to the Tools menu, and an action group appended to
 * ContextNavigateDecompiedGroup.
 */
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.ExternalSources.ILViewer;
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Psi.IL.Resources;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.ILViewer.Actions;

[ActionGroup(default(ActionGroupInsertStyles))]
public class InsertIntoNavigateToActionGroup : IAction,
  IInsertLast<ContextNavigateDecompiedGroup>
{
  /// <summary>
  /// The constructor takes the IL code action handler but keeps nothing, and the class has no other
  /// members.
  /// </summary>
  public InsertIntoNavigateToActionGroup(ViewIlCodeActionHandler viewIlCodeActionHandler)
  {
  }
}

[Action("ViewILCode", "IL Code", Id = 6109, Icon = typeof(PsiILThemedIcons.Il))]
public class ViewIlCodeActionHandler : ContextNavigationActionBase<NavigateToIlViewerContextNavigationProvider>, IInsertLast<ToolsMenu> { }
