/*
 * Keeps a persisted history of profiling configurations and opened snapshot files, and turns it
 * into presentation nodes and a profile menu. Update methods change the in-memory lists under
 * their own locks, mark them dirty and ask for a delayed Sync. Sync reads the XML file, or a copy
 * found in older settings folders, and replaces each list with the file content unless that list
 * is dirty. It writes the file back when something was dirty or a legacy copy was read, then fires
 * Changed. File-system changes to the storage file also trigger Sync, and one last Sync runs when
 * the lifetime ends unless storage is read-only.
 */
namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Xml;

  using JetBrains.Annotations;
  using JetBrains.Application;
  using JetBrains.Application.BuildScript;
  using JetBrains.Application.BuildScript.Application;
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.Application.Components;
  using JetBrains.Application.Configuration;
  using JetBrains.Application.Environment.Components;
  using JetBrains.Application.FileSystemTracker;
  using JetBrains.Application.Threading;
  using JetBrains.Application.changes;
  using JetBrains.DataFlow;
  using JetBrains.Lifetimes;
  using JetBrains.Profiler;
  using JetBrains.Profiler.Configuration;
  using JetBrains.Profiler.Configuration.Argument;
  using JetBrains.Profiler.Configuration.HostParameters;
  using JetBrains.Profiler.Configuration.Info;
  using JetBrains.Profiler.Configuration.Options;
  using JetBrains.Profiler.Factories;
  using JetBrains.Profiler.Util;
  using JetBrains.Profiler.Windows.Argument;
  using JetBrains.Profiler.Windows.Argument.Presenter;
  using JetBrains.Profiler.Windows.Info.Presenter;
  using JetBrains.Profiler.Windows.Options.Presenter;
  using JetBrains.Profiler.Zones;
  using JetBrains.UI.Icons;
  using JetBrains.Util;
  using JetBrains.Util.Logging;

  [ZoneMarker]
  [ShellComponent]
  internal sealed class HistoryManager : IHistoryManager, IRequire<IProfilerZone>
  {
    /// <summary>
    /// Upper bound on stored configurations; ReorderAndTrimConfigurations keeps only this many
    /// after every change or reload.
    /// </summary>
    private const int MaxHistorySize = 256;
    /// <summary>
    /// Upper bound on stored snapshot entries, applied by ReorderAndTrimSnapshots in the same way.
    /// </summary>
    private const int MaxSnapshotSize = 64;
    /// <summary>
    /// Joined to the per-wave settings folder to form the default storage path, and also looked for
    /// in older wave folders when that file is missing.
    /// </summary>
    private const string HistoryFileName = "History.xml";

    [NotNull]
    private static readonly ILogger ourLogger = Logger.GetLogger<HistoryManager>();

    /// <summary>
    /// The Changed signal is made read-only with this token, and Sync passes the same token when it
    /// fires the signal.
    /// </summary>
    [NotNull]
    private static readonly StandardPreconditions.ReadonlyToken ourReadonly = new StandardPreconditions.ReadonlyToken("HistoryManager.Readonly");

    /// <summary>
    /// These tag names are used both when reading and when writing; entries stored under other tags
    /// are not read back.
    /// </summary>
    private const string TagConfiguration = "Configuration";
    private const string TagConfigurationInfoItem = "HistoryItem";
    private const string TagConfigurationInfoList = "HistoryList";
    private const string TagSnapshotInfoItem = "RecentItem";
    private const string TagSnapshotInfoList = "RecentList";
    [NotNull]
    private readonly AnyProductSettingsLocation myAnyProductSettingsLocation;

    [NotNull]
    private readonly ISimpleSignal myChanged;

    [NotNull]
    private readonly IFileSystemTracker myFileSystemTracker;

    [NotNull]
    private readonly IHostManager myHostManager;

    /// <summary>
    /// Holds the lifetime of the pending delayed sync. Each Next call ends the previous lifetime,
    /// so only the latest queued sync stays alive.
    /// </summary>
    [NotNull]
    private readonly SequentialLifetimes mySyncDisposable;

    [NotNull]
    private readonly IThreading myThreading;

    [NotNull]
    private readonly HostInfo myApplicationHostInfo;

    /// <summary>
    /// Holds the registration on the file tracker for the current storage path; moving to a new
    /// path ends the old lifetime, which unadvises the old cookie.
    /// </summary>
    [NotNull]
    private readonly SequentialLifetimes myTrackerDisposable;

    [NotNull]
    private readonly List<ConfigurationInfo> myConfigurations = new List<ConfigurationInfo>();

    /// <summary>
    /// True while the configurations list has changes not yet written. Sync then keeps the
    /// in-memory list instead of reloading it from the file.
    /// </summary>
    private bool myConfigurationsDirty;
    /// <summary>
    /// Last timestamp handed out by GetNow, so that the stamps it returns keep rising.
    /// </summary>
    private long myLastNow;

    [NotNull]
    private readonly List<SnapshotInfo> mySnapshots = new List<SnapshotInfo>();

    private bool mySnapshotsDirty;
    [NotNull]
    private FileSystemPath myStorage;

    public HistoryManager(
      Lifetime lifetime,
      [NotNull] IHostManager hostManager,
      [NotNull] IFileSystemTracker fileSystemTracker,
      [NotNull] IThreading threading,
      [NotNull] HostInfo applicationHostInfo,
      [NotNull] ProductSettingsLocation productSettingsLocation,
      [NotNull] AnyProductSettingsLocation anyProductSettingsLocation)
    {
      if (hostManager == null)
        throw new ArgumentNullException(nameof(hostManager));
      if (threading == null)
        throw new ArgumentNullException(nameof(threading));
      if (applicationHostInfo == null)
        throw new ArgumentNullException(nameof(applicationHostInfo));
      if (fileSystemTracker == null)
        throw new ArgumentNullException(nameof(fileSystemTracker));
      if (productSettingsLocation == null)
        throw new ArgumentNullException(nameof(productSettingsLocation));
      if (anyProductSettingsLocation == null)
        throw new ArgumentNullException(nameof(anyProductSettingsLocation));
      myHostManager = hostManager;
      myFileSystemTracker = fileSystemTracker;
      myThreading = threading;
      myApplicationHostInfo = applicationHostInfo;
      myAnyProductSettingsLocation = anyProductSettingsLocation;

      // Consumers subscribe to this signal; it fires at the end of each Sync that gets past
      // opening the file.
      myChanged = new SimpleSignal(lifetime, "HistoryManager.Changed").EnsureReadonly(lifetime, ourReadonly);
      mySyncDisposable = new SequentialLifetimes(lifetime);
      myTrackerDisposable = new SequentialLifetimes(lifetime);

      // Default location: the file name inside the per-wave user settings folder, looked up for
      // any product version.
      myStorage = GetPerWaveLocation(myAnyProductSettingsLocation).Combine(HistoryFileName);
      // The handler reads the myStorage field on each call, so after the Storage setter changes
      // the path, deltas are matched against the new file. Each matching delta starts a Sync,
      // which loads changes made by another writer.
      fileSystemTracker.Changed.Advise(
        lifetime,
        change =>
          {
            foreach (var changeDelta in change.Deltas)
            {
              var systemProperty = changeDelta.FindChangeDelta(myStorage);
              if (systemProperty != null)
                Sync();
            }
          });
      // Registers for changes on the storage file and runs the first Sync, so the history is
      // loaded during construction.
      AdviseFileSystemTracker();
      // Final flush when the lifetime ends. Errors are logged and swallowed so that they do not
      // interrupt shutdown, and nothing is written when storage is read-only.
      lifetime.AddAction(
        () =>
          {
            if (!ReadOnlyStorage)
              ourLogger.CatchSilent(Sync);
          });
    }

    /// <summary>
    /// When true, Sync still loads the file but never writes it, including on shutdown.
    /// </summary>
    public bool ReadOnlyStorage { get; set; }

    public FileSystemPath Storage
    {
      get { return myStorage; }
      // Relative paths are rejected with FileNotFoundException. Re-advising the tracker also runs
      // Sync right away: clean lists are reloaded from the new file, and dirty lists are written
      // to it.
      set
        {
          if (!value.IsAbsolute)
            throw new FileNotFoundException("Absolute path is required");
          myStorage = value;
          AdviseFileSystemTracker();
        }
    }

    /// <summary>
    /// Marking both lists dirty makes the next Sync write an empty history instead of reloading the
    /// old entries from the file.
    /// </summary>
    public void Clear()
    {
      lock (myConfigurations)
      {
        myConfigurations.Clear();
        myConfigurationsDirty = true;
      }

      lock (mySnapshots)
      {
        mySnapshots.Clear();
        mySnapshotsDirty = true;
      }

      SyncRequest();
    }

    public ISimpleSignal Changed
    {
      get { return myChanged; }
    }

    /// <summary>
    /// A null oldConfiguration means insert or refresh newConfiguration itself, and a null
    /// newConfiguration means remove only. Every entry equal to the old configuration is removed,
    /// and the first of them is reused so the timestamps it already has are kept. A new entry
    /// always gets both timestamps, whatever the flags say. Example: the stored A has edit 100 and
    /// launch 200; updating A to B with UpdateLaunchTime leaves edit 100 and sets launch to now.
    /// </summary>
    public void UpdateConfiguartion([CanBeNull] ProfileConfiguration oldConfiguration, [CanBeNull] ProfileConfiguration newConfiguration, UpdateConfigurationFlags flags)
    {
      if (oldConfiguration == null)
        oldConfiguration = newConfiguration;
      lock (myConfigurations)
      {
        ConfigurationInfo existingInfo = null;
        if (oldConfiguration != null)
        {
          existingInfo = myConfigurations.FirstOrDefault(x => oldConfiguration.Equals(x.Configuration));
          myConfigurations.RemoveAll(x => oldConfiguration.Equals(x.Configuration));
        }

        if (newConfiguration != null)
        {
          if (existingInfo == null)
          {
            existingInfo = new ConfigurationInfo();
            flags = UpdateConfigurationFlags.UpdateEditTime | UpdateConfigurationFlags.UpdateLaunchTime;
          }


          // A clone is stored, not the caller's object.
          existingInfo.Configuration = newConfiguration.Clone();

          long now = GetNow();
          if ((flags & UpdateConfigurationFlags.UpdateEditTime) != 0)
            existingInfo.LastEditTicks = now;
          if ((flags & UpdateConfigurationFlags.UpdateLaunchTime) != 0)
            existingInfo.LastLaunchTicks = now;

          myConfigurations.Add(existingInfo);
        }

        ReorderAndTrimConfigurations();
        myConfigurationsDirty = true;
      }

      SyncRequest();
    }

    /// <summary>
    /// Works like UpdateConfiguartion, except that paths must be absolute. Stored strings are
    /// parsed back with TryParse and compared with == against oldSnapshot. A brand-new entry gets
    /// no forced timestamp, so LastOpenTicks stays 0 unless UpdateLastOpenTime is set. With
    /// UpdateConfiguration, a null configuration clears the configuration stored on the entry.
    /// </summary>
    public void UpdateSnapshot([CanBeNull] FileSystemPath oldSnapshot, [CanBeNull] FileSystemPath newSnapshot, UpdateSnapshotFlags flags, [CanBeNull] ProfileConfiguration configuration)
    {
      if (oldSnapshot.IsNullOrEmpty())
        oldSnapshot = newSnapshot;
      lock (mySnapshots)
      {
        SnapshotInfo existingInfo = null;
        if (!oldSnapshot.IsNullOrEmpty())
        {
          if (!oldSnapshot.IsAbsolute)
            throw new FileNotFoundException("Absolute path is required");
          existingInfo = mySnapshots.FirstOrDefault(x => FileSystemPath.TryParse(x.SnapShot) == oldSnapshot);
          mySnapshots.RemoveAll(x => FileSystemPath.TryParse(x.SnapShot) == oldSnapshot);
        }

        if (!newSnapshot.IsNullOrEmpty())
        {
          if (!newSnapshot.IsAbsolute)
            throw new FileNotFoundException("Absolute path is required");
          if (existingInfo == null)
            existingInfo = new SnapshotInfo();
          existingInfo.SnapShot = newSnapshot.FullPath;

          long now = GetNow();
          if ((flags & UpdateSnapshotFlags.UpdateLastOpenTime) != 0)
            existingInfo.LastOpenTicks = now;

          if ((flags & UpdateSnapshotFlags.UpdateConfiguration) != 0)
            existingInfo.Configuration = configuration != null ? configuration.Clone() : null;

          mySnapshots.Add(existingInfo);
        }

        ReorderAndTrimSnapshots();
        mySnapshotsDirty = true;
      }

      SyncRequest();
    }

    /// <summary>
    /// Both lists are copied under their locks, so the presentation work below runs without holding
    /// either lock. The static overload receives the presenter functions as delegates.
    /// </summary>
    public void Generate(int maxConfigurations, int maxSnapshots, out IHistoryNode[] histories, out IRecentNode[] recents)
    {
      ConfigurationInfo[] elements;
      lock (myConfigurations)
      {
        elements = myConfigurations.ToArray();
      }

      SnapshotInfo[] sortedRecets;
      lock (mySnapshots)
      {
        sortedRecets = mySnapshots.ToArray();
      }

      // Presentation
      Generate(myHostManager, elements, sortedRecets, maxConfigurations, maxSnapshots, x => ArgumentsPresenter.GetTitleValue(x), x => ArgumentsPresenter.GetTitleProperties(x), x => InfoPresenter.GetProperties(x), (x, y) => x.CreateDefaultPresentation(y), x => CoreOptionsPresenter.GetProperties(x), x => HostOptionsPresenter.GetProperties(x), out histories, out recents);
    }

    /// <summary>
    /// Registers for changes on the current myStorage. Next ends the previous registration's
    /// lifetime, which unadvises its cookie, so only one path is tracked at a time. Sync then loads
    /// from the new path.
    /// </summary>
    private void AdviseFileSystemTracker()
    {
      FileSystemTrackerRequestCookie cookie = myFileSystemTracker.AdviseFileChanges(myStorage);
      myTrackerDisposable.Next(
        x =>
          {
            x.AddAction(() => myFileSystemTracker.UnadviseChanges(new[] { cookie }));
          });
      Sync();
    }

    /// <summary>
    /// Returns strictly increasing ticks even when the clock repeats a value or goes back. Example:
    /// myLastNow is 1000 and DateTime.Now.Ticks returns 1000 or 990, so 1001 is returned and
    /// stored.
    /// </summary>
    private long GetNow()
    {
      long now = DateTime.Now.Ticks;
      if (now <= myLastNow)
        now = myLastNow + 1;
      myLastNow = now;
      return now;
    }

    /// <summary>
    /// Builds the history nodes and recent-snapshot nodes from copies of both lists. Configurations
    /// are grouped by argument factory and title value, and path-like titles are shortened against
    /// other titles of the same factory. Each group becomes one node, with per-configuration
    /// Differences when the group holds more than one. Nodes are ordered by their newest launch.
    /// </summary>
    private static void Generate([NotNull] IHostManager hostManager, [NotNull] IEnumerable<ConfigurationInfo> sortedHistoryes, [NotNull] IEnumerable<SnapshotInfo> sortedRecets, int maxConfigurations,
                                 int maxSnapshots, [NotNull] Func<IArgument, TitleProperty> argumentTitleValue, [NotNull] Func<IArgument, IEnumerable<DescriptionProperty>> argumentTitlePresentation,
                                 [NotNull] Func<IInfo, IEnumerable<DescriptionProperty>> infoPresentation, [NotNull] Func<IHostParametersFactory, IHostParameters, IEnumerable<DescriptionProperty>> hostParametersPresentation,
                                 [NotNull] Func<ICoreOptions, IEnumerable<DescriptionProperty>> coreOptionsPresentation, [NotNull] Func<IHostOptions, IEnumerable<DescriptionProperty>> hostOptionsPresentation,
                                 [NotNull] out IHistoryNode[] histories, [NotNull] out IRecentNode[] recents)
    {
      if (hostManager == null)
        throw new ArgumentNullException(nameof(hostManager));
      if (sortedHistoryes == null)
        throw new ArgumentNullException(nameof(sortedHistoryes));
      if (sortedRecets == null)
        throw new ArgumentNullException(nameof(sortedRecets));
      if (argumentTitleValue == null)
        throw new ArgumentNullException(nameof(argumentTitleValue));
      if (argumentTitlePresentation == null)
        throw new ArgumentNullException(nameof(argumentTitlePresentation));
      if (infoPresentation == null)
        throw new ArgumentNullException(nameof(infoPresentation));
      if (hostParametersPresentation == null)
        throw new ArgumentNullException(nameof(hostParametersPresentation));
      if (coreOptionsPresentation == null)
        throw new ArgumentNullException(nameof(coreOptionsPresentation));
      if (hostOptionsPresentation == null)
        throw new ArgumentNullException(nameof(hostOptionsPresentation));

      // One counter is shared by the recents attached to choices and the top-level recents, so
      // every recent node gets its own id within a single call.
      Int32Ref recentId = new Int32Ref();
      SnapshotInfo[] sortedRecetsArr = sortedRecets.ToArray();

      // Only the first maxConfigurations entries, in list order, are presented. An entry whose
      // configuration has no argument throws here.
      var titledHistories = sortedHistoryes.Take(maxConfigurations).Select(x =>
      {
        IArgument argument = x.Configuration.Argument;
        if (argument == null)
          throw new NullReferenceException();
        IArgumentFactory factory = hostManager.GetArgumentFactory(argument.GetType());

        return new
        {
          History = x,
          Factory = factory,
          TitleValue = argumentTitleValue(argument)
        };
      }).ToArray();

      // Shortable titles are grouped per factory, so paths are compacted only against titles of
      // the same kind.
      var shortableTitlesByFactory = new OneToListMap<IArgumentFactory, TitleProperty>();
      foreach (var item in titledHistories)
      {
        if (item.TitleValue != null && (item.TitleValue.Flags & TitlePropertyFlags.Shortable) != 0)
          shortableTitlesByFactory.Add(item.Factory, item.TitleValue);
      }

      var translate = new Dictionary<TitleProperty, string>();
      foreach (var historyPair in shortableTitlesByFactory)
      {
        IList<TitleProperty> shortableTitleValues = historyPair.Value;
        // The loop below reads the result by position, so it relies on one shortened string per
        // input, in input order.
        string[] shortenItems = EllipsisUtil.CompactPathsSeparately("…", shortableTitleValues.Select(y => y.DisplayValue).ToArray());

        for (int i = 0; i < shortableTitleValues.Count; i++)
          translate.Add(shortableTitleValues[i], shortenItems[i]);
      }

      // PairComparer matches keys by factory reference and title Value. Configurations with the
      // same factory and target therefore land in one group, even though their display text was
      // shortened.
      var map = new OneToListMap<Pair<IArgumentFactory, TitleProperty>, ConfigurationInfo>(PairComparer.Instance);
      CollectionUtil.ForEach(
        titledHistories,
        x =>
          {
            TitleProperty titleValue = x.TitleValue;
            string shortenTitleValue;
            if (titleValue != null && translate.TryGetValue(titleValue, out shortenTitleValue))
              titleValue = new TitleProperty(titleValue.Value, TitlePropertyFlags.None, shortenTitleValue, titleValue.DisplayValue);

            map.Add(new Pair<IArgumentFactory, TitleProperty>(x.Factory, titleValue), x.History);
          });

      int configurationId = 0;
      Int32Ref choiceId = new Int32Ref();
      var nodesWithLastLaunch = new List<Pair<long, IHistoryNode>>();

      foreach (var historyPair in map)
      {
        ICollection<ConfigurationInfo> elements = historyPair.Value;
        // Every group gets at least one entry from the Add above, so an empty group cannot occur
        // here.
        if (elements.Count == 0)
          throw new IndexOutOfRangeException();

        ProfileConfiguration[] configurations = elements.Select(x => x.Configuration).ToArray();
        // Each collector is built from the configurations in element order; the PropertySets[y]
        // lookups below depend on that order.
        var hostParameters = new DescriptionPropertyCollector(configurations.Select(x => x.HostParameters).Select(x =>
                                                                                                            {
                                                                                                              IHostParametersFactory factory = hostManager.GetHostParametersFactory(x.GetType());
                                                                                                              return new Pair<string, IEnumerable<DescriptionProperty>>(factory.DisplayName, hostParametersPresentation(factory, x));
                                                                                                            }));
        var argument = new DescriptionPropertyCollector(configurations.Select(x => x.Argument).Select(x =>
                                                                                                {
                                                                                                  IArgumentFactory factory = hostManager.GetArgumentFactory(x.GetType());
                                                                                                  return new Pair<string, IEnumerable<DescriptionProperty>>(factory.DisplayName, argumentTitlePresentation(x));
                                                                                                }));
        var info = new DescriptionPropertyCollector(configurations.Select(x => x.Info).Select(x =>
                                                                                        {
                                                                                          IInfoFactory factory = hostManager.GetInfoFactory(x.GetType());
                                                                                          return new Pair<string, IEnumerable<DescriptionProperty>>(factory.DisplayName, infoPresentation(x));
                                                                                        }));
        var coreOptions = new DescriptionPropertyCollector(configurations.Select(x => x.CoreOptions).Select(x =>
                                                                                                      {
                                                                                                        // Core options may be missing; the placeholder keeps
                                                                                                        // one property set per configuration so the indexes
                                                                                                        // stay aligned with elements.
                                                                                                        if (x == null)
                                                                                                          return new Pair<string, IEnumerable<DescriptionProperty>>("Core options", EmptyArray<DescriptionProperty>.Instance);
                                                                                                        ICoreOptionsFactory factory = hostManager.GetCoreOptionsFactory(x.GetType());
                                                                                                        return new Pair<string, IEnumerable<DescriptionProperty>>(factory.DisplayName, coreOptionsPresentation(x));
                                                                                                      }));
        var hostOptions = new DescriptionPropertyCollector(configurations.Select(x => x.HostOptions).Select(x =>
                                                                                                      {
                                                                                                        // Same placeholder for missing host options, for the
                                                                                                        // same alignment reason.
                                                                                                        if (x == null)
                                                                                                          return new Pair<string, IEnumerable<DescriptionProperty>>("Host options", EmptyArray<DescriptionProperty>.Instance);
                                                                                                        IHostOptionsFactory factory = hostManager.GetHostOptionsFactory(x.GetType());
                                                                                                        return new Pair<string, IEnumerable<DescriptionProperty>>(factory.DisplayName, hostOptionsPresentation(x));
                                                                                                      }));

        IHistorySet[] differences = EmptyArray<IHistorySet>.Instance;
        // Only groups with more than one configuration get Differences, each entry with its own
        // Choice. A single configuration puts its Choice directly on the node instead.
        bool notOne = elements.Count > 1;
        if (notOne)
        {
          List<Pair<long, IHistorySet>> entries = new List<Pair<long, IHistorySet>>();

          entries.AddRange(elements.Select((x, y) => new Pair<long, IHistorySet>(x.LastLaunchTicks, new HistorySet
                                                                                                    {
                                                                                                      Choice = GetHistoryChoice(choiceId, recentId, sortedRecetsArr, x),
                                                                                                      HostParameters = hostParameters.PropertySets[y],
                                                                                                      Argument = argument.PropertySets[y],
                                                                                                      Info = info.PropertySets[y],
                                                                                                      CoreOptions = coreOptions.PropertySets[y],
                                                                                                      HostOptions = hostOptions.PropertySets[y]
                                                                                                    })));

          // The negated comparison sorts newest launch first. Example: launch ticks 300, 100, 200
          // are ordered 300, 200, 100.
          entries.Sort((x, y) => -x.First.CompareTo(y.First));
          differences = entries.Select(x => x.Second).ToArray();
        }

        TitleProperty title = historyPair.Key.Second;
        // A group is ranked by the latest launch among its configurations.
        nodesWithLastLaunch.Add(new Pair<long, IHistoryNode>(elements.Select(x => x.LastLaunchTicks).Max(),
                                              new HistoryNode
                                              {
                                                Choice = notOne ? null : GetHistoryChoice(choiceId, recentId, sortedRecetsArr, elements.First()),
                                                HostParameters = hostParameters.MainPropertySet,
                                                Argument = argument.MainPropertySet,
                                                Info = info.MainPropertySet,
                                                CoreOptions = coreOptions.MainPropertySet,
                                                HostOptions = hostOptions.MainPropertySet,
                                                Id = ++configurationId,
                                                Title = new HistoryProperty
                                                        {
                                                          Name = historyPair.Key.First.DisplayName,
                                                          Value = title != null ? title.DisplayValue : "",
                                                          TooltipValue = title != null ? title.TooltipValue : "",
                                                        },
                                                Differences = differences
                                              }));
      }

      nodesWithLastLaunch.Sort((x, y) => -x.First.CompareTo(y.First));
      histories = nodesWithLastLaunch.Select(x => x.Second).ToArray();

      // Only the first maxSnapshots snapshots are shown. Their ids continue from the recentId
      // counter already advanced by the choices above.
      recents = sortedRecetsArr.Take(maxSnapshots).Select(recent => MakeNode(recent, recentId)).ToArray();
    }

    /// <summary>
    /// Pairs every host-parameters factory group with every argument factory, drops nulls and
    /// duplicates, and keeps pairs whose argument factory's ProfileMode is in profileModes. Two
    /// argument factory types are excluded by type name. Menu ids start at 1 and follow the
    /// filtered order.
    /// </summary>
    public void GenerateMenu(FileSystemPath workFolder, ProfileMode[] profileModes, out IProfileMenuNode[] profiles)
    {
      if (workFolder == null)
        throw new ArgumentNullException(nameof(workFolder));
      IEnumerable<ProfileGroup> raw = myHostManager.HostParametersFactories.SelectMany(x => myHostManager.ArgumentFactories, (x, y) => new ProfileGroup(myHostManager.GetHostParametersFactoryGroup(x.RelatedType), y)).WhereNotNull().Distinct();
      // The distinct pairs are materialized once before filtering and numbering.
      IEnumerable<ProfileGroup> unique = new List<ProfileGroup>(raw);

      int id = 0;
      profiles = unique.Where(g => profileModes.Contains(g.ArgumentFactory.ProfileMode)).Where(g => g.ArgumentFactory.GetType().Name != "MonoArgumentFactory" && g.ArgumentFactory.GetType().Name != "UnityArgumentFactory").Select(
        g =>
          {
            var info = GetInfo(g.ArgumentFactory);
            return new ProfileMenuNode
                   {
                     Id = ++id,
                     Name = info.Item1.CapitalizeWords(),
                     Image = info.Item2,
                     Description = info.Item3,
                     Group = g
                   };
          }).ToArray();
    }

    /// <summary>
    /// Only EverythingArgument gets a description; every other factory gets null.
    /// </summary>
    private static Tuple<string, IconId, string> GetInfo(IArgumentFactory argumentFactory)
    {
      string description = argumentFactory.RelatedType == typeof (EverythingArgument) ? "Profile any .NET process that you start" : null;
      return new Tuple<string, IconId, string>(argumentFactory.DisplayName, argumentFactory.DisplayImage, description);
    }

    /// <summary>
    /// The configuration is cloned once and that clone is used both as the choice's configuration
    /// and for matching the snapshots recorded with it. Timestamps are converted with ToJavaTime,
    /// and each call advances choiceId by one.
    /// </summary>
    [NotNull]
    private static IHistoryChoice GetHistoryChoice([NotNull] Int32Ref choiceId, [NotNull] Int32Ref recentId, [NotNull] IEnumerable<SnapshotInfo> sortedRecets, [NotNull] ConfigurationInfo configurationInfo)
    {
      ProfileConfiguration configuration = configurationInfo.Configuration.Clone();
      return new HistoryChoice
             {
               Id = ++choiceId.Value,
               LastLaunch = new DateTime(configurationInfo.LastLaunchTicks).ToJavaTime(),
               LastEdit = new DateTime(configurationInfo.LastEditTicks).ToJavaTime(),
               Configuration = configuration,
               Recents = CollectChooses(sortedRecets, configuration, recentId)
             };
    }

    /// <summary>
    /// The stored path string is parsed with Parse, not TryParse. Existence and size are read from
    /// disk at the time the node is built, and each node advances recentId.
    /// </summary>
    private static IRecentNode MakeNode(SnapshotInfo snapshotInfo, Int32Ref recentId)
    {
      var indexFile = FileSystemPath.Parse(snapshotInfo.SnapShot);
      return new RecentNode
             {
               Name = indexFile.Name,
               Path = indexFile.Directory.FullPath,
               Exists = indexFile.ExistsFile,
               Size  = CalculateSnapshotSize(indexFile),
               Choice = new RecentChoice
                        {
                          Id = ++recentId.Value,
                          LastOpen = new DateTime(snapshotInfo.LastOpenTicks).ToJavaTime(),
                          SnapShot = indexFile,
                          Configuration = snapshotInfo.Configuration
                        }
             };
    }

    /// <summary>
    /// Sums the lengths of the files in the same folder whose names are the index file name plus
    /// "." and any suffix. Example: for "run.dcvr" these are the files matching "run.dcvr.*". A
    /// missing index file gives 0, even if such files exist.
    /// </summary>
    private static long CalculateSnapshotSize(FileSystemPath indexFile)
    {
      if (indexFile == null)
        throw new ArgumentNullException(nameof(indexFile));

      if (!indexFile.ExistsFile)
        return 0;

      return indexFile.Directory.GetChildFiles(indexFile.Name + ".*", PathSearchFlags.IncludeFiles).Sum(x => x.GetFileLength());
    }

    /// <summary>
    /// Only snapshots that were saved with a configuration, and whose configuration equals the
    /// given one, are returned. Each one takes the next recent id.
    /// </summary>
    private static IRecentNode[] CollectChooses(IEnumerable<SnapshotInfo> sortedRecets, IEquatable<ProfileConfiguration> configuration, Int32Ref id)
    {
      return sortedRecets
        .Where(x => x.Configuration != null).Where(x => configuration.Equals(x.Configuration)).Select(x => MakeNode(x, id)).ToArray();
    }

    /// <summary>
    /// Callers hold the lock on myConfigurations. Reorder receives a validity test,
    /// ConfigurationComparer and LastLaunchTicks as key. The test rejects entries with no
    /// configuration, host parameters, info or argument, and entries whose argument factory is not
    /// in Profile mode. The result is cut to MaxHistorySize and replaces the list.
    /// </summary>
    private void ReorderAndTrimConfigurations()
    {
      IEnumerable<ConfigurationInfo> reordered = myConfigurations.Reorder(x =>
                                                                          {
                                                                            ProfileConfiguration configuration = x.Configuration;
                                                                            if (configuration == null || configuration.HostParameters == null || configuration.Info == null)
                                                                              return false;
                                                                            IArgument argument = configuration.Argument;
                                                                            return argument != null && myHostManager.GetArgumentFactory(argument.GetType()).ProfileMode == ProfileMode.Profile;
                                                                          },
                                                                          ConfigurationComparer.Instance, x => x.LastLaunchTicks).Take(MaxHistorySize);
      myConfigurations.Clear();
      myConfigurations.AddRange(reordered);
    }

    /// <summary>
    /// Callers hold the lock on mySnapshots. Entries whose path is empty or relative fail the test,
    /// SnapshotComparer and LastOpenTicks are passed as comparer and key, and the result is cut to
    /// MaxSnapshotSize.
    /// </summary>
    private void ReorderAndTrimSnapshots()
    {
      IEnumerable<SnapshotInfo> reordered = mySnapshots.Reorder(
        x =>
          {
            FileSystemPath fileSystemPath = FileSystemPath.TryParse(x.SnapShot);
            return !fileSystemPath.IsNullOrEmpty() && fileSystemPath.IsAbsolute;
          }, SnapshotComparer.Instance, x => x.LastOpenTicks).Take(MaxSnapshotSize);
      mySnapshots.Clear();
      mySnapshots.AddRange(reordered);
    }

    /// <summary>
    /// Delays the sync by 250 ms. Each call ends the lifetime of the previously queued sync, so a
    /// burst of updates collapses into one write. Example: three updates 100 ms apart produce one
    /// Sync about 250 ms after the last one.
    /// </summary>
    private void SyncRequest()
    {
      mySyncDisposable.Next(lifetime => myThreading.QueueAt(lifetime, "HistoryManager.Sync", TimeSpan.FromMilliseconds(250), Sync));
    }

    /// <summary>
    /// Ending the pending lifetime first cancels any queued sync, since this run already covers it.
    /// </summary>
    private void Sync()
    {
      mySyncDisposable.TerminateCurrent();
      bool readingLegacyHistory = false;
      FileStream stream = null;
      try
      {
        string storage = GetHistoryStoragePath(out readingLegacyHistory);
        FileSystemPath file = FileSystemPath.Parse(storage);
        // The file is opened for read and write with only read sharing, so other writers are kept
        // out while this sync runs.
        if (file.ExistsFile)
          stream = file.OpenStream(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
      }
      catch (FileNotFoundException)
      {
        stream = null;
      }
      catch (IOException)
      {
        // Any other IO failure, such as the file being held by another process, retries later
        // instead of failing.
        SyncRequest();
        return;
      }

      try
      {
        var configurations = new List<ConfigurationInfo>();
        var snapshots = new List<SnapshotInfo>();
        // A null stream leaves both lists empty.
        LoadConfigurations(stream, configurations, snapshots);

        // The flags are captured inside the locks before they are cleared, because they decide
        // below whether the file must be rewritten.
        bool dirty = false;

        lock (myConfigurations)
        {
          dirty |= myConfigurationsDirty;
          // A clean list is replaced by the file content. A dirty list keeps the local changes,
          // and what was read from the file for it is dropped.
          if (!myConfigurationsDirty)
          {
            myConfigurations.Clear();
            myConfigurations.AddRange(configurations);
            ReorderAndTrimConfigurations();
          }

          myConfigurationsDirty = false;
        }

        lock (mySnapshots)
        {
          dirty |= mySnapshotsDirty;
          if (!mySnapshotsDirty)
          {
            mySnapshots.Clear();
            mySnapshots.AddRange(snapshots);
            ReorderAndTrimSnapshots();
          }

          mySnapshotsDirty = false;
        }

        // A legacy read is always written out, so the history moves to the current storage path.
        if (!ReadOnlyStorage && (dirty || readingLegacyHistory))
        {
          if (readingLegacyHistory && stream != null)
          {
            // The legacy stream points at the old file, so it is closed; the write then opens
            // myStorage.
            stream.Dispose();
            stream = null;
          }
          // The returned stream can be null when opening failed and a retry was queued; the
          // finally block handles both cases.
          stream = WriteConfigurationsHistory(stream);
        }
      }
      finally
      {
        if (stream != null)
          stream.Dispose();
      }

      // Fired after every sync that gets past opening the file, even when nothing changed. The
      // early IO-error return skips it.
      myChanged.Fire(true, ourReadonly);
    }

    /// <summary>
    /// When the current file is missing, older wave folders are searched from the newest down,
    /// followed by the legacy roaming folders. The first existing history file wins and is flagged
    /// as legacy.
    /// </summary>
    private string GetHistoryStoragePath(out bool readingLegacyHistory)
    {
      readingLegacyHistory = false;
      if (!myStorage.ExistsFile)
      {
        // Union drops folders that appear in both sources.
        IEnumerable<FileSystemPath> dirs = GetPreviousWaveDirs().Union(myAnyProductSettingsLocation.GetLegacyUserSettingsRoamingLegacyDirs(myApplicationHostInfo.ShortName).Select(c => c.Item1));
        foreach (FileSystemPath previousWaveDir in dirs)
        {
          if (previousWaveDir.ExistsDirectory)
          {
            FileSystemPath previous = previousWaveDir.Combine(HistoryFileName);
            if (previous.ExistsFile)
            {
              readingLegacyHistory = true;
              return previous.FullPath;
            }
          }
        }
      }
      return myStorage.FullPath;
    }

    /// <summary>
    /// Per-wave user settings folder, independent of product version; it is used both for the
    /// current location and for older waves.
    /// </summary>
    private static FileSystemPath GetPerWaveLocation(IAnyProductSettingsLocation productSettingsLocation)
    {
      return productSettingsLocation.GetUserSettingsDir(HostFolderLifetime.PerWave, ApplicationHostDetails.AnyVersion);
    }

    private IEnumerable<FileSystemPath> GetPreviousWaveDirs()
    {
      // Counts down from one below the current wave and stops before 0. Example: wave 5 yields the
      // folders for waves 4, 3, 2 and 1.
      for (uint version = myApplicationHostInfo.Wave - 1; version > 0; --version)
      {
        yield return GetPerWaveLocation(new AnyProductSettingsLocation(new HostInfo(myApplicationHostInfo.ShortName, myApplicationHostInfo.Hive, version, myApplicationHostInfo.SupportsSideBySide)));
      }
    }

    /// <summary>
    /// Parse errors for the whole document are logged silently, which leaves both lists empty. Each
    /// list is read under its own Catch, so a failure in one does not lose the other.
    /// </summary>
    private void LoadConfigurations(FileStream stream, [NotNull] List<ConfigurationInfo> configurations, [NotNull] List<SnapshotInfo> snapshots)
    {
      if (stream != null)
      {
        ourLogger.CatchSilent(
          () =>
            {
              var document = new XmlDocument();
              document.Load(stream);

              XmlElement xmlRoot = document.DocumentElement;
              if (xmlRoot == null)
                throw new NullReferenceException();

              ourLogger.Catch(() => configurations.AddRange(HostXmlUtil.ReadArrayFromXml_SkipFailed<ConfigurationInfo>(myHostManager, xmlRoot, TagConfigurationInfoList, TagConfigurationInfoItem)));
              ourLogger.Catch(() => snapshots.AddRange(HostXmlUtil.ReadArrayFromXml_SkipFailed<SnapshotInfo>(myHostManager, xmlRoot, TagSnapshotInfoList, TagSnapshotInfoItem)));
            });
      }
    }

    /// <summary>
    /// Opens or creates myStorage when no stream is given; an IO failure queues a retry and returns
    /// null. The document is written from offset 0 and the file is then cut to the written length.
    /// </summary>
    private FileStream WriteConfigurationsHistory(FileStream stream)
    {
      if (stream == null)
      {
        try
        {
          stream = myStorage.OpenStream(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }
        catch (IOException)
        {
          SyncRequest();
          return null;
        }
      }

      stream.Seek(0, SeekOrigin.Begin);
      var document = new XmlDocument();
      XmlElement xmlRoot = document.CreateElement("History");
      document.AppendChild(xmlRoot);

      lock (myConfigurations)
      {
        // Lists are serialized under their locks so that concurrent updates cannot change them
        // mid-write.
        HostXmlUtil.WriteArrayToXml(xmlRoot, myConfigurations, TagConfigurationInfoList, TagConfigurationInfoItem);
      }

      lock (mySnapshots)
      {
        HostXmlUtil.WriteArrayToXml(xmlRoot, mySnapshots, TagSnapshotInfoList, TagSnapshotInfoItem);
      }

      document.Save(stream);
      // Truncation removes leftover bytes from a longer previous content. Example: an old 10 KB
      // file rewritten with 6 KB would otherwise keep a 4 KB tail and no longer parse.
      stream.SetLength(stream.Position);
      return stream;
    }

    /// <summary>
    /// Two entries are equal when their configurations are equal, whatever their timestamps;
    /// Reorder uses this when it is called from ReorderAndTrimConfigurations.
    /// </summary>
    private sealed class ConfigurationComparer : IEqualityComparer<ConfigurationInfo>
    {
      private ConfigurationComparer()
      {
      }

      public static readonly IEqualityComparer<ConfigurationInfo> Instance = new ConfigurationComparer();

      public bool Equals(ConfigurationInfo x, ConfigurationInfo y)
      {
        return x.Configuration.Equals(y.Configuration);
      }

      public int GetHashCode(ConfigurationInfo obj)
      {
        return obj.Configuration.GetHashCode();
      }
    }

    /// <summary>
    /// One stored history entry. The timestamp fields marked XmlExternalizable are handled by the
    /// element's ReadFromXml and WriteToXml, and the configuration is stored separately under the
    /// Configuration tag.
    /// </summary>
    private sealed class ConfigurationInfo : IHostXmlExternalizable
    {
      public ProfileConfiguration Configuration;
      [XmlExternalizable(null)]
      public long LastEditTicks;
      [XmlExternalizable(null)]
      public long LastLaunchTicks;

      /// <summary>
      /// A null element leaves the entry at its defaults.
      /// </summary>
      public void ReadFromXml(IHostXmlResurrector hostXmlResurrector, XmlElement element)
      {
        if (element != null)
        {
          element.ReadFromXml(this);
          Configuration = HostXmlUtil.ReadFromXml<ProfileConfiguration>(hostXmlResurrector, element, TagConfiguration);
        }
      }

      public void WriteToXml(XmlElement element)
      {
        element.WriteToXml(this);
        element.WriteToXml(Configuration, TagConfiguration);
      }
    }

    /// <summary>
    /// A mutable counter passed by reference into lambdas and static helpers, so that ids keep
    /// rising across all of them within one Generate call.
    /// </summary>
    private sealed class Int32Ref
    {
      public int Value;
    }

    /// <summary>
    /// The factory is compared by reference and the title by its Value only, so display or
    /// shortened text does not split a group. A null title matches only another null title.
    /// </summary>
    private sealed class PairComparer : IEqualityComparer<Pair<IArgumentFactory, TitleProperty>>
    {
      private PairComparer()
      {
      }

      public static readonly IEqualityComparer<Pair<IArgumentFactory, TitleProperty>> Instance = new PairComparer();

      public bool Equals(Pair<IArgumentFactory, TitleProperty> x, Pair<IArgumentFactory, TitleProperty> y)
      {
        if (!ReferenceEquals(x.First, y.First))
          return false;
        return Equals(x.Second != null ? x.Second.Value : null, y.Second != null ? y.Second.Value : null);
      }

      public int GetHashCode(Pair<IArgumentFactory, TitleProperty> obj)
      {
        unchecked
        {
          int result = obj.First.GetHashCode();
          // The unchecked block lets the multiply wrap on overflow instead of throwing.
          result = (result * 387) ^ (obj.Second != null ? obj.Second.Value.GetHashCode() : 0);
          return result;
        }
      }
    }

    /// <summary>
    /// Paths are compared as strings, ignoring case under the invariant culture. Example:
    /// "C:\A.dcvr" equals "c:\a.dcvr".
    /// </summary>
    private sealed class SnapshotComparer : IEqualityComparer<SnapshotInfo>
    {
      private SnapshotComparer()
      {
      }

      public static readonly IEqualityComparer<SnapshotInfo> Instance = new SnapshotComparer();

      public bool Equals(SnapshotInfo x, SnapshotInfo y)
      {
        return x.SnapShot.Equals(y.SnapShot, StringComparison.InvariantCultureIgnoreCase);
      }

      public int GetHashCode(SnapshotInfo obj)
      {
        return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.SnapShot);
      }
    }

    /// <summary>
    /// One stored recent-snapshot entry: the path string, the configuration it was recorded with if
    /// any, and the last open time.
    /// </summary>
    private sealed class SnapshotInfo : IHostXmlExternalizable
    {
      [XmlExternalizable(null)]
      public string SnapShot
      {
        [NotNull]
        get { return mySnapShot ?? ""; }
        [CanBeNull]
        set { mySnapShot = string.IsNullOrEmpty(value) ? null : value; }
      }

      [CanBeNull]
      public ProfileConfiguration Configuration;

      [XmlExternalizable(null)]
      public long LastOpenTicks;

      [CanBeNull]
      private string mySnapShot;

      /// <summary>
      /// A null element leaves the entry at its defaults; otherwise the marked members and the
      /// optional configuration are read.
      /// </summary>
      public void ReadFromXml(IHostXmlResurrector hostXmlResurrector, XmlElement element)
      {
        if (element != null)
        {
          element.ReadFromXml(this);
          Configuration = HostXmlUtil.ReadFromXml<ProfileConfiguration>(hostXmlResurrector, element, TagConfiguration);
        }
      }

      public void WriteToXml(XmlElement element)
      {
        element.WriteToXml(this);
        element.WriteToXml(Configuration, TagConfiguration);
      }
    }
  }
}
