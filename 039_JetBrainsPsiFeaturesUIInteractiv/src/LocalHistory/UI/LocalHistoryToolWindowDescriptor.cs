/*
 * Registers a multi-instance tool window titled "Local History" that uses the quick-search icon
 * and whose visibility is remembered per solution; the constructor only passes the host and
 * branding to the base descriptor.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  [ToolWindowDescriptor(
    ProductNeutralId = "LocalHistoryToolWindowDescriptor",
    Text = "Local History",
    Type = ToolWindowType.MultiInstance,
    VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Solution,
    Icon = typeof(CommonThemedIcons.QuickSearch))]
  public class LocalHistoryToolWindowDescriptor : ToolWindowDescriptor
  {
    public LocalHistoryToolWindowDescriptor(IApplicationHost host, IWindowBranding branding)
      : base(host, branding)
    {
    }
  }
}
