/*
 * Declares the tool window descriptor for the call-stack window.
 */
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public sealed class CallStackWindowDescriptor : ToolWindowDescriptor
  {
    public CallStackWindowDescriptor()
    {
    }
  }
}
