// Stand-in for the product's description of one of Visual Studio's breakpoints: its file and place (lines and columns
// from 0), kind, condition, state and tag; whether it still stands.
using JetBrains.DocumentModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.DebuggerVs
{
  public interface IVsBreakpointDescriptor
  {
    bool IsValid { get; set; }
    DocumentCoords DocCoords { get; }
    VirtualFileSystemPath Location { get; }
    VsBreakpointType Type { get; }
    string Condition { get; }
    bool Enabled { get; }
    bool BreakWhenHit { get; }
    string Tag { get; }
  }
}
