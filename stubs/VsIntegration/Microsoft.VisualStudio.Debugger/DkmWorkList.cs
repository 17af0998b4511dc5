// Stand-in for Visual Studio's debugger engine's list of work queued for a component; only named here.
namespace Microsoft.VisualStudio.Debugger
{
  public class DkmWorkList
  {
  }
}
