// Stand-in for WPF's metadata of a framework element's property (PresentationFramework; test-only WPF under Mono): the
// default value and callbacks of its base, with the options it is registered with.
namespace System.Windows
{
  public class FrameworkPropertyMetadata : UIPropertyMetadata
  {
    public FrameworkPropertyMetadata(object defaultValue) : base(defaultValue)
    {
    }

    public FrameworkPropertyMetadata(PropertyChangedCallback propertyChangedCallback) : base(null, propertyChangedCallback)
    {
    }

    public FrameworkPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : base(defaultValue, propertyChangedCallback)
    {
    }

    public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags) : this(defaultValue, flags, null, null)
    {
    }

    public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback) :
      this(defaultValue, flags, propertyChangedCallback, null)
    {
    }

    public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback,
      CoerceValueCallback coerceValueCallback) : base(defaultValue, propertyChangedCallback, coerceValueCallback)
    {
      Options = flags;
    }

    /// <summary>The options the property is registered with.</summary>
    internal FrameworkPropertyMetadataOptions Options { get; }
  }
}
