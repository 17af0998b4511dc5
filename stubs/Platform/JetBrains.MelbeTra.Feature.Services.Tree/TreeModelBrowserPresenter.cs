// Stand-in for the platform's presenter of a tree browser's nodes, with the presentation of project model elements
// (their names) and the styles of nodes' texts.
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class TreeModelBrowserPresenter : StructuredPresenter<TreeModelNode, IPresentableItem>
  {
    /// <summary>The style of a node's text where nothing stands out.</summary>
    public static readonly TextStyle DefaultTextStyle = TextStyle.Default;

    /// <summary>The style of a type member's name: after its containing type's full name.</summary>
    public static readonly DeclaredElementPresenterStyle TypeMemberStyleWithFqContainer = new DeclaredElementPresenterStyle(NameStyle.FULL);

    /// <summary>The style of a node's text that stands out.</summary>
    public static readonly TextStyle BoldTextStyle = new TextStyle(JetFontStyles.Bold);

    protected void PresentProjectItemEnvoy(ProjectModelElementEnvoy envoy, IPresentableItem item, TreeModelNode modelNode,
      PresentationState state) =>
      PresentProjectItem(envoy?.GetValidProjectElement(), item, modelNode, state);

    protected void PresentProjectItem(IProjectModelElement element, IPresentableItem item, TreeModelNode modelNode,
      PresentationState state) =>
      item.RichText = new RichText((element as IProjectItem)?.Name ?? string.Empty);
  }
}
