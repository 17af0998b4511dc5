// Stand-in for the product's description of the tool window of hierarchies (a window of the IDE's host, not rebuilt):
// one instance a hierarchy shown.
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.MelbeTra.Features.Inspections
{
  public class HierarchyToolWindowDescriptor : ToolWindowDescriptor
  {
  }
}
