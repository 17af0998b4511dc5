/*
 * Declares a solution-level RPC contract, limited to the project-model zone, that asks for a text
 * presentation of a project-model element found through a search descriptor.
 */
using System.Threading.Tasks;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.Diagnostics
{
  [RdRpc]
  [BackendSolutionComponentInterface]
  [ZoneMarker(typeof(IProjectModelZone))]
  public interface IVisualStudioToBackendDiagnosticsActionsInterop
  {
    Task<string> TryGetProjectModelElementPresentationAsync(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor);
  }
}
