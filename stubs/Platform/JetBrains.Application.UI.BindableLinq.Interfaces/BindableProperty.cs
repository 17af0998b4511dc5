// Stand-in for the platform's bindable value: views follow its changes.
using System.Collections.Generic;
using System.ComponentModel;

namespace JetBrains.Application.UI.BindableLinq.Interfaces
{
  public class BindableProperty<T> : IBindable<T>, INotifyPropertyChanged
  {
    private T myValue;

    public BindableProperty(T value)
    {
      myValue = value;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public T Value
    {
      get => myValue;
      set
      {
        if (EqualityComparer<T>.Default.Equals(myValue, value))
          return;
        myValue = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
      }
    }
  }
}
