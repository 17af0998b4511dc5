// Stand-in for the memory profiler's ways to write generic arguments in a type name: by their number ("`1"), or in
// angle brackets.
namespace JetBrains.dotMemory.Model.Interface.Rendering
{
  public enum TextStyleType
  {
    Plain,
    Number,
    Angled
  }
}
