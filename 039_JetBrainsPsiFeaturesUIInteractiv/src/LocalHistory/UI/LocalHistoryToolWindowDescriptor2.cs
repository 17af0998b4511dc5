/*
 * Registers a second multi-instance "Local History" tool window under its own id, also with the
 * quick-search icon and per-solution visibility; the constructor only passes the host and branding
 * to the base descriptor.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  [ToolWindowDescriptor(
    ProductNeutralId = "LocalHistoryToolWindowDescriptor2",
    Text = "Local History",
    Type = ToolWindowType.MultiInstance,
    VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Solution,
    Icon = typeof(CommonThemedIcons.QuickSearch))]
  public class LocalHistoryToolWindowDescriptor2 : ToolWindowDescriptor
  {
    public LocalHistoryToolWindowDescriptor2(IApplicationHost host, IWindowBranding branding)
      : base(host, branding)
    {
    }
  }
}
