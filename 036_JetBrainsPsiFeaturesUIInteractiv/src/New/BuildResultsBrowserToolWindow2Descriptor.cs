using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DocumentModel;
using JetBrains.IDE;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// Marker type used to look up the results tool window class.
  /// </summary>
  public class BuildResultsBrowserToolWindow2Descriptor : ToolWindowDescriptor
  {
    public BuildResultsBrowserToolWindow2Descriptor()
    {
    }
  }
}
