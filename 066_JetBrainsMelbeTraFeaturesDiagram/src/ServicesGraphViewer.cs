/*
 * Solution component that opens a diagram graph in a tool window: it asks the platform viewer for
 * a control built for the graph and bound to the given lifetime, then hands that control to the
 * hierarchy window registrar under the diagram name.
 */
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Inspections;
using JetBrains.MelbeTra.Resources;
using JetBrains.UI.Diagramming.API;
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Features.Diagramming
{
  [SolutionComponent]
  public class ServicesGraphViewer : ServicesGraphViewerDefault
  {
    private readonly IGraphViewer myPlatformViewer;
    private readonly HierarchyWindowRegistrar myHierarchyWindowRegistrar;

    public ServicesGraphViewer(IGraphViewer platformViewer, HierarchyWindowRegistrar hierarchyWindowRegistrar)
    {
      myPlatformViewer = platformViewer;
      myHierarchyWindowRegistrar = hierarchyWindowRegistrar;
    }

    public override void ShowDiagramInToolwindow(string name, IDiagramGraph graph, Lifetime lifetime)
    {
      var control = myPlatformViewer.GetDiagramControl(name, graph, lifetime);
      // The icon property is created on each call with a fixed name and icon id, and the close
      // callback does nothing.
      myHierarchyWindowRegistrar.Show(control, name, new Property<IconId>("MelbeTraDefaultDiagramViewer", JetBrains.MelbeTra.Resources.Resources.Icons.PsiFeaturesUnsortedThemedIcons.AnalyzeReferences.Id), () => { });
    }
  }
}
