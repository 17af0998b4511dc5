// Stand-in for the product's kinds of a breakpoint's place, numbered as Visual Studio's automation model numbers them.
namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public enum VsBreakpointLocationType
  {
    None = 0,
    Function = 1,
    File = 2,
    Data = 3,
    Address = 4
  }
}
