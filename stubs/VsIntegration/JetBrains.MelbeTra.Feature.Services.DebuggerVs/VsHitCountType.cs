// Stand-in for the product's kinds of a breakpoint's hit count, numbered as Visual Studio's automation model numbers
// them.
namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public enum VsHitCountType
  {
    None = 1,
    Equal = 2,
    GreaterOrEqual = 3,
    Multiple = 4
  }
}
