/*
 * Descriptor for the build progress tool window, found by type when the smart progress window is
 * shown.
 */
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DocumentModel;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  public class BuildProgressToolWindowDescriptor : ToolWindowDescriptor
  {
    public BuildProgressToolWindowDescriptor()
    {
    }
  }
}
