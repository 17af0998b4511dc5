/*
 * A concrete graph wrapper with no members of its own. It forwards the graph, lifetime, action bar
 * manager, UI application and color theme manager unchanged to JalsaTroGraphWrapperBase.
 */
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.DataFlow;
using JetBrains.Diagramming.Wrapper;

namespace JetBrains.Diagramming.DefaultImpl
{
  public class AnyGraphWrapper : JalsaTroGraphWrapperBase
  {
    public AnyGraphWrapper(IDiagramGraph graph, Lifetime lifetime, IActionBarManager actionBarManager, IUIApplication uiApplication, IColorThemeManager colorThemeManager) : base(graph, lifetime, actionBarManager, uiApplication, colorThemeManager)
    {
    }

  }
}
