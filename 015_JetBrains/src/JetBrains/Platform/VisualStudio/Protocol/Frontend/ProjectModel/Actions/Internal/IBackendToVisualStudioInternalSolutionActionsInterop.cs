/*
 * Groups diagnostic dumps over project and solution state into one RPC contract. Every member
 * returns a Task with no value, and only DumpReferencesGivenByVs, DumpMsbuildProject and
 * ForceUpdateProjectReferences take a project, given as a search descriptor.
 */
using System.Threading.Tasks;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.Actions.Internal
{
  [RdRpc]
  [FrontendSolutionComponentInterface]
  public interface IBackendToVisualStudioInternalSolutionActionsInterop
  {
    Task DumpReferencesGivenByVs(IProjectSearchDescriptor project);
    Task DumpMsbuildProject(IProjectSearchDescriptor project);
    Task DumpMsbuildRunnerState();
    Task DumpVsHierarchyMapping();
    Task DumpIWorkspace();
    Task DumpCpsData();
    Task DumpCppProjectVCConfiguration2();
    Task DumpCppProjectContexts();
    Task ForceUpdateProjectReferences(IProjectSearchDescriptor project);
  }
}
