/*
 * Wraps one history node for a view, with a settable selection flag and change notification.
 */
using System.ComponentModel;
using JetBrains.dotCover.StandaloneRunner.History;

namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  public interface IHistoryNodeViewModel: INotifyPropertyChanged
  {
    bool IsSelected { get; set; }

    IHistoryNode Node { get; }
  }
}
