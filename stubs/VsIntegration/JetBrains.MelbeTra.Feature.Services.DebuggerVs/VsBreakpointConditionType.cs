// Stand-in for the product's kinds of a breakpoint's condition, numbered as Visual Studio's automation model numbers
// them: stop when it is true, or when its value changed.
namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public enum VsBreakpointConditionType
  {
    WhenTrue = 1,
    WhenChanged = 2
  }
}
