using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser
{
  /// <summary>
  /// The descriptor of a tree browser of the solution's code: an update it asks for is its own, which a descriptor may
  /// extend (e.g. to build its model again first), and it says which nodes are expanded when first shown.
  /// </summary>
  public abstract class TreeModelBrowserDescriptorPsi : TreeModelBrowserDescriptor
  {
    protected TreeModelBrowserDescriptorPsi(ISolution solution, IUIApplication environment, IActionManager actionManager)
      : base(solution, environment, actionManager)
    {
    }

    public new virtual void Update(UpdateKind updateKind) => base.Update(updateKind);

    public void RequestUpdate(UpdateKind updateKind) => Update(updateKind);

    public virtual bool ExpandNodeInitially(TreeModelNode modelNode) => false;
  }
}
