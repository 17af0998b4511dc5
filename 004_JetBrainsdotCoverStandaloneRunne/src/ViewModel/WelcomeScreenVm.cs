/*
 * Backs the welcome screen by turning history data into menu items, recent-configuration view
 * models and recent-snapshot nodes. It also routes the screen's commands either to an actions
 * executor or to the history manager. The constructor registers command handlers and builds the
 * main menu from groups the history manager generates. It then subscribes to the manager's change
 * signal and runs one refresh immediately. Each refresh rebuilds both recent lists on the UI
 * thread and keeps the selected configuration when a matching node still exists. It then raises
 * property-change notifications so bound views reload.
 */
namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Threading;
  using JetBrains.Annotations;
  using JetBrains.Application.UI.Utils.ViewModelUtil;
  using JetBrains.Common.Util;
  using JetBrains.DataFlow;
  using JetBrains.dotCover.StandaloneRunner.History.Misc;
  using JetBrains.Profiler.Configuration;
  using JetBrains.Profiler.Factories;
  using JetBrains.Profiler.History;
  using JetBrains.Profiler.History.WPF;
  using JetBrains.UI.Icons;
  using JetBrains.Util;
  using JetBrains.Util.Logging;

  public class WelcomeScreenVm : CommandSink, IWelcomeScreenVM
  {
    private readonly IHistoryManager myHistoryManager;
    /// <summary>
    /// Captured in the constructor as the dispatcher of the constructing thread; refreshes that
    /// arrive on any other thread are re-posted to it.
    /// </summary>
    private readonly Dispatcher myUIDispatcher;
    private readonly int myMaxDisplayedHistoryNodesCount;
    private readonly int myMaxDisplayedSnapshotsCount;
    /// <summary>
    /// Replaced as a whole on every refresh and null only until the constructor's first refresh,
    /// after which IsEmpty can safely read Length.
    /// </summary>
    private IHistoryNodeViewModel[] myRecentConfigurations;
    private IRecentNode[] myRecentSnapshots;
    /// <summary>
    /// 500 * 1024 * 1024 = 524,288,000, computed as an int constant, which fits without overflow,
    /// then widened to long.
    /// </summary>
    public const long BigSizeLimit = 500 * 1024 * 1024;
    private readonly IMainMenuItem myOpenSnapshotMenuItem;
    private readonly WelcomeData myWelcomeData;
    private readonly IMainMenuItem myProfileMenuItem;
    private readonly IMainMenuItem myAttachMenuItem;

    public WelcomeScreenVm(JetBrains.Lifetimes.Lifetime lifetime,
      [NotNull] IHistoryManager historyManager,
      [NotNull] IWelcomeScreenActionsExecutor actionsExecutor,
      WelcomeData welcomeData,
      ProfileMode[] profileModes,
      int maxDisplayedHistoryNodesCount = 32,
      int maxDisplayedSnapshotsCount = 16)
    {
      // Only historyManager is null-checked; both limits must be at least 1 because they are
      // passed to Generate as display limits.
      if (historyManager == null)
        throw new ArgumentNullException("historyManager");

      if (maxDisplayedHistoryNodesCount <= 0)
        throw new ArgumentOutOfRangeException("maxDisplayedHistoryNodesCount");

      if (maxDisplayedSnapshotsCount <= 0)
        throw new ArgumentOutOfRangeException("maxDisplayedSnapshotsCount");

      myUIDispatcher = Dispatcher.CurrentDispatcher;
      // Class-level binding for the Window type, so LaunchNewProfile from any window is routed to
      // this sink's handler.
      CommandManager.RegisterClassCommandBinding(typeof (Window), new CommandSinkBinding
      {
        Command = WelcomeScreenCommands.LaunchNewProfile,
        CommandSink = this
      });
      myHistoryManager = historyManager;
      myMaxDisplayedHistoryNodesCount = maxDisplayedHistoryNodesCount;
      myMaxDisplayedSnapshotsCount = maxDisplayedSnapshotsCount;
      myWelcomeData = welcomeData;
      EmptyScreenBackground = new SolidColorBrush(Colors.LightGray);
      // Each handler pairs an action with a can-execute predicate that type-checks the parameter,
      // so the cast inside the action matches whenever the command is enabled.
      AddHandler(WelcomeScreenCommands.EditProfileCommand, o => actionsExecutor.EditAndLaunchProfile((ProfileConfiguration) o),
        o => o is ProfileConfiguration);
      AddHandler(WelcomeScreenCommands.LaunchNewProfile, o => actionsExecutor.LaunchNewProfile(((IProfileMenuNode) o).Group),
        o => o is IProfileMenuNode);
      AddHandler(WelcomeScreenCommands.ProfileCommand, o => actionsExecutor.Profile((ProfileConfiguration) o), o => o is ProfileConfiguration);
      // Removal is requested by passing null as the replacement configuration; snapshot removal
      // below follows the same pattern.
      AddHandler(WelcomeScreenCommands.RemoveConfigurationCommand, o => historyManager.UpdateConfiguartion((ProfileConfiguration) o, null, UpdateConfigurationFlags.None),
        o => o is ProfileConfiguration);

      AddHandler(WelcomeScreenCommands.OpenRecentSnapshotCommand, o => actionsExecutor.Open(((IRecentChoice) o).SnapShot, ((IRecentChoice) o).Configuration),
        o => o is IRecentChoice);
      AddHandler(WelcomeScreenCommands.RemoveRecentSnapshotCommand, o => historyManager.UpdateSnapshot((FileSystemPath) o, null, UpdateSnapshotFlags.None, null),
        o => o is FileSystemPath);

      IProfileMenuNode[] groups;
      // The groups filled here are split by their ArgumentFactory.ProfileMode: every Profile group
      // goes under the profile button, and the Attach group becomes its own item.
      myHistoryManager.GenerateMenu(FileSystemDefinition.GetTempPath(), profileModes, out groups);
      myOpenSnapshotMenuItem = new CustomMenuItem(ProfilerHistoryThemedIcons.ButtonSnapshot.Id, "Open Snapshot", () => actionsExecutor.Open(null, null));
      myProfileMenuItem = new ProfileMainMenuItem(ProfilerHistoryThemedIcons.ButtonProfile.Id, welcomeData.ProfileButtonTitle, groups.Where(p => p.Group.ArgumentFactory.ProfileMode == ProfileMode.Profile));
      // SingleOrDefault throws if more than one Attach group exists; with none, myAttachMenuItem
      // stays null and the menu enumerators skip it.
      var attachGroup = groups.SingleOrDefault(p => p.Group.ArgumentFactory.ProfileMode== ProfileMode.Attach);
      if (attachGroup != null)
        myAttachMenuItem = new CustomMenuItem(attachGroup.Image, attachGroup.Name, () => actionsExecutor.LaunchNewProfile(attachGroup.Group));

      // The profile button is matched by reference and launches with a null group; any other item
      // must be a CustomMenuItem running its own callback, e.g. Open Snapshot calls Open(null,
      // null).
      AddHandler(WelcomeScreenCommands.ExecuteMenuItemCommand, o =>
      {
        if (o == myProfileMenuItem)
          actionsExecutor.LaunchNewProfile(null);
        else
          ((CustomMenuItem) o).ExecuteCallback();
      },
        o => o == myProfileMenuItem || o is CustomMenuItem);

      // The direct call that follows fills both lists before any change is signalled, so the list
      // properties are non-null once construction ends.
      myHistoryManager.Changed.Advise(lifetime, _ => HistoryManager_OnChanged());
      HistoryManager_OnChanged();
    }

    public IEnumerable<IMainMenuItem> MainMenuItems
    {
      get
      {
        yield return myProfileMenuItem;
        if (myAttachMenuItem != null)
          yield return myAttachMenuItem;
      }
    }

    /// <summary>
    /// Yields, in order: the profile button, the attach item if one exists, then Open Snapshot.
    /// </summary>
    public IEnumerable<IMainMenuItem> EmptyScreenMenuItems
    {
      get
      {
        yield return myProfileMenuItem;
        if (myAttachMenuItem != null)
          yield return myAttachMenuItem;
        yield return myOpenSnapshotMenuItem;
      }
    }

    public IMainMenuItem OpenSnapshotMenuItem
    {
      get { return myOpenSnapshotMenuItem; }
    }

    public IEnumerable<IHistoryNodeViewModel> RecentConfigurations
    {
      get { return myRecentConfigurations; }
    }

    public IEnumerable<IRecentNode> RecentSnapshots
    {
      get { return myRecentSnapshots; }
    }

    public WelcomeData WelcomeData
    {
      get { return myWelcomeData; }
    }

    public Brush EmptyScreenBackground { get; set; }

    public bool IsEmpty
    {
      get { return myRecentSnapshots.Length == 0 && myRecentConfigurations.Length == 0; }
    }

    /// <remarks>Because of <see cref="HistoryManager.Changed"/> is called on IO thread</remarks>
    private void HistoryManager_OnChanged()
    {
      // Off the UI thread the whole refresh is queued with BeginInvoke and this call returns at
      // once; on it, the refresh runs synchronously.
      if (Dispatcher.CurrentDispatcher != myUIDispatcher)
      {
        myUIDispatcher.BeginInvoke(new Action(HistoryManager_OnChanged));
        return;

      }
      // Captured before regeneration because the new view models are new objects; on the first
      // refresh the array is null and this yields null.
      var currentNode = myRecentConfigurations?.FirstOrDefault(c => c.IsSelected);

      IHistoryNode[] historyNodes;
      // Writes myRecentSnapshots directly through the out parameter.
      myHistoryManager.Generate(myMaxDisplayedHistoryNodesCount, myMaxDisplayedSnapshotsCount, out historyNodes, out myRecentSnapshots);
      myRecentConfigurations = historyNodes.Select(n => (IHistoryNodeViewModel) new HistoryNodeViewModel(n)).ToArray();

      // Selection is carried over by equal Title.TooltipValue; if no match survives, the first
      // entry is selected, and nothing is selected when the list is empty.
      if (currentNode != null)
        currentNode = myRecentConfigurations.FirstOrDefault(c => c.Node.Title.TooltipValue.Equals(currentNode.Node.Title.TooltipValue));
      if (currentNode == null && myRecentConfigurations.Length != 0)
        currentNode = myRecentConfigurations[0];

      if (currentNode != null)
        currentNode.IsSelected = true;

      // Raised only after both arrays are replaced, so IsEmpty is re-read against the new data.
      PropertyChanged.Raise(this, () => RecentSnapshots);
      PropertyChanged.Raise(this, () => RecentConfigurations);
      PropertyChanged.Raise(this, () => IsEmpty);
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Holds the profile button's data; profileNodes is copied to an array once, Id is never
    /// assigned and stays 0, and Description is always null.
    /// </summary>
    private class ProfileMainMenuItem : IMainMenuItem
    {
      public ProfileMainMenuItem(IconId image, string name, IEnumerable<IProfileMenuNode> profileNodes)
      {
        ProfileNodes = profileNodes.ToArray();
        Name = name;
        Image = image;
      }

      public int Id { get; }
      public IconId Image { get; }
      public string Name { get; }
      public string Description { get; } = null;
      public IProfileMenuNode[] ProfileNodes { get; }
    }
  }
}
