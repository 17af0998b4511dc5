/*
 * Exposes what a welcome screen binds to: two menu item sequences and an open-snapshot item,
 * recent configurations wrapped as view models, recent snapshots as plain nodes, welcome data, a
 * background brush and an IsEmpty flag. It takes commands through the command sink and reports
 * changes through INotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using JetBrains.Application.UI.Utils;
using JetBrains.dotCover.StandaloneRunner.History;

namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  public interface IWelcomeScreenVM :
    INotifyPropertyChanged, JetBrains.Application.UI.Utils.ViewModelUtil.ICommandSink
  {
    IEnumerable<IMainMenuItem> MainMenuItems { get; }
    IEnumerable<IMainMenuItem> EmptyScreenMenuItems { get; }
    IMainMenuItem OpenSnapshotMenuItem { get; }
    IEnumerable<IHistoryNodeViewModel> RecentConfigurations { get; }
    IEnumerable<IRecentNode> RecentSnapshots { get; }
    WelcomeData WelcomeData { get; }
    Brush EmptyScreenBackground { get; }
    bool IsEmpty { get; }
  }
}
