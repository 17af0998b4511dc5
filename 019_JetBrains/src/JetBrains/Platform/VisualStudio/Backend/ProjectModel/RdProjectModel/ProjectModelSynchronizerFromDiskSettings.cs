/*
 * Keeps the inputs that decide which projects the backend reads from disk and rebuilds
 * BuildDescriptorRequest whenever one of them changes. The inputs are the sync settings, deferred
 * project paths, unloaded project GUIDs and the solution configuration. FireChanged is the single
 * place where the request is recomputed. Each mutator calls it only when its input actually
 * changed, and the settings and unloaded-GUID handlers call it on every update. The sync settings
 * are bound both ways to the settings component, and the GUID set follows the interop's set
 * through its add/remove events.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Settings;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
  [SolutionInstanceComponent(Instantiation.DemandAnyThreadSafe)]
  [RdExt]
  public class ProjectModelSynchronizerFromDiskSettings : RdExtReflectionBindableBase,
    IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop
  {
    /// <summary>
    /// Local mirror of the interop's unloaded-project GUIDs, seeded in the constructor and kept in
    /// step by the AddRemove handler.
    /// </summary>
    private readonly JetHashSet<Guid> myUnloadedProjectsGuids;

    public UProperty<ProjectSyncSettings> ProjectSynchronizationSettings { get; }
    public IViewableSet<FileSystemPath> DeferredProjectFilePaths { get; }
    public IProperty<BuildDescriptorsRequest?> BuildDescriptorRequest { get; }
    private ISolutionConfigurationAndPlatform mySolutionConfigurationAndPlatform;

    public ProjectModelSynchronizerFromDiskSettings(Lifetime lifetime,
      ILogger logger,
      ProjectSyncSettingsComponent syncSettingsComponent,
      UnloadedProjectsFrontToBackInterop unloadedProjectsFrontToBackInterop,
      RdShell rdShell)
    {
      // Binding happens before any member below is read or assigned.
      rdShell.InitBind(this, lifetime);

      BuildDescriptorRequest = new Property<BuildDescriptorsRequest?>(lifetime, "ProjectModelSyncFromDiskSettings::BuildDescriptorRequest");

      myUnloadedProjectsGuids = unloadedProjectsFrontToBackInterop.UnloadedProjectGuids.ToJetHashSet();
      // Until SetSolutionConfigurationAndPlatformAsync supplies a value, requests carry this
      // missing-configuration placeholder.
      mySolutionConfigurationAndPlatform = MissingSolutionConfigurationAndPlatform.Instance;

      // The current value is copied first, and only then is the two-way binding created.
      ProjectSynchronizationSettings.Value = syncSettingsComponent.Settings.Value;
      PropertyBinding.CreateBidirectional(lifetime, ProjectSynchronizationSettings, syncSettingsComponent.Settings);
      ProjectSynchronizationSettings.View(lifetime, (valueLifetime, settings) =>
      {
        logger.Trace("BackendEnabled: {0}, UseVisualStudioByDefault: {1}, ProjectPathsToLoadFromVisualStudio: {2}",
          settings.IsBackendCapableOfSync, settings.UseVisualStudioByDefault,
          settings.UseVisualStudioForProjects.QuoteListIfNeeded());
        FireChanged();
      });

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

    private void FireChanged()
    {
      var settings = ProjectSynchronizationSettings.Value;
      // Both sets are copied, so the filter lambda keeps a snapshot that later additions or
      // removals do not alter.
      var deferredPaths = new JetHashSet<FileSystemPath>(DeferredProjectFilePaths);
      var unloadedProjectGuids = new JetHashSet<Guid>(myUnloadedProjectsGuids);
      // No request is built when the backend cannot sync, or when the frontend is the default with
      // no deferred paths and no per-project entry set to false. Example: default frontend, no
      // deferred paths and overrides {A: true} gives null.
      if (!settings.IsBackendCapableOfSync ||
          settings.UseVisualStudioByDefault &&
          !deferredPaths.Any() &&
          !settings.UseVisualStudioForProjects.Any(pair => !pair.Value))
      {
        BuildDescriptorRequest.Value = null;
        return;
      }

      // Solution folders always pass. Other marks fail on an unsupported extension or an unloaded
      // GUID. Otherwise a mark passes if its path is deferred, or else by its override (false
      // means backend), or else when the frontend is not the default.
      var partFilter = new BuildDescriptorsRequest(mySolutionConfigurationAndPlatform, unloadedProjectGuids,
        mark => mark.IsSolutionFolder ||
                !settings.UnsupportedOnBackendProjectExtensions.Contains(mark.Location.ExtensionWithDot) &&
                !unloadedProjectGuids.Contains(mark.Guid) &&
                (deferredPaths.Contains(mark.Location.ToNativeFileSystemPath()) ||
                 (settings.UseVisualStudioForProjects.TryGetValue(mark.Location, out var useFrontend)
                   ? !useFrontend
                   : !settings.UseVisualStudioByDefault)));
      BuildDescriptorRequest.Value = partFilter;
    }

    public ISolutionConfigurationAndPlatform GetSolutionConfigurationAndPlatform() =>
      mySolutionConfigurationAndPlatform;

    public Task AddDeferredProject(FileSystemPath projectFileLocation)
    {
      // Adding a path that is already present returns false, so duplicates cause no recompute.
      if (DeferredProjectFilePaths.Add(projectFileLocation))
        FireChanged();
      return Task.CompletedTask;
    }

    public Task RemovedDeferredProject(FileSystemPath projectFileLocation)
    {
      if (DeferredProjectFilePaths.Remove(projectFileLocation))
        FireChanged();

      return Task.CompletedTask;
    }

    public Task SetSolutionConfigurationAndPlatformAsync(ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform)
    {
      // An equal configuration is ignored, which avoids rebuilding an identical request.
      if (!Equals(mySolutionConfigurationAndPlatform, solutionConfigurationAndPlatform))
      {
        mySolutionConfigurationAndPlatform = solutionConfigurationAndPlatform;
        FireChanged();
      }

      return Task.CompletedTask;
    }
  }
}
