// Stand-in for the memory profiler's parts of a type name that a render format styles.
namespace JetBrains.dotMemory.Model.Interface.Rendering
{
  public enum FormatTarget
  {
    Namespace,
    Includes,
    Return
  }
}
