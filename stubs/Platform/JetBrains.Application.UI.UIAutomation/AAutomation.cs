// Stand-in for the platform's base class of view models that the IDE's views show: it tells its views of the changes of
// its properties.
using System.ComponentModel;

namespace JetBrains.Application.UI.UIAutomation
{
  public abstract class AAutomation : IAutomation, INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>Tells the views that the property changed.</summary>
    protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }
}
