// Stand-in for the language engine's descriptor of the type browser's tree (an engine, not rebuilt): the solution's
// types as the engine lists them (none are listed by the stand-in), built anew on refresh.
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi.ObjectBrowser
{
  public class TypeBrowserDescriptor : TreeModelBrowserDescriptor
  {
    private TreeSimpleModel myModel = new TreeSimpleModel();

    public TypeBrowserDescriptor(ISolution solution)
      : base(solution, solution.TryGetComponent<IUIApplication>(), solution.TryGetComponent<IActionManager>())
    {
    }

    public override TreeModel Model => myModel;

    /// <summary>Builds the tree anew and tells the views to show it.</summary>
    public void Refresh()
    {
      myModel = new TreeSimpleModel();
      Update(UpdateKind.FullUpdate);
    }
  }
}
