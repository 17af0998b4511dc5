// Stand-in for the product's descriptor of the internal quick start page's tool window (an engine's window, not rebuilt;
// the pages it ships are not in the repository).
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.MelbeTra.Features.Internal.QuickStart
{
  [ToolWindowDescriptor(ProductNeutralId = "QuickStart", Text = "Quick Start")]
  public class QuickStartManagerToolWindowDescriptor : ToolWindowDescriptor
  {
  }
}
