// Stand-in for the product's feature services' viewer that shows a graph as a diagram in a tool window.
using JetBrains.Lifetimes;
using JetBrains.UI.Diagramming.API;

namespace JetBrains.MelbeTra.Feature.Services.Diagrams
{
  public interface IServicesGraphViewer
  {
    void ShowDiagramInToolwindow(string name, IDiagramGraph graph, Lifetime lifetime);
  }
}
