/*
 * Hooks around unloading, removing and loading projects. The Before* and After* calls take project
 * descriptors and each resolves to a bool. Four signals publish Guid-keyed references to add or
 * remove, plus a Guid before an unload and after a reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace Platform.VisualStudio.Protocol.FrontToBack.ProjectModel
{
  public interface IUnloadedProjectsFrontToBackInterop
  {
    Task<bool> BeforeProjectsUnloadedAsync([NotNull] IReadOnlyList<IProjectSearchDescriptor> projectSearchDescriptors);
    Task<bool> BeforeProjectRemovedAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor);
    Task<bool> AfterProjectLoadedAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor);

    ISignal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToAdd { get; }
    ISignal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToRemove { get; }
    ISignal<Guid> BeforeProjectUnloadedSignal { get; }
    ISignal<Guid> AfterProjectReloadedSignal { get; }
}
}
