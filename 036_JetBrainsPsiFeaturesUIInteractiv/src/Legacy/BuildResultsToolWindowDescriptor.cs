/*
 * Tool window descriptor type for build results, with no members of its own.
 */
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  public class BuildResultsToolWindowDescriptor : ToolWindowDescriptor
  {
  }
}
