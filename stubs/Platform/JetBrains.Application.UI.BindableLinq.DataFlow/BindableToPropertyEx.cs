// Stand-in for the platform's property that follows a bindable value while the lifetime lasts.
using System.ComponentModel;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.BindableLinq.DataFlow
{
  /// <summary>
  /// Copies the value, re-read on any PropertyChanged while the lifetime lasts.
  /// </summary>
  public static class BindableToPropertyEx
  {
    public static IProperty<T> ToProperty<T>(this IBindable<T> bindable, Lifetime lifetime)
    {
      var property = new Property<T>(lifetime, "Bindable.Property", bindable.Value);
      if (bindable is INotifyPropertyChanged changes)
      {
        PropertyChangedEventHandler handler = (sender, args) => property.Value = bindable.Value;
        lifetime.Bracket(() => changes.PropertyChanged += handler, () => changes.PropertyChanged -= handler);
      }
      return property;
    }
  }
}
