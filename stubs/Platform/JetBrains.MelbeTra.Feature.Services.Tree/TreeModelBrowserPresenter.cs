// Stand-in for the platform's presenter of a tree browser's nodes, with the presentation of project model elements
// (their names), of declared elements' handles that no handler takes, adorners told after each value, and the styles of
// nodes' texts.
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

    public bool PostfixTypeQualification { get; set; }

    public bool PostfixMemberQualification { get; set; }

    public bool DrawElementExtensions { get; set; }

    /// <summary>Told after each value is presented, to adorn the item.</summary>
    public event PresentationCallback<TreeModelNode, IPresentableItem> PresentAdorements;

    /// <summary>Presents the value by the handler of its type; a declared element's handle that none takes by its name
    /// (after its container's, or followed by it where postfixed, when the handle asks to be qualified) and its icon.
    /// Then the adorners adorn the item.</summary>
    public new void UpdateItem(object value, TreeModelNode node, IPresentableItem item, PresentationState state)
    {
      if (!PresentObject(value, item, node, state) && value is IDeclaredElementEnvoy envoy && envoy.GetValidDeclaredElement() is { } element)
      {
        var text = element.ShortName;
        var container = (element as ITypeMember)?.ContainingType;
        if (envoy is PresentableDeclaredElementEnvoy { Qualify: true } && container != null)
          text = PostfixMemberQualification ? text + " in " + container.ShortName : container.ShortName + "." + text;
        item.RichText = new RichText(text);
        item.Images.Add(new JetBrains.UI.Icons.IconId(element is ITypeElement ? nameof(ITypeElement) : nameof(IDeclaredElement)));
      }
      PresentAdorements?.Invoke(value, item, node, state);
    }

    protected void PresentProjectItemEnvoy(ProjectModelElementEnvoy envoy, IPresentableItem item, TreeModelNode modelNode,
      PresentationState state) =>
      PresentProjectItem(envoy?.GetValidProjectElement(), item, modelNode, state);

    protected void PresentProjectItem(IProjectModelElement element, IPresentableItem item, TreeModelNode modelNode,
      PresentationState state) =>
      item.RichText = new RichText((element as IProjectItem)?.Name ?? string.Empty);
  }
}
