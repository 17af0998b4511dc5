/*
 * Builds the copy-local files tree from cached copy-task results, with one node for each buildable
 * project that has results, under it one for each platform and configuration, and under that one
 * for each copied file. Reading Data the first time, or a RefreshRequested signal, runs Refresh.
 * Refresh collects buildable projects by Guid under a read lock, then in queued work matches cache
 * keys to them, checks each copy for consistency and refills the tree model. The model, descriptor
 * and Data record are made on the first fill and reused, and a Data change is raised after each
 * fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.ProjectModel;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.TreeListView;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.CopyLocalHandling;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  public class CopyLocalFilesViewModel : ObservableObject, IAutomation
  {
    /// <summary>
    /// Only stores its dependencies; nothing is gathered until Data is first read.
    /// </summary>
    public CopyLocalFilesViewModel(Lifetime lifetime, CopyLocalFilesCaches copyLocalCaches, ISolution solution, IShellLocks locks)
    {
      myLifetime = lifetime;
      myCopyLocalCaches = copyLocalCaches;
      mySolution = solution;
      myLocks = locks;
    }

    /// <summary>
    /// myData is only assigned inside the queued fill, so the first read starts Refresh and may
    /// return null; the Data change raised after that fill tells bindings to read again.
    /// </summary>
    public CopyLocalFilesTreeViewModel Data
    {
      get
      {
        if (myData == null)
          Refresh();
        return myData;
      }
    }

    /// <summary>
    /// IsConsistent, MaxDataNumber and AnalyzedDataNumber share one lock; each setter raises
    /// PropertyChanged outside it, and only when the value actually changes.
    /// </summary>
    public bool IsConsistent
    {
      get
      {
        lock (myIsConsistentSync)
          return myIsConsistent;
      }
      private set
      {
        lock (myIsConsistentSync)
        {
          if (value == myIsConsistent)
            return;
          myIsConsistent = value;
        }
        OnPropertyChanged(nameof(IsConsistent));
      }
    }

    public int MaxDataNumber
    {
      get
      {
        lock (myIsConsistentSync)
          return myMaxDataCount;
      }
      private set
      {
        lock (myIsConsistentSync)
        {
          if (value == myMaxDataCount)
            return;
          myMaxDataCount = value;
        }
        OnPropertyChanged(nameof(MaxDataNumber));
      }
    }

    public int AnalyzedDataNumber
    {
      get
      {
        lock (myIsConsistentSync)
          return myAnalyzedDataNumber;
      }
      private set
      {
        lock (myIsConsistentSync)
        {
          if (value == myAnalyzedDataNumber)
            return;
          myAnalyzedDataNumber = value;
        }
        OnPropertyChanged(nameof(AnalyzedDataNumber));
      }
    }

    /// <summary>
    /// Filter flags are read from the descriptor inside the queued fill, so each fill uses the
    /// flags current when it runs, not when Refresh was called.
    /// </summary>
    private void Refresh()
    {
      // myModel is null until the first fill has run, and until then there is nothing to clear or
      // announce.
      if (myModel != null)
      {
        // Clean removes only the nodes this model inserted itself; the tree shows empty until the
        // queued fill below, which cleans again before it inserts, fills it anew.
        myModel.Clean();
        myModel.Update();
        OnPropertyChanged(nameof(Data));
      }

      IsConsistent = false;
      // Projects are read under the read lock; building the tree is queued as separate work
      // instead of running inside this callback.
      myLocks.ExecuteOrQueueReadLock(myLifetime, "HandleShowCopyLocalFilesCommand::1", () =>
      {
        // Keyed by Guid so cache keys can be matched to projects; ToDictionary needs these Guids
        // to be distinct.
        var projects = mySolution.GetAllProjects().Where(project => project.IsProjectForBuilding()).ToDictionary(x => x.Guid);
        myLocks.Queue(myLifetime, "HandleShowCopyLocalFilesCommand::2", () =>
        {
          var copyLocalCachesPerProjects = GetDataPerProjects(myCopyLocalCaches.GetAllValues(), projects);

          // Created once, on the first fill, and kept for myLifetime; later fills reuse them, so
          // the filter flags held by the descriptor stay as set across refreshes.
          if (myModel == null)
          {
            myModel = new TreeSimpleCleanableModel();
            myDescr = new CopyLocalFilesTreeDescriptor(myLifetime, mySolution, myModel);
            myDescr.RefreshRequested.Advise(myLifetime, Refresh);
            myData = new CopyLocalFilesTreeViewModel(myDescr);
          }
          // Each fill starts from an empty model: fills queued by refreshes close together (or by
          // reads of Data before the first fill ran) would otherwise insert their nodes twice.
          myModel.Clean();

          bool showOnlyInconsistentItems =
            myDescr != null && myDescr.ShowOnlyInconsistentItems;

          bool showOnlyInvalidItems =
            myDescr != null && myDescr.ShowOnlyInvalidItems;
          bool showOnlyRedundant =
            myDescr != null && myDescr.ShowOnlyRedundant;

          // With no filter on, every project, configuration and file is inserted; otherwise only
          // matching files are inserted, along with their parents.
          bool showAllTreeItems = myDescr == null
                                  || (!myDescr.ShowOnlyInconsistentItems &&
                                      !myDescr.ShowOnlyInvalidItems &&
                                      !myDescr.ShowOnlyRedundant); // Default state


          foreach (var copyLocalResultsPerProject in copyLocalCachesPerProjects.OrderBy(x => x.Key.Name))
          {
            var project = copyLocalResultsPerProject.Key;
            bool hasItems = false;
            if (showAllTreeItems)
              myModel.Insert(null, project);
            foreach (var copyTasksInfoForConfig in copyLocalResultsPerProject.Value)
            {
              if (showAllTreeItems)
              {
                myModel.Insert(project, copyTasksInfoForConfig);
                // In the full view a configuration without CopyTasksInfo is shown as a childless
                // node; filtered views skip it.
                if (copyTasksInfoForConfig.CopyTasksInfo == null)
                  continue;
              }

              if (copyTasksInfoForConfig.CopyTasksInfo != null)
              {
                var copyTaskGlobalPropertiesModel = copyTasksInfoForConfig.CopyTasksInfo.CopyTaskGlobalProperties;
                // True only when global properties exist and SkipCopyUnchangedFiles is set to
                // true; a missing model or an unset value gives false.
                var skipCopyToOutDirItemsWithIdenticalItemInSrcDir = copyTaskGlobalPropertiesModel is { SkipCopyUnchangedFiles: not null }
                                                                     && copyTaskGlobalPropertiesModel.SkipCopyUnchangedFiles.Value;

                foreach (var copyTaskResultModel in copyTasksInfoForConfig.CopyTasksInfo.CopyTaskResults)
                {
                  var vm = new CopyTaskResultViewModel(myLifetime, project, copyTaskResultModel);
                  var consistent = FilesUtil.AreFilesConsistent(skipCopyToOutDirItemsWithIdenticalItemInSrcDir,
                    FileSystemPath.Parse(copyTaskResultModel.Source), FileSystemPath.Parse(copyTaskResultModel.Destination),
                    copyTaskResultModel.SourceTimestamp, copyTaskResultModel.DestinationTimestamp);
                  vm.IsConsistent.Value = consistent;
                  if (showAllTreeItems)
                  {
                    myModel.Insert(copyTasksInfoForConfig, vm);
                  }
                  else
                  {
                    // A file stays if it matches any filter that is on: with inconsistent and
                    // redundant both on, a consistent redundant file is shown, while a consistent,
                    // valid, non-redundant one is not.
                    if ((!consistent && showOnlyInconsistentItems)
                      || (!copyTaskResultModel.IsValid && showOnlyInvalidItems)
                      || (copyTaskResultModel.Redundant && showOnlyRedundant))
                    {
                      // The project and this configuration are inserted only before the project's
                      // first matching file, so no empty branch is added; hasItems is kept per
                      // project.
                      if (!hasItems)
                      {
                        myModel.Insert(null, project);
                        myModel.Insert(project, copyTasksInfoForConfig);
                      }
                      hasItems = true;
                      myModel.Insert(copyTasksInfoForConfig, vm);
                    }
                  }
                }
              }
            }
          }
          // Queued after the fill, so the Data change comes only once every node of this fill is
          // in the model.
          myLocks.Queue(myLifetime, "update model", () =>
          {
            OnPropertyChanged(nameof(Data));
          });
        });
      });
    }

    // text in project model key is combined with {solution path}:{project guid}:{platform}:{configuration}
    // but solution path could contain any chars, so the three parts are read from its end
    private static readonly Regex ourProjectKeyRegex = new(@"(?<projectGuid>[^""|<>?*:]*):(?<platform>[^""|<>?*:]*):(?<configuration>[^""|<>?*:]*)$");

    /// <summary>
    /// Groups cache entries by project, keeping cache order within each project. The key regex
    /// reads from the end, so colons in the solution path do no harm:
    /// "C:\Work\App.sln:{guid}:x64:Release" gives platform x64 and configuration Release. An entry
    /// is dropped if its key doesn't match, its Guid doesn't parse, or its project isn't buildable.
    /// </summary>
    private static Dictionary<IProject, List<CopyTasksInfoForConfig>> GetDataPerProjects(
      List<KeyValuePair<string, CopyTasksInfo>> data, Dictionary<Guid, IProject> projects)
    {
      var copyLocalCachesPerProject = new Dictionary<IProject, List<CopyTasksInfoForConfig>>();
      foreach (var keyValuePair in data)
      {
        var key = keyValuePair.Key;
        var match = ourProjectKeyRegex.Match(key);
        if (match.Success &&
            Guid.TryParse(match.Groups["projectGuid"].Value, out var projectGuid) &&
            projects.TryGetValue(projectGuid, out var project))
        {
          var configuration = match.Groups["configuration"].Value;
          var platform = match.Groups["platform"].Value;
          if (!copyLocalCachesPerProject.TryGetValue(project, out var list))
          {
            list = [];
            copyLocalCachesPerProject[project] = list;
          }
          list.Add(new CopyTasksInfoForConfig(platform, configuration, keyValuePair.Value));
        }
      }
      return copyLocalCachesPerProject;
    }


    private readonly object myIsConsistentSync = new();
    private readonly Lifetime myLifetime;
    private readonly CopyLocalFilesCaches myCopyLocalCaches;
    private readonly ISolution mySolution;
    private readonly IShellLocks myLocks;
    /// <summary>
    /// Cleaned and refilled by every fill; the descriptor and myData both show this same model.
    /// </summary>
    private TreeSimpleCleanableModel myModel;
    private CopyLocalFilesTreeViewModel myData;
    private bool myIsConsistent;
    private int myMaxDataCount;
    private int myAnalyzedDataNumber;
    /// <summary>
    /// Holds the filter flags; null until the first fill.
    /// </summary>
    private CopyLocalFilesTreeDescriptor myDescr;
  }
}
