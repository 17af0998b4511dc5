using System.ComponentModel;
using System.Windows.Markup;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// Base class for markup extensions that can be initialized from a value of type <typeparamref name="T"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public abstract class ValueConvertingExtension<T> : MarkupExtension
  {
    /// <summary>
    /// Converts given t to this instance.
    /// </summary>
    /// <param name="t">The value to convert.</param>
    public abstract void ConvertFrom(T t);
  }
}
