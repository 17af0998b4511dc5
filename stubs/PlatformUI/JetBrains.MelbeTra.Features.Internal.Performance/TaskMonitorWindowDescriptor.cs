// Stand-in for the product's descriptor of the internal task monitor's tool window (an engine's window, not rebuilt).
using JetBrains.Application;
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.MelbeTra.Features.Internal.Performance
{
  [ToolWindowDescriptor(ProductNeutralId = "TaskMonitor", Text = "Task Monitor")]
  public class TaskMonitorWindowDescriptor : ToolWindowDescriptor
  {
  }
}
