// Stand-in for the memory profiler's module of a type, by its name.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public sealed class ModuleName
  {
    public ModuleName(string name)
    {
      Name = name;
    }

    public string Name { get; }
  }
}
