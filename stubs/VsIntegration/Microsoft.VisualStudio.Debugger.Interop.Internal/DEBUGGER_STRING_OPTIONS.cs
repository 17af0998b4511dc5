// Stand-in for Visual Studio's internal ids of the debugger's text options (interop not served); only passed through.
namespace Microsoft.VisualStudio.Debugger.Interop.Internal
{
  public enum DEBUGGER_STRING_OPTIONS
  {
  }
}
