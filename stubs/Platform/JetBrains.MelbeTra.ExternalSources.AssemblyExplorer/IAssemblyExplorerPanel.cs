// Stand-in for the language engine's panel of an assembly explorer (an engine, not rebuilt): the descriptor it shows.
namespace JetBrains.MelbeTra.ExternalSources.AssemblyExplorer
{
  public interface IAssemblyExplorerPanel
  {
    IAssemblyExplorerDescriptor Descriptor { get; }
  }
}
