// Stand-in for Visual Studio's debugger engine's description of a debug event; only named here.
namespace Microsoft.VisualStudio.Debugger
{
  public class DkmEventDescriptor
  {
  }
}
