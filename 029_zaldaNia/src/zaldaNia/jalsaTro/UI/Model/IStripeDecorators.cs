using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Decorates the tags, styles and label parameters of a stripe and its labels, as a stripe's lookup gives them.
  /// </summary>
  public interface IStripeDecorators
  {
    object DecorateStripeTag(object value, IStripe stripe);

    INodeStyle DecorateStripeStyle(INodeStyle style, IStripe stripe);

    ILabelModelParameter DecorateLabelParameter(ILabelModelParameter parameter, ILabel label);

    ILabelStyle DecorateLabelStyle(ILabelStyle style, ILabel label);

    object DecorateLabelTag(object value, ILabel label);
  }
}
