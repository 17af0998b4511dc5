// Stand-in for the platform diagramming API's viewer of a graph: the control that shows it as a diagram.
using System.Windows.Controls;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Diagramming.API
{
  public interface IGraphViewer
  {
    Control GetDiagramControl(string name, IDiagramGraph graph, Lifetime lifetime);
  }
}
