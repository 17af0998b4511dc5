/*
 * Wraps a history node with a selection flag that raises PropertyChanged, so a bound list can
 * track which node is selected.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using JetBrains.Common;
using JetBrains.Common.Util;
namespace JetBrains.dotCover.StandaloneRunner.History.ViewModel
{
  public class HistoryNodeViewModel : IHistoryNodeViewModel, INotifyPropertyChanged
  {
    private bool myIsSelected;

    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsSelected
    {
      get { return myIsSelected; }
      set
      {
        // Returning early on an unchanged value makes the event fire only on real changes.
        if (myIsSelected == value) { return; }
        myIsSelected = value;
        PropertyChanged.Raise(this, () => IsSelected);
      }
    }

    public IHistoryNode Node { get; private set; }

    public HistoryNodeViewModel(IHistoryNode node) { Node = node; }
  }
}
