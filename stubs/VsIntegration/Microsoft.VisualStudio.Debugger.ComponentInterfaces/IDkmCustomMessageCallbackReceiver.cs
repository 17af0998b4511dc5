// Stand-in for Visual Studio's debugger engine's component that receives the custom messages sent higher; it returns
// its reply.
namespace Microsoft.VisualStudio.Debugger.ComponentInterfaces
{
  public interface IDkmCustomMessageCallbackReceiver
  {
    DkmCustomMessage SendHigher(DkmCustomMessage customMessage);
  }
}
