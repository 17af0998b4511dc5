// Stand-in for WPF's metadata of a dependency property (WindowsBase; test-only WPF under Mono, see the project): its
// default value and the callbacks run when a value changes or is set.
namespace System.Windows
{
  public class PropertyMetadata
  {
    public PropertyMetadata()
    {
    }

    public PropertyMetadata(object defaultValue)
    {
      DefaultValue = defaultValue;
    }

    public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
    {
      PropertyChangedCallback = propertyChangedCallback;
    }

    public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
    {
      DefaultValue = defaultValue;
      PropertyChangedCallback = propertyChangedCallback;
    }

    public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback)
    {
      DefaultValue = defaultValue;
      PropertyChangedCallback = propertyChangedCallback;
      CoerceValueCallback = coerceValueCallback;
    }

    public object DefaultValue { get; set; }

    public PropertyChangedCallback PropertyChangedCallback { get; set; }

    public CoerceValueCallback CoerceValueCallback { get; set; }
  }
}
