/*
 * Declares front-to-back hooks around unloading, removing and reloading projects. Each hook is
 * awaited and returns a bool. Signals carry the references to add or remove and the project Guids
 * before unload and after reload.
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

namespace JetBrains.Platform.VisualStudio.Protocol.FrontToBack.ProjectModel
{
  public interface IUnloadedProjectsFrontToBackInterop
  {
    /// <summary>
    /// Takes the whole list of projects being unloaded in one call, not one project at a time.
    /// </summary>
    Task<bool> BeforeProjectsUnloadedAsync(
      [NotNull] IReadOnlyList<IProjectSearchDescriptor> projectSearchDescriptors);

    Task<bool> BeforeProjectRemovedAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor);
    Task<bool> AfterProjectLoadedAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor);

    /// <summary>
    /// Each signal firing is a dictionary keyed by Guid, mapping to a reference descriptor paired
    /// with its properties.
    /// </summary>
    ISignal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToAdd { get; }
    ISignal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToRemove { get; }
    ISignal<Guid> BeforeProjectUnloadedSignal { get; }
    ISignal<Guid> AfterProjectReloadedSignal { get; }
  }
}
