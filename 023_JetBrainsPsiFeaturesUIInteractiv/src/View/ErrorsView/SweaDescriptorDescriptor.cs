/*
 * Declares two tool window descriptor types, one sealed and one open to subclassing, whose empty
 * constructors add nothing beyond the ToolWindowDescriptor base.
 */
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView
{
    public sealed class ErrorsViewToolWindowDescriptor : ToolWindowDescriptor
    {
        public ErrorsViewToolWindowDescriptor()
        {
        }
    }

    public class ErrorsViewToolWindowOldDescriptor : ToolWindowDescriptor
    {
        public ErrorsViewToolWindowOldDescriptor()
        {
        }
    }
}
