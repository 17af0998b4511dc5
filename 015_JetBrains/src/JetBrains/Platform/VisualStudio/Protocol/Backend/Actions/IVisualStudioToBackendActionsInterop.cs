/*
 * Declares an RPC contract, limited to the Rider model zone, with three asynchronous action calls:
 * asking whether an action should fall back, evaluating an update request, and executing an action
 * with a data context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Actions;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;
using JetBrains.Rider.Model;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Actions
{
  [RdRpc]
  [BackendShellComponentInterface]
  [ZoneMarker(typeof(IRiderModelZone))]
  public interface IVisualStudioToBackendActionsInterop
  {
    [NotNull] Task<bool> ShouldFallBack(string actionId, List<RdDataConstant> dataContext);
    [NotNull] Task<EvaluatedActionDescriptor> EvaluateAsync(ActionUpdateRequest request);
    /// <summary>
    /// Unlike the other two calls, execution also takes a lifetime and returns an execute request
    /// instead of a plain result.
    /// </summary>
    [NotNull] Task<ActionExecuteRequest> ExecuteAsync(Lifetime lifetime, string actionId, List<RdDataConstant> dataContext);
  }
}
