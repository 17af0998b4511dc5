// Stand-in for the platform's base of view models that tell their views of each property changed.
using System.ComponentModel;

namespace JetBrains.Application.UI.Controls.TreeListView
{
  public abstract class ObservableObject : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }
}
