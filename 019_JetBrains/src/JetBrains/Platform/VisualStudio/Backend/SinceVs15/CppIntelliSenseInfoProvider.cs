/*
 * Keeps per-project C++ IntelliSense data (include paths and compiler arguments per file) that the
 * Visual Studio front end pushes to the backend, and turns each update into a change event listing
 * the files whose configuration differs. The constructor watches the solution's C++ projects,
 * publishes their GUIDs and, while tracking is on, adds them to a pending set that holds
 * IsInfoForAddedProjectsReady false and so keeps a synchronization point blocked. The front end
 * calls Initialize, then MarkFrontAsInitialized, then UpdateIntelliSenseInfoAsync per project, and
 * each update drains the pending set until readiness flips back to true. If the front end never
 * initializes, a solution-load task releases the waits instead. Added-project notifications from
 * the change manager can also ask the front end to load VCX projects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.Extensibility;
using JetBrains.Application.Parts;
using JetBrains.Application.Progress;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.AsyncProcessing;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.changes;
using JetBrains.Collections;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Backend.SinceVs15;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.DataStructures.Collections;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.SinceVs15
{
  [SolutionComponent(InstantiationEx.LegacyDefault)]
  [RdExt]
  public class CppIntelliSenseInfoProvider : RdExtReflectionBindableBase,
                                             ICppIntelliSenseInfoProvider, IChangeProvider,
                                             ICppIntelliSenseInfoFrontToBackInterop, IComponentWithAdditionalInitOnPrimaryThread
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IShellLocks myLocks;
    private readonly ISolution mySolution;
    private readonly ChangeManager myChangeManager;
    private readonly IBackendProjectModelLocator myBackendProjectModelLocator;
    [CanBeNull] private readonly IIntelliSenseInfoSettingAccessor myIntelliSenseInfoSettingAccessor;

    /// <summary>
    /// Each project is added under its own project lifetime; UpdateIntelliSenseInfoAsync removes
    /// entries as data (or a null update) arrives.
    /// </summary>
    private readonly HashSet<IProject> myProjectsToUpdate; // VC projects that should be updated
    /// <summary>
    /// Written only under the write lock, in UpdateIntelliSenseInfoAsync and RemoveProject; the
    /// query methods and the dump read it directly.
    /// </summary>
    private readonly Dictionary<IProject, CppProjectIntelliSenseInfo> myProjectIntelliSenseInfo; // current VC project data
    /// <summary>
    /// Fixed at construction and false whenever no setting accessor is supplied.
    /// </summary>
    private readonly bool myUseIntelliSenseInfoApi;
    private readonly AsyncItemsProcessor<IProject> myProjectLoader;
    /// <summary>
    /// Only ever OR-ed with new values, so once any Initialize call reports a lightweight load it
    /// stays on.
    /// </summary>
    private bool myIsLightweightSolutionLoad;
    /// <summary>
    /// Null until Initialize sets it to true or the after-load task sets it to false; the project
    /// view stops tracking once it is false.
    /// </summary>
    private bool? myIsVsSideLoaded;
    /// <summary>
    /// Keeps track of projects if we are querying them. If we have any situation where IntelliSense
    /// info is queried by backend and front-end independently of each other (e.g. both daemon and VC Project models access it),
    /// then it will be an issue. 
    /// </summary>
    private bool myShouldTrackProjects = true;

    public CppIntelliSenseInfoProvider(
      Lifetime lifetime,
      ILogger logger,
      IShellLocks locks,
      RdShell rd,
      ISolution solution,
      ChangeManager changeManager,
      IBackendProjectModelLocator backendProjectModelLocator,
      IViewableProjectsCollection projects,
      ISolutionLoadTasksScheduler loadTasksScheduler,
      SynchronizationPoints syncPoints,
      [CanBeNull, Optional] IIntelliSenseInfoSettingAccessor intelliSenseInfoSettingAccessor)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myLocks = locks;
      mySolution = solution;
      myChangeManager = changeManager;
      myBackendProjectModelLocator = backendProjectModelLocator;
      myIntelliSenseInfoSettingAccessor = intelliSenseInfoSettingAccessor;
      myUseIntelliSenseInfoApi = intelliSenseInfoSettingAccessor != null && intelliSenseInfoSettingAccessor.UseIntelliSenseInfoApi;
      myProjectIntelliSenseInfo = new Dictionary<IProject, CppProjectIntelliSenseInfo>();

      rd.InitBind(this, lifetime);

      CppProjectGuids = new ViewableList<Guid>();
      IsInitialized = new Property<bool>(myLifetime, "CppIntelliSenseInfoProvider.IsInitialized");
      // Starts true so the sync point is not blocked until the first tracked C++ project appears.
      IsInfoForAddedProjectsReady = new Property<bool>(myLifetime, "CppIntelliSenseInfoProvider.IsInfoForAddedProjectsReady", true);
      // While either property below is false, its false-lifetime adds a reason to this sync point,
      // so anything waiting on it waits until both are true.
      SynchronizationPoint syncPoint = syncPoints.GetOrCreateSyncPoint(GetType().Name);
      IsInitialized.WhenFalse(lifetime, uninitializedLifetime => syncPoint.AddReason(uninitializedLifetime, "CppIntelliSenseInfoProvider.IsInitialized"));
      IsInfoForAddedProjectsReady.WhenFalse(lifetime, notReadyLifetime => syncPoint.AddReason(notReadyLifetime, "CppIntelliSenseInfoProvider.IsInfoForAddedProjectsReady"));

      myProjectsToUpdate = new HashSet<IProject>();

      projects.Projects.View(myLifetime, (projectLifetime, project) =>
      {
        // Once the VS side is known to be absent, new projects are ignored; projects seen earlier
        // keep their entries.
        if (myIsVsSideLoaded == false)
          return;

        if (project.ProjectProperties.DefaultLanguage != ProjectLanguage.CPP)
          return;

        // Drops stored IntelliSense data when the project goes away.
        projectLifetime.OnTermination(() => RemoveProject(project));

        CppProjectGuids.Add(projectLifetime, project.Guid);

        // After MarkFrontAsInitialized(false), new projects are still published by GUID but never
        // block readiness.
        if (myShouldTrackProjects)
        {
          myProjectsToUpdate.Add(projectLifetime, project);
          IsInfoForAddedProjectsReady.SetValue(false);
        }
      });
      // Runs queued projects on the UI thread under a read lock, and asks the front end to load
      // and sync only those that ShouldLoadProject accepts.
      myProjectLoader = new AsyncItemsProcessor<IProject>(lifetime, project =>
      {
        if (ShouldLoadProject(project))
          EnsureProjectLoadedAndSync.Fire(project.ToProjectSearchDescriptor());
      }, new ItemsToProcess<IProject>(lifetime, logger), new UIThreadWithReadLockScheduler(locks), logger);

      // If the front end never calls Initialize before the solution load finishes, marks the VS
      // side as not loaded, releases the sync point and sends a null update for every pending
      // project, which drops it from the pending set.
      loadTasksScheduler.EnqueueTask(new SolutionLoadTask(GetType(), "Cancel await of VS side", SolutionLoadTaskKinds.AfterDone, () =>
      {
        // Initialize already ran, so the front end is responsible for the pending projects.
        if (myIsVsSideLoaded != null)
          return;

        myIsVsSideLoaded = false;
        IsInitialized.SetValue(true);
        // Iterates over a snapshot, since each null update removes its project from the set.
        foreach (var project in myProjectsToUpdate.ToList())
        {
          // A null info changes no stored data; it only clears the pending entry and may set
          // readiness to true.
          TaskEx.NoAwait(UpdateIntelliSenseInfoAsync(project.ToProjectSearchDescriptor(), null));
        }
      }));
    }

    void IComponentWithAdditionalInitOnPrimaryThread.InitOnPrimaryThread()
    {
      // Registering with a dependency on the solution is what makes Execute receive the solution's
      // project-model changes.
      myChangeManager.RegisterChangeProvider(myLifetime, this);
      myChangeManager.AddDependency(myLifetime, this, mySolution);
    }

    public Task<CppIntelliSenseInfoConfiguration> Initialize(FileSystemPath devEnvInstallDir, bool isLightweightSolutionLoad)
    {
      // Set before the scheduled work runs, so the after-load task sees a non-null value and does
      // nothing.
      myIsVsSideLoaded = true;
      myIsLightweightSolutionLoad |= isLightweightSolutionLoad;
      return myLocks.Tasks.StartNew(myLifetime, Scheduling.MainGuarded, () =>
      {
        // An INCLUDE variable in this process wins; VsDevCmd is only run when it is empty and a
        // setting accessor exists.
        string defaultIncludePath = Environment.GetEnvironmentVariable("INCLUDE");

        if (defaultIncludePath.IsNullOrEmpty() && myIntelliSenseInfoSettingAccessor != null)
        {
          var includePath = ReadIncludePathsFromVsDevCmd(devEnvInstallDir);
          if (!includePath.IsNullOrEmpty())
          {
            myLogger.Trace("Include paths read from VsDevCmd: {0}", includePath);
            defaultIncludePath = includePath;
          }
        }

        myLogger.Trace("Default include paths: {0}", defaultIncludePath);

        // The default info uses empty solution-context paths for both directory arguments and
        // always requests the latest C++ standard.
        var cppIntelliSenseInfo = new CppIntelliSenseInfo(VirtualFileSystemPath.GetEmptyPathFor(InteractionContext.SolutionContext),
                                                          defaultIncludePath,
                                                          new[] { "/std:c++latest" }, tcfile: null, toolsetIdentifier: null, VirtualFileSystemPath.GetEmptyPathFor(InteractionContext.SolutionContext));
        return new CppIntelliSenseInfoConfiguration(myUseIntelliSenseInfoApi, cppIntelliSenseInfo);
      });
    }

    /// <summary>
    /// Runs VsDevCmd.bat from the Tools folder beside devEnvInstallDir through cmd.exe, then prints
    /// INCLUDE, and returns its value or null.
    /// </summary>
    private string ReadIncludePathsFromVsDevCmd(FileSystemPath devEnvInstallDir)
    {
      try
      {
        // see C++ developer command prompt for details
        // https://docs.microsoft.com/en-us/cpp/build/building-on-the-command-line

        var vsDevCmd = devEnvInstallDir.Parent.Combine("Tools").Combine("VsDevCmd.bat");
        // Standard output is redirected, with no window and no shell execution, so the script's
        // output can be read back here.
        using var p = new Process
        {
          StartInfo =
          {
            FileName = "cmd.exe",
            Arguments = "/c call " + vsDevCmd.FullPath.Quote() + " && set INCLUDE",
            RedirectStandardOutput = true,
            CreateNoWindow = true,
            UseShellExecute = false
          }
        };
        p.Start();
        // Reads all output before waiting for the batch file to exit; any failure is logged and
        // turns into a null result.
        var output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        var lines = output.SplitByNewLine();

        // VsDevCmd writes title, delimiter and version lines. INCLUDE path should be the next line, 5th in a row.
        var rawIncludePath = lines.ElementAtOrDefault(4);
        // now it's some like "INCLUDE=path1;path2;..."
        if (rawIncludePath?.Length >= "INCLUDE=".Length)
          return rawIncludePath.Substring("INCLUDE=".Length);
      }
      catch (Exception e)
      {
        e.LogException();
      }

      return null;
    }

    /// <summary>
    /// With usingIntelliSenseApis false, tracking stops and the pending set is cleared so readiness
    /// is released at once; in both cases IsInitialized becomes true, which removes that sync-point
    /// reason. It completes synchronously.
    /// </summary>
    [NotNull]
    public Task MarkFrontAsInitialized(bool usingIntelliSenseApis)
    {
      myShouldTrackProjects = usingIntelliSenseApis;
      if (!myShouldTrackProjects)
      {
        IsInfoForAddedProjectsReady.SetValue(true);
        myProjectsToUpdate.Clear();
      }
      IsInitialized.SetValue(true);
      return Task.CompletedTask;
    }

    /// <summary>
    /// Finds the project under a read lock; an unknown descriptor returns early and leaves the
    /// pending set unchanged.
    /// </summary>
    [NotNull]
    public async Task UpdateIntelliSenseInfoAsync([NotNull] IProjectSearchDescriptor projectSearchDescriptor, [CanBeNull] CppProjectIntelliSenseInfo newIntelliSenseInfo)
    {
      IProject project = null;
      myLocks.UsingReadLock(() =>
      {
        project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor, ProjectSearchPreferences.Any);
        if (project == null)
          myLogger.Trace("Project not found, {0}", projectSearchDescriptor);
      });
      if (project == null)
        return;

      // A null info leaves stored data untouched but drops the project from the pending set.
      if (newIntelliSenseInfo == null)
      {
        myLogger.Trace("UpdateIntelliSenseInfo for {0}: null", project.Name);
        myLocks.ExecuteOrQueueEx(myLifetime, "CppIntelliSenseInfoProvider.IsInfoForAddedProjectsReady", () =>
        {
          myProjectsToUpdate.Remove(project);
          if (myProjectsToUpdate.IsEmpty())
            IsInfoForAddedProjectsReady.SetValue(true);
        });
        return;
      }

      // Under the write lock, compares against the stored info and stores and announces the new
      // one only when some file differs; the project leaves the pending set either way.
      await myLocks.ExecuteOrQueueWithWriteLockWhenAvailableEx(myLifetime, "CppIntelliSenseInfoProvider.UpdateIntelliSenseInfo", () =>
      {
        myProjectIntelliSenseInfo.TryGetValue(project, out CppProjectIntelliSenseInfo oldIntelliSenseInfo);
        var change = CreateChangeEvent(project.ProjectFileLocation, oldIntelliSenseInfo, newIntelliSenseInfo);
        if (change != null)
        {
          myProjectIntelliSenseInfo[project] = newIntelliSenseInfo;

          if (myLogger.IsTraceEnabled())
            myLogger.Trace("Updated C++ IntelliSense info for project {0}:\n{1}", project.Name, newIntelliSenseInfo.IntelliSenseInfos.Select(x => x.ToString()).Join("\n"));
          if (myLogger.IsTraceEnabled())
            myLogger.Trace("Raising change event: Project={0} ChangedFiles={1}", change.ProjectLocation.Name, change.ChangedFiles.Select(x => x.ToString()).Join(", "));

          myChangeManager.OnProviderChanged(this, change, SimpleTaskExecutor.Instance);
        }

        myProjectsToUpdate.Remove(project);
      }, 30000);

      // Queued after the write-locked step has finished, so readiness is only set once this
      // project is no longer pending.
      myLocks.ExecuteOrQueueEx(myLifetime, "CppIntelliSenseInfoProvider.IsInfoForAddedProjectsReady", () =>
      {
        if (myProjectsToUpdate.IsEmpty())
          IsInfoForAddedProjectsReady.SetValue(true);
      });
    }

    /// <summary>
    /// The first info for a project reports all of its files. Otherwise, for old {a:X, b:Y} and new
    /// {a:X, c:Y}, a matches, c compares against null and is changed, and b exists only in the old
    /// map, giving [c, b]. Returns null when no file differs, so no event is raised.
    /// </summary>
    [CanBeNull]
    private CppIntelliSenseInfoChange CreateChangeEvent(VirtualFileSystemPath projectLocation, [CanBeNull] CppProjectIntelliSenseInfo oldIntelliSenseInfo, [NotNull] CppProjectIntelliSenseInfo newIntelliSenseInfo)
    {
      if (oldIntelliSenseInfo == null)
        return new CppIntelliSenseInfoChange(projectLocation, newIntelliSenseInfo.FileToIntelliSenseInfoMap.Keys);

      var changedFiles = new List<VirtualFileSystemPath>();
      // Keyed by the reference pair, so files that share the same old and new info objects run the
      // full Equals only once.
      var compareCache =
        new Dictionary<Pair<CppIntelliSenseInfo, CppIntelliSenseInfo>, bool>
          (CppIntelliSenseInfoPairReferenceComparer.Instance);

      foreach (KeyValuePair<VirtualFileSystemPath, CppIntelliSenseInfo> pair in newIntelliSenseInfo.FileToIntelliSenseInfoMap)
      {
        // A file absent from the old map compares against null.
        oldIntelliSenseInfo.FileToIntelliSenseInfoMap.TryGetValue(pair.Key, out var oldInfoCppPort);

        if (!compareCache.TryGetValue(Pair.Of(oldInfoCppPort, pair.Value), out var sameIntellisenseConfiguration))
        {
          sameIntellisenseConfiguration = Equals(oldInfoCppPort, pair.Value);
          compareCache[Pair.Of(oldInfoCppPort, pair.Value)] = sameIntellisenseConfiguration;
        }

        if (!sameIntellisenseConfiguration)
          changedFiles.Add(pair.Key);
      }

      // Files dropped from the project also count as changed.
      foreach (var file in oldIntelliSenseInfo.FileToIntelliSenseInfoMap.Keys)
      {
        if (!newIntelliSenseInfo.FileToIntelliSenseInfoMap.ContainsKey(file))
          changedFiles.Add(file);
      }

      if (changedFiles.Any())
        return new CppIntelliSenseInfoChange(projectLocation, changedFiles);

      return null;
    }

    /// <summary>
    /// Returns the file's own entry if present. Otherwise it returns the info whose
    /// ProjectDirectory is the longest prefix of the file, then the first info, then null. Example:
    /// with directories C:\p and C:\p\sub, the file C:\p\sub\x.cpp gets the C:\p\sub info.
    /// </summary>
    [CanBeNull]
    public CppIntelliSenseInfo GetIntelliSenseInfoForFile(IProject project, VirtualFileSystemPath file)
    {
      if (!myProjectIntelliSenseInfo.TryGetValue(project, out var intelliSenseInfos))
        return null;

      // If we have info for this file, we return it.
      if (intelliSenseInfos.FileToIntelliSenseInfoMap.TryGetValue(file, out var fileIntelliSenseInfo))
        return fileIntelliSenseInfo;

      // Otherwise, find the project with the specific path, e.g. vcproj-level include path
      CppIntelliSenseInfo projectIntelliSenseInfo = null;
      foreach (var info in intelliSenseInfos.IntelliSenseInfos)
      {
        if (info.ProjectDirectory.IsPrefixOf(file))
        {
          // The strict less-than keeps the first of several equally long matches.
          if (projectIntelliSenseInfo == null || projectIntelliSenseInfo.ProjectDirectory.FullPath.Length < info.ProjectDirectory.FullPath.Length)
            projectIntelliSenseInfo = info;
        }
      }

      // If we don't have a project info with a path relevant to our file, we take the first project in the list 
      if (projectIntelliSenseInfo != null)
        return projectIntelliSenseInfo;
      return intelliSenseInfos.IntelliSenseInfos.FirstOrDefault();
    }

    /// <summary>
    /// For a known project, an empty file map counts as covering every file.
    /// </summary>
    public bool HasIntelliSenseInfoForFile(IProject project, VirtualFileSystemPath file)
    {
      if (!myProjectIntelliSenseInfo.TryGetValue(project, out var intelliSenseInfos))
        return false;

      return intelliSenseInfos.FileToIntelliSenseInfoMap.Count == 0 || intelliSenseInfos.FileToIntelliSenseInfoMap.ContainsKey(file);
    }

    /// <summary>
    /// Unknown projects get the shared empty instance rather than null.
    /// </summary>
    public CppProjectIntelliSenseInfo GetIntelliSenseInfosForProject(IProject project)
    {
      if (!myProjectIntelliSenseInfo.TryGetValue(project, out var intelliSenseInfos))
        return CppProjectIntelliSenseInfo.EmptyInstance;

      return intelliSenseInfos;
    }

    public IProperty<bool> IsInitialized { get; }

    public IProperty<bool> IsInfoForAddedProjectsReady { get;  }

    public USignal<IProjectSearchDescriptor> EnsureProjectLoadedAndSync { get; }
    /// <summary>
    /// Filled by the constructor's project view, with each GUID added under its project's lifetime.
    /// </summary>
    public IViewableList<Guid> CppProjectGuids { get; }

    /// <summary>
    /// Should this project be evaluated and analyzed by Melbetra Backend?
    /// </summary>
    private bool ShouldLoadProject([NotNull]IProject project)
    {
      // True only during a lightweight solution load, for VCX projects, and when the IntelliSense
      // info API setting is off.
      return myIsLightweightSolutionLoad && project.IsVCXProject() && !myUseIntelliSenseInfoApi;
    }

    /// <summary>
    /// Walks the solution's project-model delta and queues each added project that
    /// ShouldLoadProject accepts; it returns null and ignores item changes.
    /// </summary>
    public object Execute(IChangeMap changeMap)
    {
      var projectChange = changeMap.GetChange<ProjectModelChange>(mySolution);
      
      if (projectChange != null)
      {
        var visitor = new RecursiveProjectModelChangeDeltaVisitor(modelChange =>
        {
          if (modelChange.IsAdded)
          {
            var project = modelChange.ProjectModelElement as IProject;
            if (project != null && ShouldLoadProject(project))
              myProjectLoader.ItemsToProcess.Add(project);
          }
        }, itemChange => { });
        projectChange.Accept(visitor);
      }

      return null;
    }

    /// <summary>
    /// Also wired to each tracked project's lifetime termination; it takes the write lock around
    /// the removal.
    /// </summary>
    public void RemoveProject(IProject project)
    {
      myLocks.UsingWriteLock(() => myProjectIntelliSenseInfo.Remove(project));
    }

    /// <summary>
    /// For each project, writes every info's settings followed by the files that map to it.
    /// </summary>
    public void DumpIntelliSenseInfo(StreamWriter writer)
    {
      foreach (var projectInfoPair in myProjectIntelliSenseInfo)
      {
        writer.WriteLine("Project: " + projectInfoPair.Key);
        // Inverts the file map so files can be listed under the info object they point to.
        var intelliSenseInfo2Files = new OneToListMap<CppIntelliSenseInfo, VirtualFileSystemPath>();
        foreach (var fileInfoPair in projectInfoPair.Value.FileToIntelliSenseInfoMap)
        {
          intelliSenseInfo2Files.Add(fileInfoPair.Value, fileInfoPair.Key);
        }

        foreach (var intelliSenseInfo in projectInfoPair.Value.IntelliSenseInfos)
        {
          writer.WriteLine("  ProjectDirectory: " + intelliSenseInfo.ProjectDirectory);
          writer.WriteLine("  IncludePaths:");
          foreach (var path in intelliSenseInfo.IncludePaths)
            writer.WriteLine("    " + path);
          writer.WriteLine("  CommandLineArguments: " + (intelliSenseInfo.CommandLineArguments != null ? intelliSenseInfo.CommandLineArguments.Join(" ") : ""));
          writer.WriteLine("  ToolsetISenseIdentifier: " + intelliSenseInfo.ToolsetISenseIdentifier);
          writer.WriteLine("  ConfigurationName: " + intelliSenseInfo.ConfigurationName);
          writer.WriteLine("  ExecutablePath: " + intelliSenseInfo.ExecutablePath);
          writer.WriteLine("  Files:");

          foreach (var file in intelliSenseInfo2Files[intelliSenseInfo])
          {
            writer.WriteLine("    " + file);
          }
          writer.WriteLine();
        }
      }
    }

    /// <summary>
    /// Compares pairs by the reference identity of both members, so compareCache lookups never call
    /// CppIntelliSenseInfo.Equals.
    /// </summary>
    private struct CppIntelliSenseInfoPairReferenceComparer : IEqualityComparer<Pair<CppIntelliSenseInfo, CppIntelliSenseInfo>>
    {
      public static readonly CppIntelliSenseInfoPairReferenceComparer Instance =
        new CppIntelliSenseInfoPairReferenceComparer();

      private static readonly IEqualityComparer<CppIntelliSenseInfo> ourReferenceComparer =
        ReferenceEqualityComparer<CppIntelliSenseInfo>.Default;

      public bool Equals(Pair<CppIntelliSenseInfo, CppIntelliSenseInfo> x, Pair<CppIntelliSenseInfo, CppIntelliSenseInfo> y)
      {
        return ourReferenceComparer.Equals(x.First, y.First) && ourReferenceComparer.Equals(x.Second, y.Second);
      }

      public int GetHashCode(Pair<CppIntelliSenseInfo, CppIntelliSenseInfo> obj)
      {
        // XOR gives (A,B) and (B,A) the same hash, while Equals still tells them apart by
        // position.
        return ourReferenceComparer.GetHashCode(obj.First) ^ ourReferenceComparer.GetHashCode(obj.Second);
      }
    }
  }
}
