/*
 * Solution-level viewer that shows a diagram graph in a tool window. The platform graph viewer
 * builds a control for the graph, and the hierarchy window registrar displays it.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Inspections;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming
{
  [SolutionComponent]
  [ZoneMarker(typeof (IUIInteractiveEnvZone))]
  public class ServicesGraphViewer : ServicesGraphViewerDefault
  {
    /// <summary>
    /// Both dependencies are injected once through the constructor and reused on every call.
    /// </summary>
    private readonly IGraphViewer myPlatformViewer;
    private readonly HierarchyWindowRegistrar myHierarchyWindowRegistrar;

    public ServicesGraphViewer(IGraphViewer platformViewer, HierarchyWindowRegistrar hierarchyWindowRegistrar)
    {
      myPlatformViewer = platformViewer;
      myHierarchyWindowRegistrar = hierarchyWindowRegistrar;
    }

    public override void ShowDiagramInToolwindow(string name, IDiagramGraph graph, Lifetime lifetime)
    {
      Control control = myPlatformViewer.GetDiagramControl(name, graph, lifetime);
      // Shown with the AnalyzeReferences icon and an empty callback, so nothing runs when that
      // callback is invoked.
      myHierarchyWindowRegistrar.Show(control, name, Resources.Resources.Icons.PsiFeaturesUnsortedThemedIcons.AnalyzeReferences.Id, () => {});
    }
  }
}
