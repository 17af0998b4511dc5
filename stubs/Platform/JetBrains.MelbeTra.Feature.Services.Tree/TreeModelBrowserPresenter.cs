// Stand-in for the platform's presenter of a tree browser's nodes, with the presentation of project model elements:
// their names.
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class TreeModelBrowserPresenter : StructuredPresenter<TreeModelNode, IPresentableItem>
  {
    protected void PresentProjectItemEnvoy(ProjectModelElementEnvoy envoy, IPresentableItem item, TreeModelNode modelNode,
      PresentationState state) =>
      PresentProjectItem(envoy?.GetValidProjectElement(), item, modelNode, state);

    protected void PresentProjectItem(IProjectModelElement element, IPresentableItem item, TreeModelNode modelNode,
      PresentationState state) =>
      item.RichText = new RichText((element as IProjectItem)?.Name ?? string.Empty);
  }
}
