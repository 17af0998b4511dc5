// Stand-in for WPF's dependency object (WindowsBase; test-only WPF under Mono, see the project): the values set on it by
// property, each read back as set or, where none is, as its metadata's default.
using System.Collections.Generic;

namespace System.Windows
{
  public class DependencyObject : Threading.DispatcherObject
  {
    private readonly Dictionary<DependencyProperty, object> myValues = new Dictionary<DependencyProperty, object>();

    internal IEnumerable<KeyValuePair<DependencyProperty, object>> LocalValues => myValues;

    public object GetValue(DependencyProperty dp) =>
      myValues.TryGetValue(dp, out object value) ? value : dp.GetMetadata(GetType()).DefaultValue;

    public object ReadLocalValue(DependencyProperty dp) =>
      myValues.TryGetValue(dp, out object value) ? value : DependencyProperty.UnsetValue;

    public void SetValue(DependencyProperty dp, object value)
    {
      if (this is Freezable freezable && freezable.IsFrozen)
        throw new InvalidOperationException("A frozen object can't be changed.");
      if (dp.ValidateValueCallback != null && !dp.ValidateValueCallback(value))
        throw new ArgumentException("'" + value + "' is not a valid value for property '" + dp.Name + "'.");
      PropertyMetadata metadata = dp.GetMetadata(GetType());
      if (metadata.CoerceValueCallback != null)
        value = metadata.CoerceValueCallback(this, value);
      object old = GetValue(dp);
      myValues[dp] = value;
      if (!Equals(old, value))
        OnPropertyChanged(new DependencyPropertyChangedEventArgs(dp, old, value));
    }

    public void SetValue(DependencyPropertyKey key, object value) => SetValue(key.DependencyProperty, value);

    public void ClearValue(DependencyProperty dp)
    {
      object old = GetValue(dp);
      myValues.Remove(dp);
      object now = GetValue(dp);
      if (!Equals(old, now))
        OnPropertyChanged(new DependencyPropertyChangedEventArgs(dp, old, now));
    }

    public void CoerceValue(DependencyProperty dp)
    {
      CoerceValueCallback coerce = dp.GetMetadata(GetType()).CoerceValueCallback;
      if (coerce != null && myValues.TryGetValue(dp, out object value))
        myValues[dp] = coerce(this, value);
    }

    protected virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e) =>
      e.Property.GetMetadata(GetType()).PropertyChangedCallback?.Invoke(this, e);
  }
}
