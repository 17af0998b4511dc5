/*
 * Exposes one parameterless asynchronous dump operation for the selected hierarchy; the returned
 * Task completes with no value.
 */
using System.Threading.Tasks;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IBackendToVisualStudioDumpSelectedHierarchyInterop
  {
    Task DumpSelectedHierarchyAsync();
  }
}
