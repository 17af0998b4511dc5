/*
 * Declares an RPC contract that requests a named alter with the runnable to commit, returning a
 * task to await.
 */
using System.Threading.Tasks;
using JetBrains.Application.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Alter
{
  [RdRpc]
  [BackendShellComponentInterface]
  public interface IBackendAlter
  {
    Task Request(string alterName, IAlterRunnable commit);
  }
}
