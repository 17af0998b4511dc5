// Stand-in for the product's descriptor of the IL viewer's tool window (an engine's window, not rebuilt).
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.MelbeTra.ExternalSources.ILViewer
{
  [ToolWindowDescriptor(ProductNeutralId = "IlViewer", Text = "IL Viewer")]
  public class IlViewerToolWindowDescriptor : ToolWindowDescriptor
  {
  }
}
