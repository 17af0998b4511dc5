// Stand-in for the memory profiler's namespace of a type, by its parts.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public sealed class NamespaceName
  {
    public NamespaceName(string[] parts)
    {
      Parts = parts;
    }

    public string[] Parts { get; }
  }
}
