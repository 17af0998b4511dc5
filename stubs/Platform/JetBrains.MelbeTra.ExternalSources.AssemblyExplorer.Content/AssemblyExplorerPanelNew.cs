// Stand-in for the language engine's panel of the assembly explorer of the older tree (an engine, not rebuilt): its
// descriptor, with the action bar, the actions, the UI application and the changes it follows.
using JetBrains.Application.changes;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Content
{
  public class AssemblyExplorerPanelNew : IAssemblyExplorerPanel
  {
    public AssemblyExplorerPanelNew(Lifetime lifetime, AssemblyExplorerDescriptor descriptor, IActionBarManager actionBarManager,
      IActionManager actionManager, IUIApplication application, ChangeManager changeManager)
    {
      Descriptor = descriptor;
    }

    public IAssemblyExplorerDescriptor Descriptor { get; }
  }
}
