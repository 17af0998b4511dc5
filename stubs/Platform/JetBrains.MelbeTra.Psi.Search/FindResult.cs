// Stand-in for the language engine's result of a search (an engine, not rebuilt): what a search found, handed to its
// consumer.
namespace JetBrains.MelbeTra.Psi.Search
{
  public abstract class FindResult
  {
  }
}
