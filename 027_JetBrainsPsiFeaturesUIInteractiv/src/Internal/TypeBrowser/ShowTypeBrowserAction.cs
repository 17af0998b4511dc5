/*
 * Menu action that opens the Type Browser tool window; all its behavior comes from the generic
 * base, keyed by the window's descriptor type.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.IDE.Internal;
using JetBrains.MelbeTra.Features.Internal.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.TypeBrowser
{
  /// <summary>
  /// Marked internal, so it appears only in internal builds.
  /// </summary>
  [Action("Type Browser", Id = 492), InternalAction]
  public class ShowTypeBrowserAction : ActivateToolWindowActionHandler<TypeBrowserToolWindowDescriptor>, IExecutableAction
  {
  }
}
