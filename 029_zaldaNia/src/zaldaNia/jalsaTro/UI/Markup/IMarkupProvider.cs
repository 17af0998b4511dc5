using System.ComponentModel;
using System.Windows.Markup;

namespace zaldaNia.jalsaTro.UI.Markup
{
  /// <summary>
  /// An object that XAML writes as the markup extension that it provides for itself (label model
  /// parameters, arrows, …).
  /// </summary>
  [TypeConverter(typeof(MarkupExtensionConverter))]
  public interface IMarkupProvider
  {
    MarkupExtension ProvideExtension(ITypeDescriptorContext context);
  }
}
