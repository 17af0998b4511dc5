using System.Windows.Markup;
using System.Windows.Media.Imaging;
using zaldaNia.GraphML;

namespace zaldaNia.Markup.Platform
{
  /// <summary>
  /// Converts <see cref="BitmapSource"/> values into a <see cref="MemoryImageExtension"/> for serialization.
  /// </summary>
  internal class BitmapSourceExtensionConverter : IMarkupExtensionConverter
  {
    public MarkupExtension Convert(IWriteContext context, object value) {
      // The cast throws for a non-BitmapSource; CanConvert is the guard for this.
      return new MemoryImageExtension((BitmapSource) value);
    }

    public bool CanConvert(IWriteContext context, object value) {
      return value is BitmapSource;
    }

    public BitmapSourceExtensionConverter() {
    }
  }
}
