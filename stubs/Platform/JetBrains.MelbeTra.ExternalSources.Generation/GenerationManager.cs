// Stand-in for the language engine's manager of the generation of sources for compiled code (an engine, not rebuilt):
// the state of the generation that the pane shows.
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.ExternalSources.Generation
{
  public class GenerationManager
  {
    /// <summary>What is being generated now; empty when nothing is.</summary>
    public IProperty<string> Status { get; } = new Property<string>("GenerationManager.Status", string.Empty);
  }
}
