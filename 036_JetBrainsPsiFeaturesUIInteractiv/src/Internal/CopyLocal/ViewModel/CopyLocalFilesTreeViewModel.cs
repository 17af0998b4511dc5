/*
 * Automation record wrapping the tree descriptor that CopyLocalFilesTreeView renders.
 */
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  public sealed record CopyLocalFilesTreeViewModel(CopyLocalFilesTreeDescriptor Descriptor) : AAutomationRecord;
}
