// Stand-in for the language engine's panel of the assembly explorer of the newer tree (an engine, not rebuilt), which
// is its own control: its descriptor, with the actions and the locks it works under.
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.ExternalSources.AssemblyExplorer.Content.New
{
  public class AssemblyExplorerPanelNew2 : IAssemblyExplorerPanel
  {
    public AssemblyExplorerPanelNew2(Lifetime lifetime, AssemblyExplorerDescriptorNew descriptor, IActionManager actionManager, IShellLocks locks)
    {
      Descriptor = descriptor;
    }

    public IAssemblyExplorerDescriptor Descriptor { get; }
  }
}
