// Stand-in for the product's icons of HTML; only named here.
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Psi.Resources
{
  /// <summary>
  /// Icon ids for HTML tags, attributes and values, each made from its nested class's name.
  /// </summary>
  public static class PsiHtmlThemedIcons
  {
    public sealed class HtmlTag
    {
      public static IconId Id { get; } = new IconId(nameof(HtmlTag));
    }

    public sealed class HtmlTagAttribute
    {
      public static IconId Id { get; } = new IconId(nameof(HtmlTagAttribute));
    }

    public sealed class HtmlTagAttributeValue
    {
      public static IconId Id { get; } = new IconId(nameof(HtmlTagAttributeValue));
    }
  }
}
