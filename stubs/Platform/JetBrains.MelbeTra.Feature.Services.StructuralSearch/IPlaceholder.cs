// Stand-in for the structural search engine's placeholder of a pattern (an engine, not rebuilt): its name.
namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public interface IPlaceholder
  {
    string Name { get; }
  }
}
