// Stand-in for the structural search engine's base of a placeholder of a pattern (an engine, not rebuilt): its name.
namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public abstract class Placeholder : IPlaceholder
  {
    protected Placeholder(string name)
    {
      Name = name;
    }

    public string Name { get; set; }
  }
}
