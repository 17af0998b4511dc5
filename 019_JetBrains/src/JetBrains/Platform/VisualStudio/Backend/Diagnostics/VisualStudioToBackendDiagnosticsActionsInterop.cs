/*
 * Answers a diagnostics request from the Visual Studio side over the rd protocol. Given a search
 * descriptor, it finds the matching project-model elements and returns their text form, or null
 * when there is none. The lookup runs under the shell read lock, tied to the component lifetime,
 * and the caller receives the result as a task.
 */
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.Platform.VisualStudio.Backend.SinceVs15;
using JetBrains.Platform.VisualStudio.Protocol.Backend.Diagnostics;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.Rd.Reflection;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Diagnostics
{
  [RdExt]
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  class VisualStudioToBackendDiagnosticsActionsInterop : RdExtReflectionBindableBase, IVisualStudioToBackendDiagnosticsActionsInterop
  {
    readonly Lifetime myLifetime;
    readonly IShellLocks myShellLocks;
    readonly IProjectModelDescriptorBuilderFromDisk myDescriptorBuilderFromDisk;
    readonly IBackendProjectModelLocator myBackendProjectModelLocator;
    
    public VisualStudioToBackendDiagnosticsActionsInterop(Lifetime lifetime, RdShell rd, IShellLocks shellLocks,
      IProjectModelDescriptorBuilderFromDisk descriptorBuilderFromDisk, IBackendProjectModelLocator backendProjectModelLocator,
      CppIntelliSenseInfoProvider cppIntelliSenseInfoProvider)
    {
      // The extension is bound to the rd shell for the component lifetime before any fields are
      // assigned.
      rd.InitBind(this, lifetime);
      myLifetime = lifetime;
      myShellLocks = shellLocks;
      myDescriptorBuilderFromDisk = descriptorBuilderFromDisk;
      myBackendProjectModelLocator = backendProjectModelLocator;
    }

    public Task<string> TryGetProjectModelElementPresentationAsync(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor)
    {
      // The lambda runs under a read lock, either at once or later from the queue, so the project
      // model is read consistently. The task carries the lambda's string.
      return myShellLocks.ExecuteOrQueueReadLockAsync(myLifetime, "TryGetProjectModelElementPresentation",
        () =>
        {
          var searchResult = myBackendProjectModelLocator.TryFindProjectModelElements(projectModelElementSearchDescriptor);
          // No match gives a null string, not an empty one.
          if (searchResult.IsEmpty())
            return null;
          
          // One element gives its plain ToString. Several elements are joined as a bracketed list,
          // so elements A and B give "[A, B]".
          if (searchResult.Count == 1)
            return searchResult.Single().ToString();
          else
            return "[" + StringUtil.Join(searchResult.Select(element => element.ToString()), ", ") + "]";
        });
    }
  }
}
