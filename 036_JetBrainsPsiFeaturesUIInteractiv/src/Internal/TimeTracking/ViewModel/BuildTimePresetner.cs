/*
 * Tells the tree how to show build-time nodes by registering a handler for ProjectBuildInfo items
 * that writes the project name and then its build time.
 */
#region

using JetBrains.Application.I18n;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel
{
  internal class BuildTimePresetner : StructuredPresenter<TreeModelNode, IPresentableItem>
  {

    public BuildTimePresetner()
    {
      Present<ProjectBuildInfo>(Present);
    }

    private void Present(ProjectBuildInfo value, IPresentableItem item, TreeModelNode structureelement, PresentationState state)
    {
      // Marked non-localizable because the text is only a name and a TimeSpan, e.g. "Core
      // 00:00:12.5000000".
      item.RichText = string.Format("{0} {1}", value.Project.Name, value.BuildTime).NON_LOCALIZABLE();

    }

  }
}
