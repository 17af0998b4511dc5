// Stand-in for the language engine's assembly explorer (an engine, not rebuilt): its descriptor, its panel and the
// control that shows the panel.
namespace JetBrains.MelbeTra.ExternalSources.AssemblyExplorer
{
  public class AssemblyExplorer
  {
    public AssemblyExplorer(IAssemblyExplorerDescriptor descriptor, IAssemblyExplorerPanel panel, object control)
    {
      Descriptor = descriptor;
      Panel = panel;
      Control = control;
    }

    public IAssemblyExplorerDescriptor Descriptor { get; }

    public IAssemblyExplorerPanel Panel { get; }

    public object Control { get; }
  }
}
