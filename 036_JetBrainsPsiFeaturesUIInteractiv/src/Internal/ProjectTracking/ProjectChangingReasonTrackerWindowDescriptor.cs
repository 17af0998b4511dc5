/*
 * Descriptor type that identifies the project changes tracker tool window.
 */
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking
{
  public class ProjectChangingReasonTrackerWindowDescriptor : ToolWindowDescriptor
  {
  }
}
