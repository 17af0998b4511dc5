// Stand-in for the product's descriptor of the file structure's tool window (an engine's window, not rebuilt).
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.MelbeTra.Features.Inspections.CodeStructure
{
  [ToolWindowDescriptor(ProductNeutralId = "FileStructure", Text = "File Structure")]
  public class CodeStructureToolWindowDescriptor : ToolWindowDescriptor
  {
  }
}
