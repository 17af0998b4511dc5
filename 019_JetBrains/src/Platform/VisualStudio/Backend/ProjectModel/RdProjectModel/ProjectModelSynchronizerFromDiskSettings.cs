/*
 * Decides whether the backend should build project descriptors from disk and publishes that
 * decision as a BuildDescriptorsRequest property. Its inputs are the sync settings, a private copy
 * of the unloaded project GUIDs kept in step with the frontend collection, and the deferred
 * project paths and solution configuration set through the backend API. Each change to an input
 * calls FireChanged, which either clears the request to null or replaces it with one whose filter
 * picks the projects to load from disk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.Settings;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations.Impl.RdSolutionConfigurations;
using JetBrains.Util;
using JetBrains.Util.Special;
using Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using Platform.VisualStudio.Protocol.FrontToBack.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
  internal class ProjectModelSynchronizerFromDiskSettings : IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop
  {
    /// <summary>
    /// Changed only by AddDeferredProject and RemovedDeferredProject, which also publish a copy
    /// through DeferredProjectFilePaths.
    /// </summary>
    private readonly JetHashSet<FileSystemPath> myDeferredProjectFilePaths;

    private readonly JetHashSet<Guid> myUnloadedProjectsGuids;
    private ISolutionConfigurationAndPlatform mySolutionConfigurationAndPlatform;

    public ProjectModelSynchronizerFromDiskSettings(Lifetime lifetime, ILogger logger, ProjectSyncSettingsComponent syncSettingsComponent, UnloadedProjectsFrontToBackInterop unloadedProjectsFrontToBackInterop)
    {
      BuildDescriptorRequest = new Property<BuildDescriptorsRequest>(lifetime, "ProjectModelSyncFromDiskSettings::BuildDescriptorRequest");

      myDeferredProjectFilePaths = new JetHashSet<FileSystemPath>();
      // Made a copy
      myUnloadedProjectsGuids = unloadedProjectsFrontToBackInterop.UnloadedProjectGuids.ToJetHashSet();
      // Placeholder until SetSolutionConfigurationAndPlatformAsync receives an unequal value;
      // GetSolutionConfigurationAndPlatform returns it until then.
      mySolutionConfigurationAndPlatform = MissingSolutionConfigurationAndPlatform.Instance;
      DeferredProjectFilePaths = new Property<IReadOnlySet<FileSystemPath>>(lifetime, "ProjectModelSyncFromDiskSettings::DeferredProjectFilePaths", JetHashSet<FileSystemPath>.Empty);


      ProjectSynchronizationSettings = syncSettingsComponent.Settings;
      // This method should be invoked right after catching it so it's possible to send fake event here
      ProjectSynchronizationSettings.ForEachValue(lifetime, (valueLifetime, settings) =>
      {
        // No need to use valueLifetime here, as `valueLifetime` is a child of `lifetime`,
        // and all subscriptions to settings change will be removed on termination of `lifetime` or `valueLifetime`
        logger.Trace("BackendEnabled: {0}, UseVisualStudioByDefault: {1}, ProjectPathsToLoadFromVisualStudio: {2}", settings.IsBackendCapableOfSync, settings.UseVisualStudioByDefault, settings.UseVisualStudioForProjects.QuoteListIfNeeded());
        FireChanged();
      });

      // Keeps the private GUID copy in step; an add of a GUID already present leaves the set
      // unchanged but still rebuilds the request.
      unloadedProjectsFrontToBackInterop.UnloadedProjectGuids.AddRemove.Advise(lifetime, args =>
      {
        logger.Trace("UnloadedProjectGuids: {0} {1}", args.Value, args.IsAdding ? "added" : "removed");
        if (args.IsAdding)
          myUnloadedProjectsGuids.Add(args.Value);
        if (args.IsRemoving)
          myUnloadedProjectsGuids.Remove(args.Value);
        FireChanged();
      });

    }

    #region RdModel to backend

    private void FireChanged()
    {
      var newProjectSyncSettings = ProjectSynchronizationSettings.Value;
      // Snapshots are captured by the filter lambda below, so later changes to the fields do not
      // alter a request that was already published.
      var deferredPaths = new JetHashSet<FileSystemPath>(myDeferredProjectFilePaths);
      var unloadedProjectGuids = new JetHashSet<Guid>(myUnloadedProjectsGuids);

      // Notify descriptor Builder about new settings.
      var syncFromDisk = newProjectSyncSettings.IsBackendCapableOfSync &&
                         (!newProjectSyncSettings.UseVisualStudioByDefault ||
                          deferredPaths.Any() ||
                          unloadedProjectGuids.Any() ||
                          newProjectSyncSettings.UseVisualStudioForProjects.Any(pair => !pair.Value));
      // Example: backend capable, Visual Studio by default, nothing deferred or unloaded, and
      // every per-project override true gives a null request; one override set to false makes
      // syncFromDisk true.
      if (!syncFromDisk)
      {
        BuildDescriptorRequest.Value = null;
        return;
      }


      // The filter always accepts solution folders, and rejects other projects whose extension is
      // unsupported. The rest are accepted if unloaded or deferred; otherwise a per-project
      // override decides, and only then the default. For example, a project overridden to false
      // loads from disk even when UseVisualStudioByDefault is true.
      var request = new BuildDescriptorsRequest(mySolutionConfigurationAndPlatform,
        unloadedProjectGuids,
        mark => mark.IsSolutionFolder()
                || !newProjectSyncSettings.UnsupportedOnBackendProjectExtensions.Contains(mark.Location.ExtensionWithDot)
                   && (unloadedProjectGuids.Contains(mark.Guid)
                       || deferredPaths.Contains(mark.Location)
                       || (newProjectSyncSettings.UseVisualStudioForProjects.TryGetValue(mark.Location, out var useVisualStudio)
                         ? !useVisualStudio
                         : !newProjectSyncSettings.UseVisualStudioByDefault)),
        null);

      BuildDescriptorRequest.Value = request;
    }

    public IProperty<ProjectSyncSettings> ProjectSynchronizationSettings { get; }
    public IProperty<IReadOnlySet<FileSystemPath>> DeferredProjectFilePaths { get; }

    public IProperty<BuildDescriptorsRequest> BuildDescriptorRequest { get; }

    #endregion


    #region Cache Solution Configuration and platform

    public ISolutionConfigurationAndPlatform GetSolutionConfigurationAndPlatform() => mySolutionConfigurationAndPlatform;

    #endregion


    #region Backend API

    public Task AddDeferredProject(FileSystemPath projectFileLocation)
    {
      // HashSet Add returns false for a path already present, so a duplicate call neither
      // republishes the set nor rebuilds the request.
      if (myDeferredProjectFilePaths.Add(projectFileLocation))
      {
        DeferredProjectFilePaths.Value = new JetHashSet<FileSystemPath>(myDeferredProjectFilePaths);
        FireChanged();
      }
      return Task.CompletedTask;
    }

    public Task RemovedDeferredProject(FileSystemPath projectFileLocation)
    {
      // Removing an absent path returns false and changes nothing.
      if (myDeferredProjectFilePaths.Remove(projectFileLocation))
      {
        DeferredProjectFilePaths.Value = new JetHashSet<FileSystemPath>(myDeferredProjectFilePaths);
        FireChanged();
      }
      return Task.CompletedTask;
    }

    public Task SetSolutionConfigurationAndPlatformAsync(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform)
    {
      // The static Equals tolerates null on either side; an equal value skips the rebuild.
      if (!Equals(mySolutionConfigurationAndPlatform, solutionConfigurationAndPlatform))
      {
        mySolutionConfigurationAndPlatform = solutionConfigurationAndPlatform;
        FireChanged();
      }
      return Task.CompletedTask;
    }

    #endregion
  }
}
