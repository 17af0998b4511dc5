/*
 * Declares a single parameterless, synchronous Pump call that returns nothing.
 */
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests
{
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IFrontendAlter
  {
    void Pump();
  }
}
