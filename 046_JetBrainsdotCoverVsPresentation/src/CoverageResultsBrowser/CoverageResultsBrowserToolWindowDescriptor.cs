/*
 * Registers the coverage results browser as a tabbed tool window whose visibility is kept with the
 * window layout; the class adds no behaviour of its own.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using static JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons;
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.dotCover.Vs.Presentation.CoverageResultsBrowser
{
  [ToolWindowDescriptor(
    ProductNeutralId = "CoverageResultsBrowser",
    Text = "Coverage Results Browser",
    VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Layout,
    Type = ToolWindowType.Tab,
    Icon = typeof(DotCoverExecute))]
  public class CoverageResultsBrowserToolWindowDescriptor : ToolWindowDescriptor
  {
    /// <summary>
    /// Only forwards the host and branding services to the base descriptor; all settings come from
    /// the attribute above.
    /// </summary>
    public CoverageResultsBrowserToolWindowDescriptor(IApplicationHost applicationHost, IWindowBranding windowBranding)
      : base(applicationHost, windowBranding)
    {
    }
  }
}
