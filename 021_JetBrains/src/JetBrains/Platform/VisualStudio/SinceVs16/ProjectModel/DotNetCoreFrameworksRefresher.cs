/*
 * Watches Visual Studio hierarchy events for the solution's lifetime and reacts only when a
 * Frameworks node is added directly under a references folder or one level below one. For such a
 * node it queues a project-model update for the project that owns it. The handler does no update
 * work itself; it filters the event and passes the project's descriptor to the backend's
 * UpdateProjects signal through the shell's queue.
 */
using System.Collections.Generic;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.VsIntegration.Interop.Shim.VsShell.Shell;
using JetBrains.VsIntegration.Interop.Shim.VsShell.Shell.Hierarchy;
using JetBrains.VsIntegration.ProjectModel.HierarchyEvents;
using JetBrains.VsIntegration.Shell.ActionManagement;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;

namespace JetBrains.Platform.VisualStudio.SinceVs16.ProjectModel
{
  /// <summary>
  /// Refreshes .NET Core Frameworks (Solution Explorer and Project Model) on change in VS project model
  /// </summary>
  [SolutionInstanceComponent(Instantiation.DemandAnyThreadSafe)]
  public class DotNetCoreFrameworksRefresher
  {
    public DotNetCoreFrameworksRefresher(
      Lifetime lifetime,
      IShellLocks locks,
      IVsSolutionEventsTracker tracker,
      VsLocalizer localizer,
      IVisualStudioToBackendInterop interop)
    {
      tracker.HierarchyEvents.Advise(lifetime, args =>
      {
        if (args is VsHierarchyEventArgsOnItemAdded added)
        {
          var itemAdded = new VsHierarchyItem(added.Hierarchy, added.ItemidAdded);
          // Either the display name or the lowercase canonical name is enough to continue; any
          // other added item is ignored.
          if (itemAdded.GetName() != "Frameworks" &&
              itemAdded.GetCanonicalName() != "frameworks") return;
                
          var parent = itemAdded.GetParent();
          // The node is accepted when its parent or its grandparent is a references folder, so
          // both a direct Frameworks node and one nested a level deeper qualify.
          if (!parent.IsReferenceFolderItem() &&
              !parent.GetParent().IsReferenceFolderItem()) return;
        
          var descriptor = itemAdded.Hierarchy.CreateWrapper(localizer);
          // The update runs later through the shell's queue and is dropped if the solution
          // lifetime has ended by then.
          locks.Queue(lifetime, "Sync project with actual dotnet core frameworks", () =>
          {
            interop.UpdateProjects.Fire(new[]
            {
              new KeyValuePair<IProjectSearchDescriptor, UpdateFlags>(descriptor, UpdateFlags.UpdateProjectModel)
            });
          });
        }
      });
    }
  }
}
