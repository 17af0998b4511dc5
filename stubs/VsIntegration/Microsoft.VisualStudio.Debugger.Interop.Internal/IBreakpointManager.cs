// Stand-in for Visual Studio's internal breakpoint manager (interop not served): it tells the advised sinks of changes.
namespace Microsoft.VisualStudio.Debugger.Interop.Internal
{
  public interface IBreakpointManager
  {
    void AdviseEvents(IBreakpointEvents events);
    void UnadviseEvents(IBreakpointEvents events);
  }
}
