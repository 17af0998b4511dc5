// Stand-in for the features' descriptor of the inspection window (a tool window with tabs of results).
using JetBrains.Application;
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.PsiFeatures.UIInteractive.Core.InspectThis
{
  [ShellComponent]
  public class InspectionToolWindowDescriptor : ToolWindowDescriptor
  {
  }
}
