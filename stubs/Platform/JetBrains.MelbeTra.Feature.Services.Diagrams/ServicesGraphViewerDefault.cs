// Stand-in for the product's feature services' default viewer of graphs, which the diagram features override: it shows
// no diagram.
using JetBrains.Lifetimes;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Feature.Services.Diagrams
{
  public class ServicesGraphViewerDefault : IServicesGraphViewer
  {
    public virtual void ShowDiagramInToolwindow(string name, IDiagramGraph graph, Lifetime lifetime)
    {
    }
  }
}
