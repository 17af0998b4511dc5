/*
 * A tool window descriptor for the breakpoints window; it adds nothing to the base
 * ToolWindowDescriptor.
 */
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Collections.Viewable;
using JetBrains.Platform.RdFramework.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints {
  public sealed class BreakpointsWindowDescriptor : ToolWindowDescriptor {
    public BreakpointsWindowDescriptor() {
    }
  }
}
