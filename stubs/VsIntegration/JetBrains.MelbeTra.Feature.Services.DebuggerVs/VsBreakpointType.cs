// Stand-in for the product's kinds of Visual Studio's breakpoints, numbered as Visual Studio's automation model numbers
// them: asked for, or bound to code.
namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public enum VsBreakpointType
  {
    Pending = 1,
    Bound = 2
  }
}
