// Stand-in for Visual Studio's internal sink of breakpoint events (interop not served).
namespace Microsoft.VisualStudio.Debugger.Interop.Internal
{
  public interface IBreakpointEvents
  {
    /// <summary>The breakpoints changed; an HRESULT back.</summary>
    int Changed();
  }
}
