/*
 * Declares a builder that produces project descriptors from disk for a solution configuration and
 * platform. It exposes the current solution loader arguments and the request in progress as
 * observable properties. It builds descriptors asynchronously under a lifetime supplied by the
 * caller, and runs an action with a project's host and mark, returning a bool in the Try pattern.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Collections;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using System.Threading.Tasks;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  public interface IProjectModelDescriptorBuilderFromDisk
  {
    IProperty<SolutionLoaderArgs> SolutionLoaderArgs { get; }
    IProperty<BuildDescriptorsRequest> RequestBeingProcessed { get; }

    Task<BuildDescriptorResult> RequestBuildDescriptorsAsync(Lifetime requestLifetime, [NotNull] BuildDescriptorsRequest request);

    bool TryExecuteWithProjectHostAndMark([CanBeNull] IProjectSearchDescriptor projectSearchDescriptor,
      [NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform, Action<IProjectHost, IProjectMark> action);
  }
}
