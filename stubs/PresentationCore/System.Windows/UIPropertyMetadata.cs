// Stand-in for WPF's metadata of an element's property (PresentationCore; test-only WPF under Mono): the default value
// and callbacks of its base.
namespace System.Windows
{
  public class UIPropertyMetadata : PropertyMetadata
  {
    public UIPropertyMetadata(object defaultValue) : base(defaultValue)
    {
    }

    public UIPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : base(defaultValue, propertyChangedCallback)
    {
    }

    public UIPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback) :
      base(defaultValue, propertyChangedCallback, coerceValueCallback)
    {
    }
  }
}
