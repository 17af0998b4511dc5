// Stand-in for the memory profiler's type as the metadata describes it: a runtime type or a declared one.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IEitherType
  {
    /// <summary>The name with its namespace, and with its generic arguments in angle brackets.</summary>
    string FullName { get; }
  }
}
