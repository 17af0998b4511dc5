/*
 * Declares an RPC contract, marked as a backend shell component interface, that fetches every
 * action definition asynchronously under a given lifetime.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Actions
{
  [RdRpc]
  [BackendShellComponentInterface]
  public interface IVisualStudioToBackendActionDefsInterop
  {
    Task<IEnumerable<IVsActionDefWithIdDescriptor>> GetAllActionDefsAsync(Lifetime lifetime);
  }
}
