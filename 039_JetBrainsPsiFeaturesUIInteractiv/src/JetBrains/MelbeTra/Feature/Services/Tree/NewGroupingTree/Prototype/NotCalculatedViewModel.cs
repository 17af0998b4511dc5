/*
 * Node view model whose CalculatedViewModel starts out null. Assigning that property raises a
 * property-changed notification, which the binding in NotCalculatedView uses to show the
 * calculated model in place of the empty content.
 */
using System;
using JetBrains.Application.UI.Controls.TreeListView;

namespace JetBrains.MelbeTra.Feature.Services.Tree.NewGroupingTree.Prototype
{
  public class NotCalculatedViewModel : ObservableAutomation, INodeViewModel
  {
    private INodeViewModel myCalculatedViewModel;

    public NodeId Id => throw new NotImplementedException();

    public INodeViewModel CalculatedViewModel
    {
      get => myCalculatedViewModel;
      set
      {
        myCalculatedViewModel = value;
        OnPropertyChanged(nameof(CalculatedViewModel));
      }
    }

    public int CompareTo(object obj)
    {
      throw new NotImplementedException();
    }
  }
}
