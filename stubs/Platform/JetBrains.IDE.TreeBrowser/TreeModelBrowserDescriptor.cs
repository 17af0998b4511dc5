// Stand-in for the platform's descriptor of a tree browser that has its action manager at hand.
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.ProjectModel;

namespace JetBrains.IDE.TreeBrowser
{
  public abstract class TreeModelBrowserDescriptor : TreeModelBrowserDescriptorBase
  {
    protected readonly IActionManager myActionManager;

    protected TreeModelBrowserDescriptor(ISolution solution, IUIApplication environment, IActionManager actionManager) : base(solution)
    {
      Environment = environment;
      myActionManager = actionManager;
      Title = new JetBrains.DataFlow.Property<string>(myLifetime, "TreeModelBrowserDescriptor.Title");
      Image = new JetBrains.DataFlow.Property<JetBrains.UI.Icons.IconId>(myLifetime, "TreeModelBrowserDescriptor.Image");
    }

    /// <summary>The title of the browser's window.</summary>
    public JetBrains.DataFlow.IProperty<string> Title { get; }

    /// <summary>The icon of the browser's window.</summary>
    public JetBrains.DataFlow.IProperty<JetBrains.UI.Icons.IconId> Image { get; }

    public IUIApplication Environment { get; }
  }
}
